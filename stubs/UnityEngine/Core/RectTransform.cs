// Stand-in for the Unity engine (UnityEngine.CoreModule): RectTransform (anchors, pivot, sizeDelta, anchoredPosition, rect).
using System;

namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition = Vector2.zero;
        /// <summary>A prefab file may set it (as the engine serializes it), e.g. a scroller's visible size.</summary>
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        internal void CopyRect(RectTransform src)
        {
            m_AnchorMin = src.m_AnchorMin;
            m_AnchorMax = src.m_AnchorMax;
            m_AnchoredPosition = src.m_AnchoredPosition;
            m_SizeDelta = src.m_SizeDelta;
            m_Pivot = src.m_Pivot;
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; Sync(); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; Sync(); } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; Sync(); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; Sync(); } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; Sync(); } }
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, localPosition.z); }
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y);
                SetLocalPositionRaw(new Vector3(localPosition.x, localPosition.y, value.z));
                Sync();
            }
        }
        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
                Sync();
            }
        }
        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
                Sync();
            }
        }

        /// <summary>The rect in the object's own space, its pivot at the origin.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 Size()
        {
            Rect p = ParentRect();
            return Vector2.Scale(p.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
        }

        Rect ParentRect()
        {
            if (m_Parent is RectTransform prt) return prt.rect;
            if (m_AnchorMin == m_AnchorMax) return new Rect(0f, 0f, 0f, 0f);
            return new Rect(0f, 0f, Screen.width, Screen.height);
        }

        Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            Vector2 a = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return p.min + Vector2.Scale(p.size, a);
        }

        /// <summary>Puts the local position where the anchors, pivot and anchored position say, and so for the children.</summary>
        void Sync()
        {
            Vector2 r = AnchorReference() + m_AnchoredPosition;
            SetLocalPositionRaw(new Vector3(r.x, r.y, m_LocalPosition.z));
            foreach (Transform c in m_Children)
            {
                if (c is RectTransform crt) crt.Sync();
            }
        }

        internal override void OnLocalChanged()
        {
            base.OnLocalChanged();
            m_AnchoredPosition = (Vector2)m_LocalPosition - AnchorReference();
            foreach (Transform c in m_Children)
            {
                if (c is RectTransform crt) crt.Sync();
            }
        }

        internal override void OnParentChanged() => Sync();

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.y, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            Matrix4x4 m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint(fourCornersArray[i]);
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchorValue = end ? 1f : 0f;
            Vector2 a = m_AnchorMin; a[axis] = anchorValue; m_AnchorMin = a;
            a = m_AnchorMax; a[axis] = anchorValue; m_AnchorMax = a;
            Vector2 sd = m_SizeDelta; sd[axis] = size; m_SizeDelta = sd;
            Vector2 ap = m_AnchoredPosition;
            ap[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            m_AnchoredPosition = ap;
            Sync();
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ParentRect().size[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
            Sync();
        }

        public void ForceUpdateRectTransforms() => Sync();
    }
}
