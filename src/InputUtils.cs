/*
 * Reports whether a Control, Alt or Command key on either side is held, polling Unity's legacy
 * Input on each call.
 */
using UnityEngine;

public static class InputUtils
{
    public static bool IsFunctionKey()
    {
        return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ||
        Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) ||
        Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand);
    }
}
