/*
 * Checks the Transition helpers and the popper, looper and shaker components, stepping time with
 * Host.Frame. Poppers are matched to a transition by their label, or reached through a
 * PopperBlocker only when the transition starts on the blocker. Each test starts and ends with
 * Host.Reset, so no objects carry over between tests.
 */
using System;
using UnityEngine;
using Xunit;

public class TransitionTests : IDisposable
{
	public TransitionTests()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
	}

	static AlphaPopper2 AddPopper(Transform parent, string label)
	{
		GameObject go = new GameObject(label);
		go.transform.SetParent(parent);
		CanvasGroup canvasGroup = go.AddComponent<CanvasGroup>();
		// A starting alpha of 0.5 lies between the popped and unpopped values, so a popper that
		// was never touched keeps a value that shows it.
		canvasGroup.alpha = 0.5f;
		AlphaPopper2 popper = go.AddComponent<AlphaPopper2>();
		popper.transitionLabel = label;
		popper.canvasGroup = canvasGroup;
		popper.fwScaleCurve = Transition.GetAnimationCurveCopy(AnimationType.EaseInOut);
		popper.rvScaleCurve = Transition.GetAnimationCurveCopy(AnimationType.EaseInOut);
		return popper;
	}

	static void Frames(int count, float deltaTime)
	{
		for (int i = 0; i < count; i++)
			Host.Frame(deltaTime);
	}

	[Fact]
	public void PoppersAnswerOnlyTransitionsWithTheirLabel()
	{
		GameObject root = new GameObject("root");
		AlphaPopper2 menu = AddPopper(root.transform, "menu");
		AlphaPopper2 other = AddPopper(root.transform, "other");

		Transition.Pop(root, "menu");
		// Eight frames of 0.1 s, 0.8 s in all, are enough for the ease-in-out pop to finish.
		Frames(8, 0.1f);
		Assert.Equal(1f, menu.canvasGroup.alpha);
		Assert.Equal(TransitionState.Popped, menu.state);

		Transition.Unpop(root, "menu");
		Frames(8, 0.1f);
		Assert.Equal(0f, menu.canvasGroup.alpha);
		Assert.Equal(TransitionState.Unpopped, menu.state);

		Assert.Equal(0.5f, other.canvasGroup.alpha);
		// Once the unpop finishes, the active label is back to empty.
		Assert.Equal("", Transition.activeTransitionLabel);
	}

	[Fact]
	public void PopperBelowBlockerAnswersOnlyTransitionsStartedOnTheBlocker()
	{
		GameObject root = new GameObject("root");
		PopperBlocker blocker = new GameObject("blocker").AddComponent<PopperBlocker>();
		blocker.transform.SetParent(root.transform);
		AlphaPopper2 popper = AddPopper(blocker.transform, "");

		// Starting at the root does not pass the blocker, so the popper beneath it keeps 0.5.
		Transition.PopEnd(root.transform);
		Assert.Equal(0.5f, popper.canvasGroup.alpha);

		// PopEnd jumps straight to the popped state with no frames run.
		Transition.PopEnd(blocker);
		Assert.Equal(1f, popper.canvasGroup.alpha);
	}

	[Fact]
	public void LooperRunsALoopingTimeWhilePlaying()
	{
		AlphaLooper looper = new GameObject("light").AddComponent<AlphaLooper>();
		looper.canvasGroup = looper.gameObject.AddComponent<CanvasGroup>();
		looper.alphaCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		looper.minAlpha = 0f;

		looper.Play();
		// The linear curve runs from 0 to 1 over 1 s, so 0.25 s gives 0.25; another full second
		// wraps to 1.25, which again reads 0.25.
		Host.Frame(0.25f);
		Assert.Equal(0.25f, looper.canvasGroup.alpha, 3);
		Host.Frame(0.5f);
		Host.Frame(0.5f);
		Assert.Equal(0.25f, looper.canvasGroup.alpha, 3);

		// After Stop, further frames leave the alpha where it was.
		looper.Stop();
		Host.Frame(0.5f);
		Assert.Equal(0.25f, looper.canvasGroup.alpha, 3);
	}

	[Fact]
	public void EnablerPopperWaitsItsDelayWithoutChildDelay()
	{
		GameObject shown = new GameObject("shown");
		shown.SetActive(false);
		EnablerPopper2 popper = new GameObject("enabler").AddComponent<EnablerPopper2>();
		popper.objects.Add(shown);
		// The object's own delay is zero, so only fwDelay of 1 s applies: still hidden at 0.5 s,
		// shown at 1.1 s.
		popper.fwObjectDelay.Add(0f);
		popper.fwDelay = 1f;

		Transition.Pop(popper);
		Host.Frame(0.5f);
		Assert.False(shown.activeSelf);
		Host.Frame(0.6f);
		Assert.True(shown.activeSelf);
	}

	[Fact]
	public void ShakeAllLeavesShakersThatAreGone()
	{
		Shaker gone = new GameObject("camera").AddComponent<Shaker>();
		gone.directionalShakeCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
		gone.perpendicularShakeCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
		Frames(12, 0.1f);
		UnityEngine.Object.Destroy(gone.gameObject);
		// This frame lets the pending Destroy complete before the shake is started.
		Host.Frame(0.1f);

		Shaker.ShakeAllRandom(1f);
		// The destroyed shaker's time stays past its duration, showing that ShakeAllRandom did not
		// restart it.
		Assert.True(gone.time > gone.duration);
	}
}
