/*
 * Debug helper that cycles through this object's children, giving each one timeSlot seconds and
 * calling Unpop on the previous child and Activate and Pop on the new one whenever the slot
 * changes.
 */
using UnityEngine;

public class DebugTimedChildPopper : MonoBehaviour
{
    public float timeSlot;
    private float time;
    private int previousIndex = -1;

    void Update()
	{
        time += Time.deltaTime;
        int count = transform.childCount;
        // For example, with timeSlot 0.5, time 1.7 and 3 children, floor(3.4) = 3 and 3 % 3 = 0,
        // so the cycle wraps back to the first child.
        int index = PrimitiveExtenstion.floorInt(time / timeSlot) % count;
        if(index != previousIndex)
        {
            // Deactivate the old (in case it was triggered externally)
            if (previousIndex >= 0 && previousIndex < count)
            {
                transform.GetChild(previousIndex).Unpop();
            }
            // Activate the new
            transform.GetChild(index).Activate();
            transform.GetChild(index).Pop();
        }
        previousIndex = index;
	}
}
