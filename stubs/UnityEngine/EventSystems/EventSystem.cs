// Stand-in for the Unity engine's event system (UnityEngine.EventSystems), written for this project: selection is kept; pointer raycasts find nothing.
using System.Collections.Generic;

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

        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();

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
        public GameObject gameObject { get; }
    }
}
