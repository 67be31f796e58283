// Stand-in for UnityEngine.Transform and RectTransform: a parent/child tree with real TRS maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTr;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        [NonSerialized] Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTr == null ? localPos : parentTr.TransformPoint(localPos);
            set => localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTr == null ? localRot : parentTr.rotation * localRot;
            set => localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTr == null ? v : parentTr.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRot) * ((parentTr == null ? p : parentTr.InverseTransformPoint(p)) - localPos);
            return DivScale(v, localScl);
        }

        static Vector3 DivScale(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Rotate(Quaternion.Euler(eulers), relativeTo);

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(Quaternion.Euler(x, y, z), relativeTo);

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Rotate(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }

        // ---- hierarchy

        public Transform parent
        {
            get => parentTr;
            set => SetParent(value, true);
        }

        public Transform root => parentTr == null ? this : parentTr.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr || (p != null && p.IsUnder(this)))
            {
                return; // no change, or it would make a cycle
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = parentTr == null ? scale : DivScale(scale, parentTr.lossyScale);
            }
            if (!go.isAsset && !go.destroyed && wasActive != go.activeInHierarchy)
            {
                EngineHost.Propagate(go, !wasActive);
            }
        }

        bool IsUnder(Transform t) => this == t || (parentTr != null && parentTr.IsUnder(t));

        // Links under p (or to the root), keeping the local values.
        internal void Attach(Transform p)
        {
            parentTr?.children.Remove(this);
            parentTr = p == null || p.destroyed ? null : p;
            parentTr?.children.Add(this);
        }

        // Finds a child by name, or by a path of names ("a/b"), inactive ones too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        // Copies the local pose (and the rect of a RectTransform) from another transform.
        internal virtual void CopyFrom(Transform src)
        {
            localPos = src.localPos;
            localRot = src.localRot;
            localScl = src.localScl;
        }

        // Puts another Transform object in this one's place (AddComponent<RectTransform>).
        internal void ReplaceWith(Transform other)
        {
            other.go = go;
            other.CopyFrom(this);
            other.parentTr = parentTr;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = other;
            other.children = children;
            children.ForEach(c => c.parentTr = other);
            children = new List<Transform>();
            go.components[0] = go.tr = other;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100f, 100f);

        // The anchored position is the local position (the anchors meet at the parent's pivot here).
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size here is sizeDelta alone, which matches Unity only when the anchors coincide;
        /// Unity adds the span between anchorMin and anchorMax, scaled by the parent's rect.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r)
            {
                (pivot, sizeDelta) = (r.pivot, r.sizeDelta);
            }
        }
    }
}
