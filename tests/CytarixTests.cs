/*
 * Tests that CytarixManager cycles its render mode through highlight, normal, shadow and normal
 * while high quality is on, and stays on normal when it is off. A scale element takes the scale
 * set for each mode. Normal frames gather the elapsed time. Each test steps the Host in 0.1 s
 * frames and reads the static mode and timing fields after every frame. A last test checks the
 * number of colours that a resized texture returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CytarixTests : IDisposable
{
	readonly CytarixManager manager;
	readonly CytarixScaleElement element;

	public CytarixTests()
	{
		Host.Reset();
		manager = new GameObject("CytarixManager").AddComponent<CytarixManager>();
		manager.SetHighQualityEnabled(true);
		element = new GameObject("lamp").AddComponent<CytarixScaleElement>();
		element.normalScale = Vector3.one;
		element.highlightScale = 2 * Vector3.one;
		element.shadowScale = Vector3.zero;
	}

	public void Dispose()
	{
		// mode, deltaTime and isRegularUpdate are read off the type rather than the manager, so
		// high quality is switched back on before Host.Reset readies the next test.
		manager.SetHighQualityEnabled(true);
		Host.Reset();
	}

	/// <summary>
	/// Steps count frames of 0.1 s and records the mode after each one; when scales is given it
	/// also records the element's scale, so the two lists line up frame by frame.
	/// </summary>
	List<CytarixMode> Frames(int count, List<Vector3> scales = null)
	{
		List<CytarixMode> modes = new List<CytarixMode>();
		for (int i = 0; i < count; i++)
		{
			Host.Frame(0.1f);
			modes.Add(CytarixManager.mode);
			scales?.Add(element.transform.localScale);
		}
		return modes;
	}

	[Fact]
	public void HighQualityCyclesTheRenderModesAndElementsFollow()
	{
		List<Vector3> scales = new List<Vector3>();
		Assert.Equal(new[] { CytarixMode.HIGHLIGHT, CytarixMode.NORMAL, CytarixMode.SHADOW, CytarixMode.NORMAL, CytarixMode.HIGHLIGHT }, Frames(5, scales));
		Assert.Equal(new[] { 2 * Vector3.one, Vector3.one, Vector3.zero, Vector3.one, 2 * Vector3.one }, scales);
	}

	[Fact]
	public void NormalFramesAddUpTimeAndLowQualityRendersOnlyNormal()
	{
		// Frame one is highlight and frame two normal, so the normal frame reports 0.1 + 0.1 = 0.2
		// s; the shadow frame after it reports only its own 0.1 s and is not a regular update.
		Frames(2);
		Assert.Equal(0.2f, CytarixManager.deltaTime, 4);
		Assert.True(CytarixManager.isRegularUpdate);
		Frames(1);
		Assert.Equal(0.1f, CytarixManager.deltaTime, 4);
		Assert.False(CytarixManager.isRegularUpdate);

		manager.SetHighQualityEnabled(false);
		Assert.Equal(new[] { CytarixMode.NORMAL, CytarixMode.NORMAL, CytarixMode.NORMAL, CytarixMode.NORMAL }, Frames(4));
		Assert.Equal(0.1f, CytarixManager.deltaTime, 4);
		Assert.False(manager.usingHighQuality);
	}

	[Fact]
	public void ResizingATextureToItsOwnSizeGivesOneColorPerPixel()
	{
		// The texture is built through its non-public constructor, and its w and h fields are set
		// to 4 by reflection, so resizing to 4 × 4 gives 16 colours.
		Texture2D texture = (Texture2D)Activator.CreateInstance(typeof(Texture2D), true);
		foreach (string size in new[] { "w", "h" })
			typeof(Texture).GetField(size, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(texture, 4);
		Assert.Equal(16, texture.GetResizedColors(4, 4).Count);
	}
}
