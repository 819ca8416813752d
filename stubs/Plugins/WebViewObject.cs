// Stand-in for the unity-webview plug-in (a native web view: not rebuilt). It writes the page it is
// asked to show to the log and reports the page as loaded through the ld callback.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    Callback onLoaded;

    public void Init(Callback cb = null, bool transparent = false, string ua = "",
                     Callback err = null, Callback ld = null, bool enableWKWebView = false)
    {
        onLoaded = ld;
    }

    public void LoadURL(string url)
    {
        Debug.Log("[WebView] LoadURL " + url);
        onLoaded?.Invoke(url);
    }

    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool v)
    {
        Debug.Log("[WebView] SetVisibility " + v);
    }
}
