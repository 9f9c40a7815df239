/*
 * Shifts the container's offsets by V2.up and V2.down on Start, then restores the stored values
 * 0.02 seconds later.
 */
using UnityEngine;

public class ScrollHack : MonoBehaviour
{
    public RectTransform container;

    Vector2 offsetMax;
    Vector2 offsetMin;

    void Start()
    {
        this.offsetMax = container.offsetMax;
        this.offsetMin = container.offsetMin;

        container.offsetMax = offsetMax + V2.up;
        container.offsetMin = offsetMin + V2.down;

        // Invoke finds Undo by name, so renaming it stops the restore.
        Invoke("Undo", 0.02f);
    }

    void Undo()
    {
        container.offsetMax = offsetMax;
        container.offsetMin = offsetMin;
    }

}
