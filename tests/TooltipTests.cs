using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TooltipTests : IDisposable
{
	readonly TooltipManager tooltips;
	readonly SimpleTooltipArea plant;

	public TooltipTests()
	{
		Host.Reset();
		new GameObject("Pool").AddComponent<Pool>();
		new GameObject("Camera").AddComponent<Camera>();

		// The balloon prefab: outside the scene, as an asset is.
		GameObject assets = new GameObject("assets");
		assets.SetActive(false);
		GameObject balloonObject = new GameObject("balloon");
		balloonObject.transform.SetParent(assets.transform);
		TooltipBalloon balloon = balloonObject.AddComponent<TooltipBalloon>();
		balloon.myRectTRansform = balloon.balloonRectTRansform = balloonObject.AddComponent<RectTransform>();
		balloon.tooltipField = balloonObject.AddComponent<Text>();

		tooltips = new GameObject("TooltipManager").AddComponent<TooltipManager>();
		tooltips.tooltipBalloonPrefab = balloon;
		plant = new GameObject("plant").AddComponent<SimpleTooltipArea>();
		plant.tooltip = "I think it's alive!";
	}

	public void Dispose()
	{
		Host.Reset();
	}

	void Hover(BaseTooltipArea area, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			tooltips.SetMouseHovering(area);
			Host.Frame(0.1f);
		}
	}

	[Fact]
	public void BalloonOpensAfterHoveringAndClosesAfterLeaving()
	{
		Hover(plant, 1.5f);
		Assert.Null(tooltips.activeBalloon);

		Hover(plant, 1f);
		TooltipBalloon balloon = tooltips.activeBalloon;
		Assert.Same(plant, tooltips.activeArea);
		Assert.Equal("I think it's alive!", balloon.tooltipField.text);

		Hover(null, 1.5f);
		Assert.Same(balloon, tooltips.activeBalloon);
		Hover(null, 1f);
		Assert.Null(tooltips.activeBalloon);
		Assert.Null(tooltips.activeArea);
	}

	[Fact]
	public void AreaWithoutTextKeepsTheHoveredArea()
	{
		SimpleTooltipArea blank = new GameObject("blank").AddComponent<SimpleTooltipArea>();
		tooltips.SetMouseHovering(plant);
		tooltips.SetMouseHovering(blank);
		Assert.Same(plant, tooltips.hoveringArea);
	}

	[Fact]
	public void CursorLoadsUntilStartAndNothingUnderThePointerClearsItsState()
	{
		GameObject cursorObject = new GameObject("CursorManager");
		cursorObject.SetActive(false);
		CursorManager cursor = cursorObject.AddComponent<CursorManager>();
		cursor.Raycaster = cursorObject.AddComponent<GraphicRaycaster>();
		cursorObject.SetActive(true);
		Assert.True(cursor.isLoading);

		cursor.SetAction(true);
		cursor.SetInfo(true);
		tooltips.SetMouseHovering(plant);
		Host.Frame(0.1f);

		Assert.False(cursor.isLoading);
		Assert.False(cursor.isAction);
		Assert.False(cursor.isInfo);
		Assert.Null(tooltips.hoveringArea);
	}

	[Fact]
	public void ReleasingTheButtonOnACloseAreaPlaysACloseClick()
	{
		SFXManager sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
		sfx.sfxEnabled = true;
		GameObject cursorObject = new GameObject("CursorManager");
		cursorObject.SetActive(false);
		CursorManager cursor = cursorObject.AddComponent<CursorManager>();
		cursor.Raycaster = cursorObject.AddComponent<GraphicRaycaster>();
		AudioClip click = new AudioClip(), closeClick = new AudioClip();
		cursor.clicks = new List<AudioClip> { click };
		cursor.closeClicks = new List<AudioClip> { closeClick };
		cursorObject.SetActive(true);
		Host.Frame(0.1f);

		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		// As after a frame that found a close area on a button under the pointer.
		cursor.SetAction(true);
		cursor.SetClose(true);
		Input.SetMouseButton(0, false);
		Host.Frame(0.1f);

		Assert.Equal(new[] { closeClick }, UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip));
	}
}
