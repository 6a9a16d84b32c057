// Stand-in for UniRx.Triggers (reactive extensions for Unity): extension methods that add a trigger component.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        // Fires once per frame from the object's Update; completes when the object is destroyed.
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return GetOrAdd<ObservableUpdateTrigger>(component).update;
        }

        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
        {
            return GetOrAdd<ObservablePointerDownTrigger>(component).pointerDown;
        }

        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component)
        {
            return GetOrAdd<ObservablePointerUpTrigger>(component).pointerUp;
        }

        private static T GetOrAdd<T>(Component component) where T : Component
        {
            T trigger = component.GetComponent<T>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<T>();
            }
            return trigger;
        }
    }
}
