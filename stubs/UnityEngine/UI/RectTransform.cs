// Stand-in for UnityEngine.RectTransform (engine, UI layout): a Transform with anchors, pivot and
// size; rect and anchoredPosition are computed for real from the parent's rect. RectTransformUtility
// tests a screen point against that rect.
namespace UnityEngine
{
    /// <summary>A Transform with a rectangle, placed by anchors and pivot inside its parent's rectangle.</summary>
    public class RectTransform : Transform
    {
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        /// <summary>The size minus the part the anchors span of the parent's size.</summary>
        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        /// <summary>The rectangle in local space, the pivot at the origin.</summary>
        public Rect rect
        {
            get
            {
                Rect parentRect = ParentRect();
                float width = parentRect.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x;
                float height = parentRect.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y;
                return new Rect(-m_pivot.x * width, -m_pivot.y * height, width, height);
            }
        }

        /// <summary>The pivot's position from the anchors' reference point (localPosition with no RectTransform parent).</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                Vector3 local = localPosition;
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
            }
        }

        private Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            return new Vector2(pr.x + pr.width * Mathf.Lerp(m_anchorMin.x, m_anchorMax.x, m_pivot.x),
                               pr.y + pr.height * Mathf.Lerp(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
        }
    }

    /// <summary>Screen points tested against a RectTransform's rectangle.</summary>
    public static class RectTransformUtility
    {
        /// <summary>With a camera the point's ray meets the rectangle's plane; without one the screen point is the world point.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.rotation * Vector3.forward;
                float facing = Vector3.Dot(normal, ray.direction);
                if (Mathf.Abs(facing) < 1e-6f)
                {
                    return false;
                }
                world = ray.origin + ray.direction * (Vector3.Dot(rect.position - ray.origin, normal) / facing);
            }
            Vector3 local = rect.InverseTransformPoint(world);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }
}
