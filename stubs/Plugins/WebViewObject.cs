// Stand-in for the device web view of the gree unity-webview plugin (WebViewObject): prints page loads and JavaScript calls, and takes the page's messages through CallFromJS.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    /// <summary>Where "web> ..." lines go (the Player's console by default).</summary>
    public static Action<string> Output = Console.WriteLine;
    /// <summary>Every line printed so far (loads and JavaScript calls), for tests to read.</summary>
    public static readonly List<string> History = new List<string>();
    /// <summary>The web view that was Init'ed last.</summary>
    public static WebViewObject Current { get; private set; }

    Action<string> callback, onLoaded;
    int pendingLoads;
    bool visible;

    public bool IsLoading => pendingLoads > 0;
    public string Url { get; private set; }

    public void Init(Action<string> cb, bool transparent = false, Action<string> err = null, Action<string> ld = null)
    {
        callback = cb; onLoaded = ld;
        Current = this;
    }

    /// <summary>Prints "web> load URL"; the page reports loaded (ld(url)) on the next frame.</summary>
    public void LoadURL(string url)
    {
        Url = url;
        Print("web> load " + url);
        pendingLoads++;
        EngineHost.Post(() =>
        {
            pendingLoads--;
            if (this != null) onLoaded?.Invoke(url);
        });
    }

    /// <summary>Prints "web> js JS".</summary>
    public void EvaluateJS(string js) { Print("web> js " + js); }

    /// <summary>What the page does to talk to the game: the message reaches the callback given to Init.</summary>
    public void CallFromJS(string message) { callback?.Invoke(message); }

    public void SetMargins(int left, int top, int right, int bottom) { }
    public void SetVisibility(bool v) { visible = v; }
    public bool GetVisibility() { return visible; }
    public void SetTransparent(bool t) { }

    void OnDestroy() { if (Current == this) Current = null; }

    static void Print(string line)
    {
        History.Add(line);
        Output?.Invoke(line);
    }
}
