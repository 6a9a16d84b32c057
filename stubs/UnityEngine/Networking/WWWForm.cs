// Stand-in for UnityEngine (Unity engine): WWWForm, form fields sent url-encoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        // Read only, as in Unity: each read is a new dictionary, so callers that add to it leave the form as it was.
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string>(); }
        }

        // Body as application/x-www-form-urlencoded: name=value pairs joined by '&'.
        public byte[] data
        {
            get
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> field in fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? ""));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }
}
