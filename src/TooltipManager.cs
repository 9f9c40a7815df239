/*
 * Decides when tooltips open and close. Hovering an area with non-empty text for timeToOpen
 * seconds shows a pooled balloon for it. An open balloon is hidden once timeToClose seconds pass
 * without its area being hovered. Hovering the active area resets both timers. Only one balloon is
 * open at a time; showing another first hides the current one.
 */
using UnityEngine.UI;
using UnityEngine;

public class TooltipManager : SingletonBehaviour<TooltipManager> {
	[Header("Settings")]
	public float timeToOpen = 2.0f;
	public float timeToClose = 2.0f;
	
	[Header("State")]
	public BaseTooltipArea activeArea;
	public TooltipBalloon activeBalloon;
	public BaseTooltipArea hoveringArea;
	public float hoverTime;
	public float clearTime;
	
	[Header("References")]
	public TooltipBalloon tooltipBalloonPrefab;
	
	protected override void OnDestroying (){}
	protected override void OnEnabling (){}
	protected override void OnInitialize (){}

	

	void Update () {
		
		if (this.hoveringArea == this.activeArea) {
			this.hoverTime = 0.0f;
			this.clearTime = 0.0f;
			return;
		} else if (this.hoveringArea != null) {
			if (this.hoverTime < this.timeToOpen) {
				this.hoverTime += Time.deltaTime;
			} else {
				this.ShowTooltip(this.hoveringArea);
			}
		}

		if (this.activeArea != null) {
			if (this.clearTime < this.timeToClose) {
				this.clearTime += Time.deltaTime;
			} else {
				this.HideTooltip();
			}
		}
	}

	public void SetMouseHovering (BaseTooltipArea area) {
		if (area != null) {
			// Areas with null or empty text are ignored outright, so the previous hover target
			// stays in place rather than being cleared.
			if (area.GetText() == null || area.GetText().Length == 0) {
				return;
			}
		}

		if (this.hoveringArea != area) {
			this.hoverTime = 0.0f;
			this.hoveringArea = area;
		}
	}

	public void SetMouseClear () {
		this.SetMouseHovering(null);
	}


	public void ShowTooltip (BaseTooltipArea newActiveArea) {
		if (this.activeArea != null) {
			this.HideTooltip();
		}
		this.activeArea = newActiveArea;
		this.activeBalloon = Pool.get<TooltipBalloon>(this, this.tooltipBalloonPrefab);
		this.activeBalloon.Setup(this.activeArea);
		this.clearTime = 0.0f;
	}
	public void HideTooltip () {
		Transition.Unpop(this.activeBalloon, "");
		this.activeArea = null;
		this.activeBalloon = null;
	}
}
