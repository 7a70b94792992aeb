// Stand-in for the UniWebView plug-in: a web view with nothing drawn; Load fetches the page through the hosts file, prints its text and raises OnLoadComplete.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public event LoadCompleteDelegate OnLoadComplete;

    public string url;
    public int top, left, bottom, right;
    public bool shown;

    public void Load()
    {
        StartCoroutine(Fetch());
    }

    public void Load(string aUrl)
    {
        url = aUrl;
        Load();
    }

    IEnumerator Fetch()
    {
        // UniWebView renders the page; this only downloads and prints it.
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        bool ok = string.IsNullOrEmpty(request.error);
        Engine.Print("[webview] " + url + (ok ? "\n" + request.downloadHandler.text : " failed: " + request.error));
        OnLoadComplete?.Invoke(this, ok, ok ? "" : request.error);
    }

    /// <summary>
    /// Fade, edge and duration are ignored; finishAction runs at once, where UniWebView animates
    /// first.
    /// </summary>
    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        shown = true;
        finishAction?.Invoke();
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        shown = false;
        finishAction?.Invoke();
    }

    /// <summary>
    /// Empty, where UniWebView clears its cache.
    /// </summary>
    public void CleanCache() { }
}

public static class UniWebViewHelper
{
    public static UniWebView CreateUniWebView(GameObject go, string url, int top, int left, int bottom, int right)
    {
        UniWebView view = go.AddComponent<UniWebView>();
        view.url = url;
        view.top = top;
        view.left = left;
        view.bottom = bottom;
        view.right = right;
        return view;
    }
}
