/*
 * Holds the phase of an interaction, starting in whatever state the subclass passes to the
 * protected constructor. The setters change state without checking the current one. HasResults
 * groups ACTIVE and FINISHED, and HasEnded groups CANCELED and FINISHED.
 */
using UnityEngine;

public class InteractionResult
{

	public enum State { DETECTING, ACTIVE, FINISHED, CANCELED }
	protected State state;


	protected InteractionResult(State startState)
	{
		state = startState;
	}

	public void SetCanceled()
	{
		state = State.CANCELED;
	}

	public void SetFinished()
	{
		state = State.FINISHED;
	}

	public void SetActive()
	{
		state = State.ACTIVE;
	}

	public bool IsDetecting()
	{
		return state == State.DETECTING;
	}

	public bool IsActive()
	{
		return state == State.ACTIVE;
	}

	public bool IsFinished()
	{
		return state == State.FINISHED;
	}

	public bool IsCanceled()
	{
		return state == State.CANCELED;
	}

	public bool HasResults()
	{
		return IsActive() || IsFinished();
	}

	public bool HasEnded()
	{
		return IsCanceled() || IsFinished();
	}
}
