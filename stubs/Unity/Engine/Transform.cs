// Stand-in for Unity's UnityEngine.Transform, RectTransform and RectTransformUtility (real parent-chain geometry, headless).
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Transform and RectTransform compute world position, rotation and scale by walking the parent
    /// chain, and a RectTransform's rect and anchored position from its parent's size, all headless
    /// with code-built hierarchies.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public int childCount { get { return m_children.Count; } }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.m_parent) if (t == this) return;
            Vector3 t_pos = position, t_scale = lossyScale;
            Quaternion t_rot = rotation;
            bool t_wasActive = gameObject.activeInHierarchy;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                Vector3 t_ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(t_scale.x, t_ps.x), Div(t_scale.y, t_ps.y), Div(t_scale.z, t_ps.z));
                rotation = t_rot;
                position = t_pos;
            }
            if (t_wasActive != gameObject.activeInHierarchy) Engine.PropagateActive(gameObject, !t_wasActive);
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        /// <summary>A direct child by name; a placeholder object creates it when missing.</summary>
        public Transform Find(string n)
        {
            // Unlike Unity, whose Find also follows '/'-separated paths, this stub matches only a
            // direct child's exact name, and a lenient object creates a missing child instead of
            // returning null.
            foreach (Transform t_child in m_children) if (t_child.gameObject.m_name == n) return t_child;
            if (!gameObject.m_lenient) return null;
            GameObject t_go = new GameObject(n, gameObject.m_asset) { m_lenient = true };
            t_go.m_transform.SetParent(this, false);
            return t_go.m_transform;
        }

        public void SetAsLastSibling()
        {
            if (m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Add(this);
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        internal Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 t_inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? t_inParent : m_parent.TransformPoint(t_inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 t_inParent = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 t_v = Quaternion.Inverse(m_localRotation) * (t_inParent - m_localPosition);
            return new Vector3(Div(t_v.x, m_localScale.x), Div(t_v.y, m_localScale.y), Div(t_v.z, m_localScale.z));
        }
    }

    /// <summary>
    /// Every GameObject's transform is one. localPosition is the stored truth; anchoredPosition is
    /// the pivot's offset from the anchor reference point in the parent's rect.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 anchorMin { get { return m_anchorMin; } set { Vector2 t_ap = anchoredPosition; m_anchorMin = value; anchoredPosition = t_ap; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { Vector2 t_ap = anchoredPosition; m_anchorMax = value; anchoredPosition = t_ap; } }
        public Vector2 pivot { get { return m_pivot; } set { Vector2 t_ap = anchoredPosition; m_pivot = value; anchoredPosition = t_ap; } }

        Vector2 size
        {
            get
            {
                if (!(m_parent is RectTransform t_p)) return m_sizeDelta;
                Vector2 t_ps = t_p.size;
                return new Vector2(m_sizeDelta.x + t_ps.x * (m_anchorMax.x - m_anchorMin.x), m_sizeDelta.y + t_ps.y * (m_anchorMax.y - m_anchorMin.y));
            }
        }

        public Rect rect
        {
            get { Vector2 t_s = size; return new Rect(-m_pivot.x * t_s.x, -m_pivot.y * t_s.y, t_s.x, t_s.y); }
        }

        Vector2 AnchorReference()
        {
            if (!(m_parent is RectTransform t_p)) return Vector2.zero;
            Rect t_pr = t_p.rect;
            float t_ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
            float t_ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
            return new Vector2(t_pr.x + t_pr.width * t_ax, t_pr.y + t_pr.height * t_ay);
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 t_ref = AnchorReference(); return new Vector2(m_localPosition.x - t_ref.x, m_localPosition.y - t_ref.y); }
            set { Vector2 t_ref = AnchorReference(); m_localPosition = new Vector3(t_ref.x + value.x, t_ref.y + value.y, m_localPosition.z); }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal void CopyFrom(RectTransform o)
        {
            m_localPosition = o.m_localPosition; m_localRotation = o.m_localRotation; m_localScale = o.m_localScale;
            m_sizeDelta = o.m_sizeDelta; m_anchorMin = o.m_anchorMin; m_anchorMax = o.m_anchorMax; m_pivot = o.m_pivot;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point through the camera (Camera.main when none), in the rect's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // A null camera falls back to Camera.main here, whereas Unity treats null as a Screen
            // Space - Overlay canvas and maps screen pixels directly.
            Camera t_cam = cam != null ? cam : Camera.main;
            Vector3 t_world = t_cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - t_cam.transform.position.z));
            localPoint = rect.InverseTransformPoint(t_world);
            // Unity returns false when the screen ray misses the rect's plane; this stub always
            // returns true.
            return true;
        }
    }
}
