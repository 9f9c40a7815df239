/*
 * Drives the tooltip balloon and the cursor state through simulated frames and pointer positions.
 * The constructor resets the host and builds an inactive balloon prefab held by a TooltipManager.
 * It also builds a canvas holding a plant with tooltip text and a button drawn over it at the same
 * place. Hover moves the pointer and runs 0.1 s frames, so the tests measure opening and closing
 * delays by how long they hover. Dispose resets the host again so the next test starts from an
 * empty scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TooltipTests : IDisposable
{
	readonly TooltipManager tooltips;
	readonly GraphicRaycaster canvas;
	readonly SimpleTooltipArea plant;
	readonly Button water;

	public TooltipTests()
	{
		Host.Reset();
		new GameObject("Pool").AddComponent<Pool>();
		new GameObject("Camera").AddComponent<Camera>();

		// The balloon prefab: outside the scene, as an asset is.
		GameObject assets = new GameObject("assets");
		// The inactive parent keeps the prefab's components asleep and out of the live scene, as
		// an asset would be.
		assets.SetActive(false);
		GameObject balloonObject = new GameObject("balloon");
		balloonObject.transform.SetParent(assets.transform);
		TooltipBalloon balloon = balloonObject.AddComponent<TooltipBalloon>();
		// Both rect fields share one RectTransform, because this balloon has no separate inner
		// frame.
		balloon.myRectTRansform = balloon.balloonRectTRansform = balloonObject.AddComponent<RectTransform>();
		balloon.tooltipField = balloonObject.AddComponent<Text>();

		tooltips = new GameObject("TooltipManager").AddComponent<TooltipManager>();
		tooltips.tooltipBalloonPrefab = balloon;

		// The canvas: a plant with a tooltip around (200, 200), and a button drawn over it.
		canvas = new GameObject("Canvas").AddComponent<GraphicRaycaster>();
		plant = AddImage<SimpleTooltipArea>("plant", canvas.transform, new Vector2(200f, 200f));
		plant.tooltip = "I think it's alive!";
		water = AddImage<Button>("water", plant.transform, Vector2.zero);
	}

	static T AddImage<T>(string name, Transform parent, Vector2 position) where T : Component
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		gameObject.AddComponent<Image>().rectTransform.anchoredPosition = position;
		return gameObject.AddComponent<T>();
	}

	CursorManager NewCursor()
	{
		CursorManager cursor = new GameObject("CursorManager").AddComponent<CursorManager>();
		cursor.Raycaster = canvas;
		return cursor;
	}

	public void Dispose()
	{
		Host.Reset();
	}

	static void Hover(float x, float y, float seconds)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		// Runs about seconds / 0.1 frames; summing 0.1f in floating point can add one extra frame.
		for (float t = 0; t < seconds; t += 0.1f)
			Host.Frame(0.1f);
	}

	[Fact]
	public void ButtonWithATooltipShowsActionAndInfoAndTheBalloonOpensAfterHoveringAndClosesAfterLeaving()
	{
		CursorManager cursor = NewCursor();
		Hover(200f, 200f, 1.5f);
		Assert.Same(water.gameObject, cursor.currentObject);
		Assert.True(cursor.isAction);
		Assert.True(cursor.isInfo);
		// After 1.5 s of hover the balloon is still closed, while the cursor already shows both
		// action and info.
		Assert.Null(tooltips.activeBalloon);

		// The pointer stays on the plant, and a further second of hovering opens its balloon.
		Hover(210f, 190f, 1f);
		TooltipBalloon balloon = tooltips.activeBalloon;
		Assert.Same(plant, tooltips.activeArea);
		Assert.Equal("I think it's alive!", balloon.tooltipField.text);

		Hover(400f, 200f, 1.5f);
		Assert.False(cursor.isAction);
		Assert.False(cursor.isInfo);
		// After leaving for 1.5 s the balloon is still the same one; it closes only after a
		// further second away.
		Assert.Same(balloon, tooltips.activeBalloon);
		Hover(400f, 200f, 1f);
		Assert.Null(tooltips.activeBalloon);
		Assert.Null(tooltips.activeArea);
	}

	[Fact]
	public void AreaWithoutTextKeepsTheHoveredArea()
	{
		SimpleTooltipArea blank = new GameObject("blank").AddComponent<SimpleTooltipArea>();
		// The blank area has no tooltip text, so it does not replace the plant as the hovered
		// area.
		tooltips.SetMouseHovering(plant);
		tooltips.SetMouseHovering(blank);
		Assert.Same(plant, tooltips.hoveringArea);
	}

	[Fact]
	public void CursorLoadsUntilStartAndNothingUnderThePointerClearsItsState()
	{
		CursorManager cursor = NewCursor();
		// The cursor reports loading until its first frame has run.
		Assert.True(cursor.isLoading);

		cursor.SetAction(true);
		cursor.SetInfo(true);
		tooltips.SetMouseHovering(plant);
		// The pointer is not over any image here, so the first frame clears the action, info and
		// hovered area set just before it.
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
		// Sound effects are switched on so the cursor's clicks actually play.
		sfx.sfxEnabled = true;
		CursorManager cursor = NewCursor();
		AudioClip click = new AudioClip(), closeClick = new AudioClip();
		cursor.clicks = new List<AudioClip> { click };
		cursor.closeClicks = new List<AudioClip> { closeClick };
		// The close button is placed at 400,200, away from the plant, and carries a CloseArea.
		AddImage<Button>("close", canvas.transform, new Vector2(400f, 200f)).gameObject.AddComponent<CloseArea>();
		Input.mousePosition = new Vector3(400f, 200f, 0f);
		Host.Frame(0.1f);

		// The press and the release run on separate frames, and the click sounds on the release.
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		Input.SetMouseButton(0, false);
		Host.Frame(0.1f);

		// Only the close click is playing; the ordinary click was not played as well.
		Assert.Equal(new[] { closeClick }, UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip));
	}
}
