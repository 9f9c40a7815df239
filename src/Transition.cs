using System;
using UnityEngine;

/// <summary>
/// Starts show and hide transitions on a target: every IPoppable on it, and unless told otherwise
/// on its children, gets the call while the given label is the active transition label.
/// </summary>
public static class Transition
{
	public static string activeTransitionLabel = "";

	// The object the running transition was started on; null when none runs.
	private static Transform activeTarget;

	public static void Pop(this GameObject target, string label = "")
	{
		Perform(target, true, label, p => p.Pop());
	}

	public static void Pop(this Component target, string label = "")
	{
		Perform(target.gameObject, true, label, p => p.Pop());
	}

	public static void Pop(this Component target, bool children)
	{
		Perform(target.gameObject, children, "", p => p.Pop());
	}

	public static void Unpop(this GameObject target, string label = "")
	{
		Perform(target, true, label, p => p.Unpop());
	}

	public static void Unpop(this Component target, string label = "")
	{
		Perform(target.gameObject, true, label, p => p.Unpop());
	}

	public static void Unpop(this Component target, bool children)
	{
		Perform(target.gameObject, children, "", p => p.Unpop());
	}

	public static void PopStart(this GameObject target, string label = "")
	{
		Perform(target, true, label, p => p.PopStart());
	}

	public static void PopStart(this Component target, string label = "")
	{
		Perform(target.gameObject, true, label, p => p.PopStart());
	}

	public static void PopStart(this Component target, bool children)
	{
		Perform(target.gameObject, children, "", p => p.PopStart());
	}

	public static void PopEnd(this Component target, string label = "")
	{
		Perform(target.gameObject, true, label, p => p.PopEnd());
	}

	public static void UnpopStart(this Component target, string label = "")
	{
		Perform(target.gameObject, true, label, p => p.UnpopStart());
	}

	public static void UnpopEnd(this Component target, string label = "")
	{
		Perform(target.gameObject, true, label, p => p.UnpopEnd());
	}

	public static void Activate(this GameObject target)
	{
		target.SetActive(true);
	}

	public static void Activate(this Component target)
	{
		target.gameObject.SetActive(true);
	}

	public static void Deactivate(this GameObject target)
	{
		target.SetActive(false);
	}

	public static void Deactivate(this Component target)
	{
		target.gameObject.SetActive(false);
	}

	public static bool IsTransitionLabelActive(string label)
	{
		return activeTransitionLabel == label;
	}

	/// <summary>
	/// A popper below a blocker answers only transitions started on the blocker or inside it; calls
	/// made outside any transition are never blocked.
	/// </summary>
	public static bool IsBlocked(PopperBlocker blocker)
	{
		if (blocker == null || activeTarget == null)
			return false;

		for (Transform t = activeTarget; t != null; t = t.parent)
		{
			if (t == blocker.transform)
				return false;
		}
		return true;
	}

	/// <summary>
	/// A new curve over time 0..1 and value 0..1 with the given easing. Reflex is the bouncy form;
	/// the elastic types have no preset and stay linear.
	/// </summary>
	public static AnimationCurve GetAnimationCurveCopy(AnimationType type)
	{
		AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		switch (type)
		{
			case AnimationType.EaseIn: curve.setEaseIn(); break;
			case AnimationType.EaseOut: curve.setEaseOut(); break;
			case AnimationType.EaseInOut: curve.setEaseInOut(); break;
			case AnimationType.EaseInStrong: curve.setEaseInStrong(); break;
			case AnimationType.EaseOutStrong: curve.setEaseOutStrong(); break;
			case AnimationType.EaseInOutStrong: curve.setEaseInOutStrong(); break;
			case AnimationType.EaseInReflex: curve.setEaseInBouncy(); break;
			case AnimationType.EaseOutReflex: curve.setEaseOutBouncy(); break;
			case AnimationType.EaseInOutReflex: curve.setEaseInOutBouncy(); break;
			case AnimationType.EaseInStrongReflex: curve.setEaseInStrongBouncy(); break;
			case AnimationType.EaseOutStrongReflex: curve.setEaseOutStrongBouncy(); break;
			case AnimationType.EaseInOutStrongReflex: curve.setEaseInOutStrongBouncy(); break;
		}
		return curve;
	}

	private static void Perform(GameObject target, bool children, string label, Action<IPoppable> transition)
	{
		string previousLabel = activeTransitionLabel;
		Transform previousTarget = activeTarget;
		activeTransitionLabel = label;
		activeTarget = target.transform;

		// Inactive children take part too: a popper on an inactive object jumps to its end.
		foreach (IPoppable p in target.GetComponentsInChildren<IPoppable>(true))
		{
			if (children || ((Component)p).gameObject == target)
				transition(p);
		}

		// A transition started by a popper runs inside this one, so the outer one is restored.
		activeTransitionLabel = previousLabel;
		activeTarget = previousTarget;
	}
}
