/*
 * Base for poppers. The public Pop, Unpop, PopStart, PopEnd, UnpopStart and UnpopEnd calls each
 * pass CanPerformTransition and then stop running coroutines. Pop and Unpop start the subclass
 * animation (DoPop, DoUnpop), while the Start and End calls jump straight to percent 0 or 1
 * through SetPopping or SetUnpopping. Each accepted call records the resulting TransitionState.
 * The first check also finds the nearest PopperBlocker among this object and its ancestors.
 */
using UnityEngine;

public abstract class BasePopper : MonoBehaviour, IPoppable
{
#region Settings
	[Header("Transition Settings")]
	public string transitionLabel = "";
	/// <summary>
	/// When set, a request for the state already recorded is ignored.
	/// </summary>
	public bool toggleOnlyMechanism = false;
	public bool unpoppedWhenDisabled = false;
	public bool debug = false;
#endregion

#region States
	[Header("Transition State")]
	[ReadOnly]
	public TransitionState state;
	[ReadOnly]
	public PopperBlocker blocker;
	[ReadOnly]
	public bool baseInitialized = false;
#endregion

	public abstract void DoPop();
	public abstract void DoUnpop();
	public abstract void SetPopping(float percent);
	public abstract void SetUnpopping(float percent);



	/// <summary>
	/// baseInitialized is set first because OnDisable below calls PopStart, which re-enters this
	/// method through CanPerformTransition and must return early.
	/// </summary>
	private void Initialize()
	{
		if(baseInitialized)
			return;
		baseInitialized = true;

		//this logic remains in case we want to start being able to unactive gameObjects
		if (!gameObject.activeInHierarchy)
			OnDisable();


		// GetComponentsInParent includes this GameObject; with several blockers, the one with the
		// largest GetHierarchyDepth is kept.
		PopperBlocker[] ps = transform.GetComponentsInParent<PopperBlocker>();
		if (ps.Length == 0)
			return;
		if(ps.Length == 1)
		{
			blocker = ps[0];
			return;
		}

		PopperBlocker closest = ps[0];
		int depth = closest.GetHierarchyDepth();
		foreach (PopperBlocker p in ps)
		{
			//skip the closest one!
			if(closest == p)
				continue;

			int depth_ = p.GetHierarchyDepth();
			if(depth_ > depth)
			{
				depth = depth_;
				closest = p;
			}
		}

		blocker = closest;
	}

	void OnDisable()
	{
		if (unpoppedWhenDisabled)
		{
			// PopStart may be refused by the checks, but state is forced to Unpopped either way.
			PopStart();
			state = TransitionState.Unpopped;
		}
	}

	private bool CanPerformTransition(string method, TransitionState stateTocheck)
	{
		//LOG IN DEBUG MODE
		if(debug){
			bool b = Transition.IsBlocked(blocker);
			bool l = !Transition.IsTransitionLabelActive(transitionLabel);
			bool s = (toggleOnlyMechanism && state == stateTocheck);

			if(b || l || s)
				Debug.Log("BasePopper." + method + "(); BLOCK!! Blocked by Popper Blocker? " + b + "; Wrong Label? "+Transition.activeTransitionLabel+" != "+transitionLabel+"? "+l+"; State conflicted? "+s);
			else
				Debug.Log("BasePopper." + method + "(); Allowed!");
		}

		// Must run before blocker is read, or blocker is still unset on the first call.
		Initialize();

		if (Transition.IsBlocked(blocker))
			return false;
		if (!Transition.IsTransitionLabelActive(transitionLabel))
			return false;
		if (toggleOnlyMechanism && state == stateTocheck)
			return false;

		return true;
	}


	public void PopStart()
	{
		// Start calls record the state they leave, so under toggleOnlyMechanism PopStart is
		// skipped when already Unpopped.
		if (CanPerformTransition("PopStart", TransitionState.Unpopped))
		{
			StopAllCoroutines();
			SetPopping(0);
			state = TransitionState.Unpopped;
		}
	}

	public void PopEnd()
	{
		if (CanPerformTransition("PopEnd", TransitionState.Popped))
		{
			StopAllCoroutines();
			SetPopping(1);
			state = TransitionState.Popped;
		}
	}

	public void UnpopStart()
	{
		if (CanPerformTransition("UnpopStart", TransitionState.Popped))
		{
			StopAllCoroutines();
			SetUnpopping(0);
			state = TransitionState.Popped;
		}
	}

	public void UnpopEnd()
	{
		if (CanPerformTransition("UnpopEnd", TransitionState.Unpopped))
		{
			StopAllCoroutines();
			SetUnpopping(1);
			state = TransitionState.Unpopped;
		}
	}

	public void Pop()
	{
		if (CanPerformTransition("Pop", TransitionState.Popped))
		{
			StopAllCoroutines();
			// Inactive objects cannot run coroutines, so they jump straight to the end value.
			if (gameObject.activeInHierarchy)
				DoPop();
			else
				SetPopping(1);
			state = TransitionState.Popped;
		}
	}

	public void Unpop()
	{
		if (CanPerformTransition("Unpop", TransitionState.Unpopped))
		{
			StopAllCoroutines();
			if (gameObject.activeInHierarchy)
				DoUnpop();
			else
				SetUnpopping(1);
			state = TransitionState.Unpopped;
		}
	}
}
