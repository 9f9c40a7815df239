/*
 * Serializable tuning values handed to each detector through SetSettings in CreateDetector; each
 * field's Unit attribute names its unit in screen percent, degrees, seconds or counts.
 */
using System;
using UnityEngine;

#pragma warning disable 0649
[Serializable]
public class GestureSettings
{
    [Header("Move detection")]
    [Unit("screen %")]
    public float distanceThreshold;

    [Header("Straight movement detection")]
    [Unit("degrees")]
    public float angleChangeMax;

    [Header("Swipe detection")]
    [Unit("seconds")]
    public float maxSwipeDuration;

    [Header("Tap detection")]
    [Unit("seconds")]
    public float maxTapDuration;

    [Header("Direction Flip")]
    [Unit("degrees")]
    public float directionFlipAngleThreshold;
    [Unit("count")]
    public int directionFlipStackSize;

    [Header("Shake")]
    [Unit("count")]
    public int minAngleFlips;
    

}
