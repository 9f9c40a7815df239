/*
 * Touch detector lifecycle: apply settings, set up from finger metrics returning a result,
 * invariant check, then touch start, change and end.
 */
using System.Collections.Generic;

public interface ITouchDetector
{
    void SetSettings(GestureSettings settings);
    GestureResult Setup(List<FingerMetrics> metrics);
    bool Invariant();
    void OnTouchStart();
    void OnTouchChange();
    void OnTouchEnd();
}
