/*
 * Reports mouse-wheel movement as one-frame input: a nonzero scroll axis creates a fresh result
 * holding the amount and ends at once, and zero means inactive.
 */
using UnityEngine;

public class ScrollDetector : AInputDetector
{
    public ScrollDetector() : base(InputType.SCROLL)
    {
    }

    protected override InputState doDetect()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0)
        {
            CreateInputResult();
            result.floatValue = scroll;
            return InputState.END;
        }
        return InputState.INACTIVE;
    }


    protected override void doReset()
    {
        
    }
    
}
