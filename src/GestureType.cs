/// <summary>
/// Gesture kinds: tap, drag, swipe, hold, shake, pinch and touch.
/// </summary>
public enum GestureType
{
    TAP,
    DRAG,
    SWIPE,
    HOLD,
    SHAKE,
    PINCH,
    TOUCH
}
