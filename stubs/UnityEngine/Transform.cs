// Stand-in for UnityEngine.Transform and RectTransform (Unity engine). Positions add up along
// the parents; rotation and scale do not change positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return parentField == null ? m_LocalPosition : parentField.position + m_LocalPosition; }
            set { m_LocalPosition = parentField == null ? value : value - parentField.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        /// <summary>
        /// Returns the local rotation, where Unity combines it with every parent's rotation.
        /// </summary>
        public Quaternion rotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
            if (wasActive != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject, !wasActive);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        private Rect ParentRect
        {
            get { return parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); }
        }

        public Rect rect
        {
            get
            {
                var p = ParentRect;
                float w = p.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = p.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                // Centered on the transform as if the pivot were always (0.5, 0.5); Unity offsets
                // x and y by the actual pivot.
                return new Rect(-w / 2, -h / 2, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var p = ParentRect;
            if (axis == Axis.Horizontal)
                m_SizeDelta.x = size - p.width * (m_AnchorMax.x - m_AnchorMin.x);
            else
                m_SizeDelta.y = size - p.height * (m_AnchorMax.y - m_AnchorMin.y);
        }
    }
}
