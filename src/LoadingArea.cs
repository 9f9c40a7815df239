/*
 * Empty marker component: CursorManager shows the loading cursor over this object or its
 * descendants.
 */
using UnityEngine;

public class LoadingArea : MonoBehaviour
{
}
