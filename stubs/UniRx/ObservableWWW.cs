// Stand-in for UniRx (reactive extensions for Unity): ObservableWWW, real HTTP through UnityEngine.WWW, results on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        public static IObservable<string> Get(string url)
        {
            return new WWWObservable<string>(url, null, null, www => www.text);
        }

        public static IObservable<WWW> GetWWW(string url)
        {
            return new WWWObservable<WWW>(url, null, null, www => www);
        }

        public static IObservable<string> Post(string url, WWWForm content)
        {
            return new WWWObservable<string>(url, content.data, content.headers, www => www.text);
        }

        // The extra headers go over the form's own; null adds none.
        public static IObservable<string> Post(string url, WWWForm content, Dictionary<string, string> headers)
        {
            Dictionary<string, string> merged = new Dictionary<string, string>(content.headers);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    merged[header.Key] = header.Value;
                }
            }
            return new WWWObservable<string>(url, content.data, merged, www => www.text);
        }
    }

    // The error a request ends with: its Message is WWW.error ("404 Not Found", or why no answer came).
    public class WWWErrorException : Exception
    {
        public WWWErrorException(string error) : base(error)
        {
        }
    }

    // Cold, as in UniRx: each Subscribe sends the request at once; OnNext then OnCompleted, or OnError,
    // arrive on the main thread in the next frame. An exception thrown by the observer is logged, as
    // Unity logs an exception escaping a coroutine.
    internal sealed class WWWObservable<T> : IObservable<T>
    {
        private readonly string url;
        private readonly byte[] postData;
        private readonly Dictionary<string, string> headers;
        private readonly Func<WWW, T> select;

        public WWWObservable(string url, byte[] postData, Dictionary<string, string> headers, Func<WWW, T> select)
        {
            this.url = url;
            this.postData = postData;
            this.headers = headers;
            this.select = select;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            Subscription subscription = new Subscription();
            new WWW(url, postData, headers, www =>
            {
                if (subscription.Disposed)
                {
                    return;
                }
                try
                {
                    if (www.error != null)
                    {
                        observer.OnError(new WWWErrorException(www.error));
                    }
                    else
                    {
                        observer.OnNext(select(www));
                        observer.OnCompleted();
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            });
            return subscription;
        }

        private sealed class Subscription : IDisposable
        {
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }
    }
}
