// Stand-in for UnityEngine.UI.ScrollRect (Unity engine, not available here): a drag moves content by the pointer's movement along the allowed axes (screen units taken as canvas units; no inertia); with movementType Clamped the content's edges stay outside the view (its own rect).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Clamped,
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Unrestricted;

        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null)
                return;
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || m_Content == null)
                return;
            Vector2 pos = m_ContentStart + (eventData.position - m_PointerStart);
            Vector2 now = m_Content.anchoredPosition;
            Rect view = ((RectTransform)transform).rect;
            Rect rect = m_Content.rect;
            if (!m_Horizontal)
                pos.x = now.x;
            else if (m_MovementType == MovementType.Clamped)
                pos.x = Clamp(pos.x, view.x, view.width, rect.x, rect.width);
            if (!m_Vertical)
                pos.y = now.y;
            else if (m_MovementType == MovementType.Clamped)
                pos.y = Clamp(pos.y, view.y, view.height, rect.y, rect.height);
            m_Content.anchoredPosition = pos;
        }

        // The content's position along one axis such that its edges stay outside the view's edges (content and view
        // given by their lower edge and size; a content shorter than the view keeps its lower edge on the view's).
        private static float Clamp(float pos, float viewMin, float viewSize, float min, float size)
        {
            return Mathf.Min(Mathf.Max(pos, viewMin + viewSize - min - size), viewMin - min);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
