/// <summary>
/// Easing curves: linear, then in, out and in-out variants in plain, strong, reflex and elastic
/// forms.
/// </summary>
public enum AnimationType
{
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut,
    EaseInStrong,
    EaseOutStrong,
    EaseInOutStrong,
    EaseInReflex,
    EaseOutReflex,
    EaseInOutReflex,
    EaseInStrongReflex,
    EaseOutStrongReflex,
    EaseInOutStrongReflex,
    EaseInElastic,
    EaseOutElastic,
    EaseInOutElastic
}
