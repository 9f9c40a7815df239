using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Easily serializable bool UnityEvent.
/// </summary>
[System.Serializable]
public class UnityEventBool : UnityEvent<bool> { }
/// <summary>
/// Easily serializable float UnityEvent.
/// </summary>
[System.Serializable]
public class UnityEventFloat : UnityEvent<float> { }
/// <summary>
/// Easily serializable int UnityEvent.
/// </summary>
[System.Serializable]
public class UnityEventInteger : UnityEvent<int> { }
/// <summary>
/// Easily serializable UnityEvent.
/// </summary>
[System.Serializable]
public class UnityEventSimple : UnityEvent { }
/// <summary>
/// Easily serializable string UnityEvent.
/// </summary>
[System.Serializable]
public class UnityEventString : UnityEvent<string> { }
