/*
 * Shows one tooltip's text in a balloon placed next to the mouse, and copies the text from its
 * area again every frame so that changing text stays current.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class TooltipBalloon : MonoBehaviour {
	public BaseTooltipArea area;

	public Vector2 balloonPadding = new Vector2(10,10);
	
	public RectTransform myRectTRansform;
	public RectTransform balloonRectTRansform;

	public Text tooltipField;

	public void Setup (BaseTooltipArea area) {
		this.area = area;
		this.tooltipField.text = area.GetText();
		
		Transition.Pop(this, "");
		StartCoroutine(this.SetPosition());
	}

	public IEnumerator SetPosition () {
		yield return null;

		Vector3 basePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).setz(0);

		// The padding and balloon size are turned into world units through the transforms so they
		// can be added to the world-space mouse point.
		Vector3 balloonPadding = this.myRectTRansform.TransformVector(this.balloonPadding);

		Vector3 balloonSize = this.balloonRectTRansform.TransformVector(this.balloonRectTRansform.sizeDelta);

		Vector3 pos = basePosition + balloonPadding.flipy();

		//Check different corners.
		if (Input.mousePosition.x > Screen.width * 0.5f) {
			//We're on the right.
			pos.x -= (balloonSize.x + balloonPadding.x);
		}

		if (Input.mousePosition.y < Screen.height * 0.5f) {
			//We're on the bottom.
			pos.y += (balloonSize.y + balloonPadding.y);
		}

		this.myRectTRansform.position = pos;
	}

	void Update () {
		this.tooltipField.text = area.GetText();
	}
}
