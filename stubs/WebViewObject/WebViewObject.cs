// Stand-in for unity-webview's WebViewObject (a device web view): prints the address it is asked to load.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    // There is no page here, so the callbacks are never called.
    public void Init(Action<string> cb = null, Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
    }

    public void LoadURL(string url)
    {
        Console.WriteLine("WebView: " + url);
    }

    public void EvaluateJS(string js)
    {
    }
}
