// Stand-in for UniRx.Triggers (reactive extensions for Unity): the component behind OnPointerUpAsObservable.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public class ObservablePointerUpTrigger : MonoBehaviour, IPointerUpHandler
    {
        internal readonly TriggerStream<PointerEventData> pointerUp = new TriggerStream<PointerEventData>();

        public void OnPointerUp(PointerEventData eventData)
        {
            pointerUp.OnNext(eventData);
        }

        private void OnDestroy()
        {
            pointerUp.OnCompleted();
        }
    }
}
