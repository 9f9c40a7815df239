/// <summary>
/// Receives gesture outcomes for a hotspot: a result becoming active, being revoked, being canceled
/// or finishing, each passed along with that result.
/// </summary>
public interface IGestureListener
{
    void OnGestureResult(InteractionHotspot hotspot, GestureResult activeResult);
    void OnGestureRevoked(InteractionHotspot hotspot, GestureResult revokedResult);
    void OnGestureCanceled(InteractionHotspot hotspot, GestureResult canceledResult);
    void OnGestureFinished(InteractionHotspot hotspot, GestureResult finishedResult);
}
