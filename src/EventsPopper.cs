/*
 * Fires UnityEvents at the start and end of a timed span instead of animating. After a delay
 * scaled by sibling index, each sequence invokes its start event, waits its duration, then invokes
 * its end event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class EventsPopper : BasePopper
{
	[Header("Forward Settings")]
	public float fwDelay;
	public float fwChildDelay;
	public UnityEvent fwEventStart;
	public UnityEvent fwEventEnd;
	public float fwDuration;

	public bool onAwake;
	public bool onEnable;
	public bool skipFirst;

	[Header("Reverse Settings")]
	public float rvDelay;
	public float rvChildDelay;
	public UnityEvent rvEventStart;
	public UnityEvent rvEventEnd;
	public float rvDuration;

	[Header("State")]
	[ReadOnly]
	public float time;

	/// <summary>
	/// Unlike AlphaPopper2, skipFirst is consumed only when the matching flag is set, and the pop
	/// goes through Pop, so blockers, labels and state apply.
	/// </summary>
	void Awake()
	{
		if (onAwake)
		{
			if (skipFirst)
			{
				skipFirst = false;
			}
			else
			{
				Pop();
			}
		}
	}

	void OnEnable()
	{
		if (onEnable)
		{
			if (skipFirst)
			{
				skipFirst = false;
			}
			else
			{
				Pop();
			}
		}
	}

	public override void DoPop()
	{
		StopAllCoroutines();
		StartCoroutine(popSequence());
	}

	public override void DoUnpop()
	{
		StopAllCoroutines();
		StartCoroutine(unpopSequence());
	}

	/// <summary>
	/// Only exactly 0 and 1 fire events; any other percent does nothing. So PopStart and PopEnd
	/// from the base fire these events directly.
	/// </summary>
	public override void SetPopping(float percent)
	{
		if(debug) Debug.Log(gameObject.name+".SetPopping(" + percent + ")");
		if (percent == 0)
		{
			if(debug) Debug.Log(gameObject.name + " invoking Forward Event Start");
			fwEventStart.Invoke();
		}
		else if (percent == 1)
		{
			if(debug) Debug.Log(gameObject.name+" invoking Forward Event End");
			fwEventEnd.Invoke();
		}
	}

	public override void SetUnpopping(float percent)
	{
		if(debug) Debug.Log(gameObject.name+".SetUnpopping(" + percent + ")");
		if (percent == 0)
		{
			if(debug) Debug.Log(gameObject.name+" invoking Reverse Event Start");
			rvEventStart.Invoke();
		}
		else if (percent == 1)
		{
			if(debug) Debug.Log(gameObject.name+" invoking Reverse Event End");
			rvEventEnd.Invoke();
		}
	}

	IEnumerator popSequence()
	{
		// E.g. fwDelay 0.2, fwChildDelay 0.1 and sibling index 3 wait 0.5 seconds.
		float delayT = fwDelay + transform.GetSiblingIndex()*fwChildDelay;
		yield return new WaitForSeconds(delayT);

		SetPopping(0);
		yield return new WaitForSeconds(fwDuration);
		SetPopping(1);
	}

	IEnumerator unpopSequence()
	{
		float delayT = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
		yield return new WaitForSeconds(delayT);

		SetUnpopping(0);
		yield return new WaitForSeconds(rvDuration);
		SetUnpopping(1);
	}
}
