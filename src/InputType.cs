/// <summary>
/// Named input kinds: Enter, Space, Esc, F1, Pause and Scroll.
/// </summary>
public enum InputType
{
    ENTER,
    SPACE,
    ESC,
    F1,
    PAUSE,
    SCROLL,
}
