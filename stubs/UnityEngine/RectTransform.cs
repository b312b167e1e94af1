// Stand-in for the Unity engine's RectTransform: the Transform of a GUI object, with its anchors,
// pivot and size. The rectangle is computed from them as Unity does for a parent-relative layout.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The pivot's position relative to the anchors' reference point.</summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        private Vector2 ParentSize
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                return parentRect != null ? parentRect.rect.size : new Vector2(Screen.width, Screen.height);
            }
        }

        /// <summary>The rectangle in the object's own space, around its pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentSize;
                Vector2 size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * parentSize.x,
                    sizeDelta.y + (anchorMax.y - anchorMin.y) * parentSize.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentSize;
            Vector2 delta = sizeDelta;
            if (axis == Axis.Horizontal)
                delta.x = size - (anchorMax.x - anchorMin.x) * parentSize.x;
            else
                delta.y = size - (anchorMax.y - anchorMin.y) * parentSize.y;
            sizeDelta = delta;
        }
    }
}
