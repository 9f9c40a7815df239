// Stand-in for the Unity engine's UI components (UnityEngine.UI), written for this project: components
// that keep what is set and draw nothing; navigation answers its explicit targets; a raycast hits the
// Graphics whose rectangle holds the point, the one drawn last first.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        internal Graphic() { }
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        internal Image() { }
        public Sprite sprite { get; set; }
        public Material material { get; set; }
    }

    public class Text : Graphic
    {
        internal Text() { }
        public string text { get; set; } = "";
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public struct Navigation
    {
        public enum Mode { Automatic = 3, Explicit = 4 }

        public Mode mode { get; internal set; }
        public Selectable selectOnUp { get; }
        public Selectable selectOnDown { get; }
        public Selectable selectOnLeft { get; }
        public Selectable selectOnRight { get; }
    }

    public class Selectable : MonoBehaviour
    {
        internal Selectable() { }
        public bool interactable { get; set; } = true;
        public Navigation navigation { get; } = new Navigation { mode = Navigation.Mode.Automatic };

        // Interactable unless it, or a CanvasGroup on it or above it, says otherwise.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            foreach (var g in GetComponentsInParent<CanvasGroup>()) if (!g.interactable) return false;
            return true;
        }

        // Explicit navigation answers its set targets; automatic (layout-based) navigation has no layout here.
        public Selectable FindSelectableOnUp() => Explicit ? navigation.selectOnUp : null;
        public Selectable FindSelectableOnDown() => Explicit ? navigation.selectOnDown : null;
        public Selectable FindSelectableOnLeft() => Explicit ? navigation.selectOnLeft : null;
        public Selectable FindSelectableOnRight() => Explicit ? navigation.selectOnRight : null;
        bool Explicit => navigation.mode == Navigation.Mode.Explicit;
    }

    public class Button : Selectable
    {
        internal Button() { }
        // Presses the button; its click listeners are wired in the editor, which doesn't exist here.
        public void OnSubmit(BaseEventData eventData) { }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { internal OnChangeEvent() { } }

        string value = "";
        internal InputField() { }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        // Setting a different text tells onValueChanged, as typing does.
        public string text
        {
            get => value;
            set
            {
                var v = value ?? "";
                if (v == this.value) return;
                this.value = v;
                onValueChanged?.Invoke(v);
            }
        }

        // Selects the field for typing.
        public void OnPointerClick(PointerEventData eventData) => EventSystem.current?.SetSelectedGameObject(gameObject, eventData);
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        internal AspectRatioFitter() { }
        public float aspectRatio { get; set; } = 1;
    }

    public class RectOffset
    {
        internal RectOffset() { }
        public int right { get; set; }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        internal LayoutGroup() { }
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        internal HorizontalOrVerticalLayoutGroup() { }
        public float spacing { get; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal HorizontalLayoutGroup() { } }

    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        internal GraphicRaycaster() { }

        // The active Graphics below this object that hold the point. A canvas draws in hierarchy
        // order, so the later one there is drawn over the earlier and comes first.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) =>
            resultAppendList.AddRange(GetComponentsInChildren<Graphic>().Where(g => g.enabled && Holds(g.rectTransform, eventData.position))
                .Reverse().Select(g => new RaycastResult { gameObject = g.gameObject }));

        // The rectangle is sizeDelta around the pivot (centred here), moved, turned and scaled with the transform.
        static bool Holds(RectTransform rect, Vector2 point)
        {
            var local = rect.InverseTransformPoint(point);
            return Mathf.Abs(local.x) <= rect.sizeDelta.x * 0.5f && Mathf.Abs(local.y) <= rect.sizeDelta.y * 0.5f;
        }
    }
}
