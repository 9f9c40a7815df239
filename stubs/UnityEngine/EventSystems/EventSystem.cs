// Stand-in for the Unity engine's event system (UnityEngine.EventSystems), written for this project: selection is kept; pointer raycasts ask every graphic raycaster.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        internal EventSystem() { }

        /// <summary>The first enabled event system, or null.</summary>
        public static EventSystem current => enabledSystems.Count > 0 ? enabledSystems[0] : null;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;

        // Whether a raycast hits anything at the mouse, or at the touch with that fingerId (-1, Unity's
        // id of the left mouse button, is the mouse).
        public bool IsPointerOverGameObject() => IsOver(Input.mousePosition);
        public bool IsPointerOverGameObject(int pointerId) =>
            pointerId == -1 ? IsPointerOverGameObject() : Input.touches.Any(t => t.fingerId == pointerId && IsOver(t.position));

        // The hits of every active raycaster; one later in hierarchy order draws later, so its hits come first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var raycasters = Host.roots.SelectMany(root => root.GetComponentsInChildren<GraphicRaycaster>()).Where(r => r.enabled);
            foreach (var raycaster in raycasters.Reverse()) raycaster.Raycast(eventData, raycastResults);
        }

        bool IsOver(Vector2 point)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = point }, hits);
            return hits.Count > 0;
        }

        void OnEnable() => enabledSystems.Add(this);
        void OnDisable() => enabledSystems.Remove(this);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; internal set; }
    }
}
