/*
 * Drives a pop-up button whose label slides in and out: hovering expands it, leaving collapses it,
 * and a click keeps it expanded for a while. Update eases collapsePercent toward a target each
 * frame, and SetCollapsed turns that value into right padding and label alpha. The public Setup
 * overloads only store the label, icon and callback. The private Setup copies them into the UI on
 * enable, on start and while the object is selected in the editor. Clicks are ignored unless
 * popped is set, and OnPopEvent and OnUnpopEvent switch that flag together with the canvas group's
 * input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BalloonButton : MonoBehaviour
{
	[Header("Settings")]
	[EnumSubmenus(2)]
	public LocalizationTag localizationTag;
	public bool openOnEnable;
	public bool closeOnClick;
	public bool collapsingEnabled;
	public int paddingRight;
	public AnimationCurve collapsingText;
	public UnityEventSimple onClickAction;
	public float collapseSpeed = 8f;
	public float onClickExpandTime = 3f;

	[Header("State")]
	public string label;
	public Sprite icon;
	/// <summary>
	/// 0 means fully expanded and 1 fully collapsed; collapsePercentTarget is the value Update
	/// eases it toward.
	/// </summary>
	public float collapsePercent;
	public float collapsePercentTarget;
	/// <summary>
	/// Seconds left during which the button is forced toward expanded; Update counts it down by the
	/// frame time.
	/// </summary>
	public float temporaryCollapseBlocking;
	public bool popped;
	private Action onClick;

	[Header("References")]
	public Sprite defaultIcon;
	public Text labelField;
	public Image iconImage;
	public HorizontalLayoutGroup buttonContentLayout;
	public RectTransform buttonContentTransform;
	public CanvasGroup button;

	public void OnPopEvent()
	{
		button.interactable = true;
		button.blocksRaycasts = true;
		popped = true;
	}

	public void OnUnpopEvent()
	{
		button.interactable = false;
		button.blocksRaycasts = false;
		popped = false;
	}

	private void OnEnable()
	{
		if (openOnEnable)
		{
			Transition.Pop(this);
		}
		Setup();
	}

	private void Start()
	{
		Setup();

		if (collapsingEnabled)
		{
			collapsePercent = 1f;
			collapsePercentTarget = 1f;
		}
		else
		{
			collapsePercent = 0f;
			collapsePercentTarget = 0f;
		}
	}

	private void Update()
	{
		// While blocked, or when collapsing is off, the target is ignored and the value eases to
		// 0, which is expanded.
		if (temporaryCollapseBlocking > 0f || !collapsingEnabled)
		{
			temporaryCollapseBlocking -= Time.deltaTime;
			collapsePercent += (0f - collapsePercent) * Timeg.safeDelta(collapseSpeed);
			SetCollapsed(collapsePercent);
		}
		else
		{
			// Each frame closes a fraction of the remaining gap, and
			// Timeg.safeDelta(collapseSpeed) sets that fraction; with a fraction of 0.1, going
			// from 1 toward 0 gives 0.9 and then 0.81.
			collapsePercent += (collapsePercentTarget - collapsePercent) * Timeg.safeDelta(collapseSpeed);
			SetCollapsed(collapsePercent);
		}
	}

	private void SetCollapsed(float percent)
	{
		// With a layout spacing of 10 and a label 90 wide, percent 0.5 puts the right padding 50
		// below paddingRight, and percent 1 puts it the full 100 below.
		float spacing = buttonContentLayout.spacing + labelField.rectTransform.sizeDelta.x;
		var padding = buttonContentLayout.padding;
		padding.right = paddingRight - ((spacing * percent).roundInt());
		buttonContentLayout.padding = padding;
		// The padding change only takes effect once the layout is rebuilt.
		LayoutRebuilder.MarkLayoutForRebuild(buttonContentTransform);
		labelField.color = labelField.color.seta(collapsingText.Evaluate(percent));
	}

	public void Setup(string label, Sprite icon, Action onClick)
	{
		this.onClick = onClick;
		this.label = label;
		this.icon = icon;
	}

	public void Setup(string label, Action onClick)
	{
		Setup(label, null, onClick);
	}

	private void Setup()
	{
		labelField.text = label;
		// A null icon falls back to defaultIcon.
		iconImage.sprite = icon == null ? defaultIcon : icon;
		// Any tag other than NONE replaces the stored label text with the localized string.
		if (localizationTag != LocalizationTag.NONE)
		{
			labelField.Localize(localizationTag);
		}
	}

	public void OnClick()
	{
		if (!popped)
		{
			return;
		}
		if (onClick != null)
		{
			onClick();
		}
		onClickAction.Invoke();
		if (closeOnClick)
		{
			Transition.Unpop(this);
		}
		// Keeps the button expanded for onClickExpandTime seconds after a click, whatever the
		// hover target is.
		temporaryCollapseBlocking = onClickExpandTime;
		Transition.Unpop(this, "click");
	}

	public void OnMouseOver()
	{
		collapsePercentTarget = 0f;
	}

	public void OnMouseExit()
	{
		collapsePercentTarget = 1f;
	}

	#region Editor

	void OnDrawGizmosSelected()
	{
		Setup();
	}

	#endregion
}
