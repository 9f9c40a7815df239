/*
 * Finds MonoBehaviours of a requested type under a point, either through the EventSystem's UI
 * raycasters or through 2D colliders overlapping a world point. Every path filters hits by a layer
 * bit mask and keeps only hits whose own GameObject carries a T. The screen-position 2D variants
 * convert through Camera.main and pass the result to the world-point methods. Condition chooses
 * which hit wins, or how the list is ordered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class oPhysics
{
    /// <summary>
    /// Ranks 2D hits by z ascending or descending, by planar distance to the query point, or leaves
    /// them in the order the physics query returned.
    /// </summary>
    public enum Condition
    {
        LOWEST_Z,
        HIGHEST_Z,
        CLOSEST_XY,
        FIRST
    }

    public static T GraphicsRaycast<T>(Vector2 screenPosition, int layerMask = ~0) where T : MonoBehaviour
    {
        // Get mouse position on screen
        var pointerData = new PointerEventData(EventSystem.current) { position = screenPosition };

        // Raycast using the Graphics Raycast and mouse click position.
        var results = new List<RaycastResult>();
        // RaycastAll fills results from every active raycaster; the first accepted entry in that
        // list is returned.
        EventSystem.current.RaycastAll(pointerData, results);

        // evaluate hits
        foreach (var result in results)
        {
            // A hit passes when its layer's bit is set in the mask, e.g. layer 5 needs bit value
            // 32; the default ~0 sets all bits.
            if ((layerMask & (1 << result.gameObject.layer)) != 0)
            {
                var element = result.gameObject.GetComponent<T>();

                if (element != null)
                {
                    return element;
                }
            }
        }

        // Returns null when nothing under the point carries a T on an accepted layer.
        return null;
    }

    public static List<T> GraphicsRaycastAll<T>(Vector2 screenPosition, int layerMask = ~0) where T : MonoBehaviour
    {
        // Get mouse position on screen
        var pointerData = new PointerEventData(EventSystem.current) { position = screenPosition };

        // Raycast using the Graphics Raycast and mouse click position.
        var results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        var result = new List<T>();
        // evaluate hits
        foreach (var raycastResult in results)
        {
            if ((layerMask & (1 << raycastResult.gameObject.layer)) != 0)
            {
                T element = raycastResult.gameObject.GetComponent<T>();
                if (element != null)
                {
                    // Adds at most one entry per GameObject, in raycast order.
                    result.Add(element);
                }
            }
        }
        return result;
    }

    public static List<T> Raycast2DAll<T>(Vector3 worldPosition, Condition condition = Condition.FIRST, int layerMask = ~0) where T : MonoBehaviour
    {
        // The Vector3 converts to a Vector2, so z plays no part in the collider test and is used
        // only for sorting.
        Collider2D[] hits = Physics2D.OverlapPointAll(worldPosition);
        List<T> hitResult = new List<T>();
        if (hits.Length != 0)
        {
            // evaluate hits
            foreach (var hit in hits)
            {
                if ((layerMask & (1 << hit.gameObject.layer)) != 0)
                {
                    T element = hit.gameObject.GetComponent<T>();
                    if (element != null)
                    {
                        hitResult.Add(element);
                    }
                }
            }
        }
        // Orders the list by the condition without filtering it; OrderBy is stable, so ties keep
        // their overlap order.
        switch (condition)
        {
            case Condition.FIRST:
                return hitResult;

            case Condition.CLOSEST_XY:
                return hitResult.OrderBy(a => a.transform.position.castxy().distance(worldPosition.castxy())).ToList();

            case Condition.HIGHEST_Z:
                // Negating z sorts in descending order, e.g. z 3 and 1 become -3 and -1, so the
                // object at z 3 comes first.
                return hitResult.OrderBy(a => -a.transform.position.z).ToList();

            case Condition.LOWEST_Z:
                return hitResult.OrderBy(a => a.transform.position.z).ToList();
        }

        return hitResult;
    }

    public static List<T> ScreenRaycast2DAll<T>(Vector2 screenPosition, Condition condition, int layerMask = ~0) where T : MonoBehaviour
    {
        // The Vector2 becomes a Vector3 with z 0 before conversion; the 2D overlap uses the x and
        // y of the result.
        return Raycast2DAll<T>(Camera.main.ScreenToWorldPoint(screenPosition), condition, layerMask);
    }

    public static T ScreenRaycast2D<T>(Vector2 screenPosition, Condition condition, int layerMask = ~0) where T : MonoBehaviour
    {
        return Raycast2D<T>(Camera.main.ScreenToWorldPoint(screenPosition), condition, layerMask);
    }

    public static T Raycast2D<T>(Vector3 worldPosition, Condition condition, int layerMask = ~0) where T : MonoBehaviour
    {
        Collider2D[] hits = Physics2D.OverlapPointAll(worldPosition);
        if (hits.Length != 0)
        {
            T hitResult = null;
            float bestVal = float.MaxValue;
            // evaluate hits
            foreach (var hit in hits)
            {
                if ((layerMask & (1 << hit.gameObject.layer)) != 0)
                {
                    T element = hit.gameObject.GetComponent<T>();
                    if (element != null)
                    {
                        float val = 0f;

                        // FIRST returns the first accepted hit at once; every other condition
                        // turns the hit into a score where lower wins.
                        switch (condition)
                        {
                            case Condition.FIRST:
                                return element;

                            case Condition.CLOSEST_XY:
                                val = element.transform.position.castxy().distance(worldPosition.castxy());
                                break;

                            case Condition.HIGHEST_Z:
                                val = -element.transform.position.z;
                                break;

                            case Condition.LOWEST_Z:
                                val = element.transform.position.z;
                                break;
                        }
                        // Strict less-than keeps the earlier hit when scores tie.
                        if (val < bestVal)
                        {
                            hitResult = element;
                            bestVal = val;
                        }
                    }
                }
            }
            if (hitResult != null)
                return hitResult;
        }
        // Null when no collider overlaps the point or none passes the layer and component checks.
        return null;
    }
}
