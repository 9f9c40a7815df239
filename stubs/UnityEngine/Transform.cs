// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine), written for this project: hierarchy, siblings and a real translate-rotate-scale calculation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.ToEuler(); set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentTr == null ? lp : parentTr.TransformPoint(lp);
            set => lp = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTr == null ? lr : parentTr.rotation * lr;
            set => lr = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.ToEuler(); set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Multiplies scales axis by axis and ignores rotation: under a parent scaled (2,1,1), a
        /// child turned 90° about z gets (2,1,1) here, unlike Unity, which reads the world matrix
        /// and gives about (1,2,1).
        /// </summary>
        public Vector3 lossyScale => parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = lp + Quaternion.Rotate(lr, Vector3.Scale(ls, p));
            return parentTr == null ? q : parentTr.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTr != null) p = parentTr.InverseTransformPoint(p);
            return Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(lr), p - lp), ls);
        }

        public Vector3 TransformVector(Vector3 v)
        {
            var q = Quaternion.Rotate(lr, Vector3.Scale(ls, v));
            return parentTr == null ? q : parentTr.TransformVector(q);
        }

        // Hierarchy
        public Transform parent { get => parentTr; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Walks a copy of the child list taken at the start, so reparenting children inside a
        /// foreach skips none, unlike Unity, whose enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal List<Transform> Siblings() => parentTr != null ? parentTr.children : Host.roots;
        public int GetSiblingIndex() => Siblings().IndexOf(this);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(Siblings().Count - 1);

        public void SetSiblingIndex(int index)
        {
            var sib = Siblings();
            sib.Remove(this);
            sib.Insert(index < 0 ? 0 : index > sib.Count ? sib.Count : index, this);
        }

        // Keeps the world position, rotation and scale, as Unity does by default.
        public void SetParent(Transform newParent)
        {
            if (newParent == null) newParent = null; // a destroyed parent counts as none
            if (newParent == parentTr || go == null) return;
            for (var t = newParent; t != null; t = t.parentTr)
                if (t == this) { Debug.LogError("Cannot make a transform a child of itself or its children."); return; }
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Siblings().Remove(this);
            parentTr = newParent;
            Siblings().Add(this);
            rotation = wr;
            position = wp;
            ls = newParent == null ? ws : Vector3.Divide(ws, newParent.lossyScale);
            if (wasActive != go.activeInHierarchy) Host.RefreshTree(go);
        }

        internal virtual void CopyLocalFrom(Transform src) { lp = src.lp; lr = src.lr; ls = src.ls; }
    }

    // A UI transform. Anchors are taken as coinciding with a centred pivot, so anchoredPosition is
    // the local x/y and the offsets follow from it and sizeDelta.
    public class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => size; set => size = value; }

        public Vector2 offsetMin
        {
            get => anchoredPosition - size * 0.5f;
            set { var max = offsetMax; size = max - value; anchoredPosition = (value + max) * 0.5f; }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + size * 0.5f;
            set { var min = offsetMin; size = value - min; anchoredPosition = (min + value) * 0.5f; }
        }

        internal override void CopyLocalFrom(Transform src)
        {
            base.CopyLocalFrom(src);
            if (src is RectTransform r) size = r.size;
        }
    }
}
