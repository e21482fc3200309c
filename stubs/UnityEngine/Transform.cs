// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent hierarchy, local/world position,
// rotation, scale, sibling order; RectTransform keeps anchoredPosition (its local x, y) and the offsets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        internal void TakeOver(Transform old) {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            m_Parent = old.m_Parent;
            if (m_Parent != null) {
                m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            }
            children = old.children;
            foreach (Transform child in children) {
                child.m_Parent = this;
            }
            old.destroyed = true;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 position {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Multiplies the local scales down the chain and ignores rotation, whereas Unity derives
        /// lossyScale from the world matrix, so rotated parents with uneven scale give other
        /// values.
        /// </summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// This is get-only here, so only SetParent moves an object; in Unity parent can also be
        /// set directly.
        /// </summary>
        public Transform parent { get { return m_Parent; } }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays) {
            Vector3 worldPosition = position, scale = lossyScale;
            Quaternion worldRotation = rotation;
            if (m_Parent != null) {
                m_Parent.children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null) {
                parent.children.Add(this);
            }
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            Engine.RefreshTree(gameObject);
        }

        /// <summary>
        /// With no parent this does nothing, unlike Unity, which reorders root objects in the
        /// scene.
        /// </summary>
        public void SetSiblingIndex(int index) {
            if (m_Parent != null) {
                m_Parent.children.Remove(this);
                m_Parent.children.Insert(Math.Max(0, Math.Min(index, m_Parent.children.Count)), this);
            }
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string n) {
            Transform current = this;
            foreach (string part in n.Split('/')) {
                current = current?.children.Find(c => c.name == part);
            }
            return current;
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) {
                m_LocalRotation = m_LocalRotation * q;
            } else {
                rotation = q * rotation;
            }
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public Vector3 TransformPoint(Vector3 point) {
            Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, point) + m_LocalPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 point) {
            if (m_Parent != null) {
                point = m_Parent.InverseTransformPoint(point);
            }
            return Divide(Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition), m_LocalScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    public class RectTransform : Transform {
        Vector2 m_SizeDelta = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Read straight from the local x and y, with no anchors or parent rect, unlike Unity,
        /// where it is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector2 offsetMin {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, pivot); }
            set {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - pivot); }
            set {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }
    }
}
