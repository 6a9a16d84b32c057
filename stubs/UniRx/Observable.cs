// Stand-in for UniRx (reactive extensions for Unity): the Observable operators the game uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        // Subscribes to every source when subscribed; once all have completed, sends the last value
        // of each (in source order) and completes. The first error ends the whole.
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            return new AnonymousObservable<T[]>(observer =>
            {
                T[] values = new T[sources.Length];
                int completed = 0;
                bool done = false;
                List<IDisposable> subscriptions = new List<IDisposable>();
                if (sources.Length == 0)
                {
                    observer.OnNext(values);
                    observer.OnCompleted();
                }
                for (int i = 0; i < sources.Length; i++)
                {
                    int index = i;
                    subscriptions.Add(sources[i].Subscribe(new AnonymousObserver<T>(
                        value => values[index] = value,
                        error =>
                        {
                            if (!done)
                            {
                                done = true;
                                observer.OnError(error);
                            }
                        },
                        () =>
                        {
                            completed++;
                            if (!done && completed == sources.Length)
                            {
                                done = true;
                                observer.OnNext(values);
                                observer.OnCompleted();
                            }
                        })));
                }
                return new ActionDisposable(() => subscriptions.ForEach(s => s.Dispose()));
            });
        }

        // Every interval of scaled game time (Time.time) since subscribing, sends the latest value
        // that arrived during that interval, if any. The check runs as values arrive, so with an
        // Update stream the value goes out in the first frame at or past each tick.
        public static IObservable<T> Sample<T>(this IObservable<T> source, TimeSpan interval)
        {
            return new AnonymousObservable<T>(observer =>
            {
                float step = (float)interval.TotalSeconds;
                float next = Time.time + step;
                return source.Subscribe(new AnonymousObserver<T>(
                    value =>
                    {
                        if (Time.time >= next)
                        {
                            while (next <= Time.time)
                            {
                                next += step;
                            }
                            observer.OnNext(value);
                        }
                    },
                    observer.OnError,
                    observer.OnCompleted));
            });
        }

        // Subscribes to the source again each time it completes, for as long as the object lives.
        // A pass that sent nothing ends the repeat (so an already finished source cannot loop).
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return new AnonymousObservable<T>(observer =>
            {
                IDisposable current = null;
                bool disposed = false;
                Action run = null;
                run = () =>
                {
                    bool sent = false;
                    current = source.Subscribe(new AnonymousObserver<T>(
                        value =>
                        {
                            sent = true;
                            observer.OnNext(value);
                        },
                        observer.OnError,
                        () =>
                        {
                            if (!disposed && sent && target != null)
                            {
                                run();
                            }
                            else
                            {
                                observer.OnCompleted();
                            }
                        }));
                };
                if (target != null)
                {
                    run();
                }
                else
                {
                    observer.OnCompleted();
                }
                return new ActionDisposable(() =>
                {
                    disposed = true;
                    if (current != null)
                    {
                        current.Dispose();
                    }
                });
            });
        }
    }
}
