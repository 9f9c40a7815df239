/*
 * Detector fed lists of touch positions: a start that returns a gesture result, then change and
 * end.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IMultiTouchDetector
{
    GestureResult OnTouchStart(List<Vector2> position);
    void OnTouchChange(List<Vector2> position);
    void OnTouchEnd();
}
