/*
 * Outcome of an input detector, created ACTIVE with its start time recorded; SetFinished marks it
 * finished and stamps the end time.
 */
using UnityEngine;

public class InputResult : InteractionResult
{
    public InputType type;

    public float floatValue;
    public Vector3 vectorValue;

    private float startTime;
    private float endTime;

    public InputResult(InputType type) : base(InteractionResult.State.ACTIVE)
    {
        this.type = type;
        startTime = Time.time;
    }

    /// <summary>
    /// Until finished, the duration runs to the current Time.time; e.g. a result started at 2.0 and
    /// read at 2.5 gives 0.5.
    /// </summary>
    public float GetDuration()
    {
        if (IsFinished())
        {
            return (endTime - startTime);
        }
        return (Time.time - startTime);
    }

    public void SetFinished()
    {
        state = State.FINISHED;
        endTime = Time.time;
    }

    // Disable state changes via bools

    protected new void SetCanceled() { }

    protected new void SetActive() { }

    protected new bool IsDetecting()
    {
        return false;
    }

    protected new bool IsCanceled()
    {
        return false;
    }
}
