/// <summary>
/// Maps a GestureType to the number of fingers it needs and to a new detector for it. PINCH needs
/// two fingers and every other type needs one; CreateDetector returns null for a type without a
/// case, and GestureDetector skips such types.
/// </summary>
public static class GestureTypeExtension
{
    public static int GetRequiredFingerCount(this GestureType type)
	{
        if (type == GestureType.PINCH)
        {
            return 2;
        }
        return 1;
    }

    

    public static ITouchDetector CreateDetector(this GestureType type, GestureSettings settings)
    {
        ITouchDetector detector = null;
        switch (type)
        {
            case GestureType.TOUCH:
                detector = new TouchDetector();
                break;
            case GestureType.TAP:
                detector = new TapDetector();
                break;
            case GestureType.DRAG:
                detector = new DragDetector();
                break;
            case GestureType.HOLD:
                detector = new HoldDetector();
                break;
            case GestureType.SWIPE:
                detector = new SwipeDetector();
                break;
            case GestureType.SHAKE:
                detector = new ShakeDetector();
                break;
            case GestureType.PINCH:
                detector = new PinchDetector();
                break;
        }
        // Settings are passed only once a detector exists, so an unmatched type returns null
        // without calling SetSettings.
        if (detector != null)
        {
            detector.SetSettings(settings);
        }
        return detector;
    }
    
}
