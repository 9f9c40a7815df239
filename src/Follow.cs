using UnityEngine;

/// <summary>
/// Keeps this object on the position of another transform, such as a window over a banner.
/// </summary>
public class Follow : MonoBehaviour
{
	public Transform toFollow;

	// Late, so the followed transform has already moved this frame.
	void LateUpdate()
	{
		transform.position = toFollow.position;
	}
}
