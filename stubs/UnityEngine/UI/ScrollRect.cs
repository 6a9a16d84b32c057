// Stand-in for UnityEngine.UI (Unity UI): ScrollRect, which holds its content; dragging is delivered by the host.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        // No inertia or elastic movement is simulated, so ending a drag changes nothing here.
        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
