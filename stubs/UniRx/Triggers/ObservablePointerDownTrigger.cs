// Stand-in for UniRx.Triggers (reactive extensions for Unity): the component behind OnPointerDownAsObservable.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Sends pointer-down events to current subscribers and completes the stream on destroy.
    /// </summary>
    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        internal readonly TriggerStream<PointerEventData> pointerDown = new TriggerStream<PointerEventData>();

        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDown.OnNext(eventData);
        }

        private void OnDestroy()
        {
            pointerDown.OnCompleted();
        }
    }
}
