/*
 * Callbacks for a finger's press, move and release, each with a position, plus a notice that
 * fingers were updated.
 */
using UnityEngine;

public interface IFingerChangeListener
{
    void OnFingerPressed(FingerMetrics finger, Vector2 position);
    void OnFingerMoved(FingerMetrics finger, Vector2 position);
    void OnFingerReleased(FingerMetrics finger, Vector2 position);
    void OnFingersUpdated();
}
