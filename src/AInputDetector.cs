/*
 * Base for polled input detectors. Update stores the state that the subclass's doDetect returns,
 * and the Is* queries read that state until the next Update or Reset. Subclasses call
 * CreateInputResult to set up the result that callers read; Reset clears the result and the state,
 * then runs doReset.
 */
using UnityEngine;

public abstract class AInputDetector
{
    protected enum InputState
    {
        INACTIVE,
        START,
        UPDATE,
        END
    }

    public InputType type;
    public InputResult result;

    protected InputState state;

    protected AInputDetector(InputType type)
    {
        this.type = type;
    }

    protected void CreateInputResult()
    {
        result = new InputResult(type);
    }

    public bool HasResult()
    {
        return result != null;
    }

    public void Reset()
    {
        result = null;
        state = InputState.INACTIVE;
        doReset();
    }

    public void Update()
    {
        state = doDetect();
    }
    
    public bool IsStart()
    {
        return state == InputState.START;
    }

    public bool IsUpdate()
    {
        return state == InputState.UPDATE;
    }

    public bool IsEnd()
    {
        return state == InputState.END;
    }

    public bool IsDetected()
    {
        // START, UPDATE and END all count as detected.
        return state != InputState.INACTIVE;
    }

    protected abstract InputState doDetect();
    protected abstract void doReset();
}
