// Stand-in for UnityEngine (Unity engine): WWW, a real HTTP request whose result arrives on the main thread in a later frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        // One client for every request (WWW and UniRx's ObservableWWW); it gives up before Engine.Track stops waiting.
        internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        private readonly string url;
        private readonly Action<WWW> done;

        public WWW(string url) : this(url, null, null, null)
        {
        }

        // postData null: GET; otherwise POST of postData (url-encoded form) with the given headers.
        internal WWW(string url, byte[] postData, Dictionary<string, string> headers, Action<WWW> done)
        {
            this.url = url;
            this.done = done;
            Engine.Track(Send(postData, headers));
        }

        public bool isDone { get; private set; }

        // null on success; "404 Not Found" style for an HTTP error; the exception's message when no answer came.
        public string error { get; private set; }

        public byte[] bytes { get; private set; } = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        // A Texture2D the size a PNG header gives; 8x8 (Unity's "no image" size) for anything else.
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                {
                    return new Texture2D(BigEndian(b, 16), BigEndian(b, 20));
                }
                return new Texture2D(8, 8);
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        private static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        private async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            string resultError = null;
            byte[] resultBytes = new byte[0];
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    resultBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        resultError = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception ex)
            {
                resultError = ex.Message;
            }
            Engine.Post(() => Finish(resultBytes, resultError));
        }

        private void Finish(byte[] resultBytes, string resultError)
        {
            bytes = resultBytes;
            error = resultError;
            isDone = true;
            if (done != null)
            {
                done(this);
            }
        }
    }
}
