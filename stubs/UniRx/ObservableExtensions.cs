// Stand-in for UniRx (reactive extensions for Unity): Subscribe overloads taking delegates.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    /// <summary>
    /// Turns delegates into observers, disposables and observables; the Subscribe overloads here
    /// and the Observable operators are built from these three classes, and a null onCompleted
    /// handler is skipped.
    /// </summary>
    public static class ObservableExtensions
    {
        // As in UniRx, a stream error with no error handler is thrown again.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, ex => ExceptionDispatchInfo.Capture(ex).Throw(), null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, null));
        }
    }

    // Forwards to delegates; after an error or completion nothing more is delivered.
    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;
        private bool stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (!stopped)
            {
                onNext(value);
            }
        }

        public void OnError(Exception error)
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            if (onError != null)
            {
                onError(error);
            }
        }

        public void OnCompleted()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            if (onCompleted != null)
            {
                onCompleted();
            }
        }
    }

    // Runs an action once when disposed.
    internal sealed class ActionDisposable : IDisposable
    {
        private Action action;

        public ActionDisposable(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            Action run = action;
            action = null;
            if (run != null)
            {
                run();
            }
        }
    }

    // An observable whose subscription is a delegate.
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return subscribe(observer);
        }
    }
}
