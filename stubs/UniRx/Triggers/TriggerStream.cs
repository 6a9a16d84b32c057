// Stand-in for UniRx (reactive extensions for Unity): the hot stream a trigger component raises.
using System;
using System.Collections.Generic;

namespace UniRx.Triggers
{
    // Sends each raised value to the observers subscribed at that moment. Once completed, it
    // completes every later subscriber at once.
    internal sealed class TriggerStream<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private bool completed;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (completed)
            {
                observer.OnCompleted();
                return new ActionDisposable(null);
            }
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }

        public void OnNext(T value)
        {
            foreach (IObserver<T> observer in observers.ToArray())
            {
                observer.OnNext(value);
            }
        }

        public void OnCompleted()
        {
            if (completed)
            {
                return;
            }
            completed = true;
            IObserver<T>[] current = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> observer in current)
            {
                observer.OnCompleted();
            }
        }
    }
}
