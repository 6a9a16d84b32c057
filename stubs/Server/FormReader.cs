// Stand-in for the game's server: reads url-encoded forms ("a=1&b=2") as the game's WWWForm posts them.
using System.Collections.Generic;
using System.Net;

namespace MelrevexServer
{
    public static class FormReader
    {
        /// <summary>
        /// A field given twice keeps its last value, as the game adds token and device_model again
        /// after encrypting a form.
        /// </summary>
        public static Dictionary<string, string> Parse(string text)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
            {
                return fields;
            }

            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }

                int split = pair.IndexOf('=');
                string key = split < 0 ? pair : pair.Substring(0, split);
                string value = split < 0 ? string.Empty : pair.Substring(split + 1);
                fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }

            return fields;
        }
    }
}
