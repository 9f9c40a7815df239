/*
 * Places, rotates and stretches this object every frame, in edit mode too, so that it spans a line
 * between two points. Each point comes from its Transform when one is assigned, and otherwise from
 * the matching fixed vector.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class GO2GO_Line : MonoBehaviour {

	public Transform from;
	public Vector3 fromVector;
	public Transform to;
	public Vector3 toVector;
	public float thickness;
	public bool ignoreZ;
 
	public void Update () {
		var pointA = (from == null ? fromVector : from.position);
		var pointB = (to == null ? toVector : to.position);

		// With ignoreZ set, both ends are flattened to z = 0 before subtracting, so the length
		// counts only x and y.
		var difference = (ignoreZ ? pointB.setz(0) - pointA.setz(0) : pointB - pointA);
		var sizeInTheForwardDirection = difference.magnitude;
		float thick = thickness;
		float shrinkStart = 0;
		float shrinkEnd = 0;
 
		transform.position = pointA + difference * 0.5f;
		// Keeps forward on world z and turns the local up axis along the line, which is why the
		// length goes into the y scale.
		transform.rotation = Quaternion.LookRotation(Vector3.forward, difference);
		// Divides by the parent's lossy scale to undo the parent's scaling of thickness and
		// length. The object must have a parent, since its lossyScale is read here.
		transform.localScale = new Vector3(thick, sizeInTheForwardDirection - shrinkStart - shrinkEnd, 1).divide(transform.parent.lossyScale);
	}
}
