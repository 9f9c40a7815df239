/*
 * Shows a boolean setting through pop transitions with the "setting" variant. The first SetState
 * call snaps straight to the end state without animating, and later calls animate only when the
 * value changes. Toggle only invokes doToggleSetting and leaves state alone; state changes only
 * through SetState.
 */
using UnityEngine;
using UnityEngine.Events;

public class SettingButton : MonoBehaviour
{
    [ReadOnly]
    public bool state;
    [ReadOnly]
    public bool initialized = false;
    public UnityEvent doToggleSetting;

    public void SetState(bool state)
    {
        if (!initialized)
        {
            initialized = true;
            this.state = state;
            if (state)
            {
                Transition.PopEnd(this, "setting");
            }
            else
            {
                Transition.UnpopEnd(this, "setting");
            }
        }
        else if (this.state != state)
        {
            this.state = state;
            if (state)
            {
                Transition.Pop(this, "setting");
            }
            else
            {
                Transition.Unpop(this, "setting");
            }
        }
    }

    public void Toggle()
    {
        doToggleSetting.Invoke();
    }

    #region Editor

    [Buttons("Toggle", "Toggle")]
    public Nothing toggle;

    #endregion
}
