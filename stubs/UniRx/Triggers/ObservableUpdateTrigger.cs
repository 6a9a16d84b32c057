// Stand-in for UniRx.Triggers (reactive extensions for Unity): the component behind UpdateAsObservable.
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        internal readonly TriggerStream<Unit> update = new TriggerStream<Unit>();

        private void Update()
        {
            update.OnNext(Unit.Default);
        }

        private void OnDestroy()
        {
            update.OnCompleted();
        }
    }
}
