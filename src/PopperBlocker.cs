using UnityEngine;

/// <summary>
/// Poppers below a blocker answer only transitions started on the blocker or inside it.
/// </summary>
public class PopperBlocker : MonoBehaviour
{
	/// <summary>
	/// The number of parents above this object; the root has depth 0.
	/// </summary>
	public int GetHierarchyDepth()
	{
		int depth = 0;
		for (Transform t = transform.parent; t != null; t = t.parent)
			depth++;
		return depth;
	}
}
