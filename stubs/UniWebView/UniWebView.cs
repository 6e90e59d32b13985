// Stand-in for UniWebView (OneV): no browser is rebuilt. The component records the URL it is asked to load, its frame and settings,
// raises OnPageFinished (status 200) on the frame after Load, calls Show/Hide completion handlers, and answers EvaluateJavaScript with an empty result.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None = 0, Top, Left, Bottom, Right }

public enum UniWebViewContentInsetAdjustmentBehavior { Automatic = 0, ScrollableAxes = 1, Never = 2, Always = 3 }

public class UniWebViewNativeResultPayload
{
    public string identifier = "";
    public string resultCode = "0";
    public string data = "";
}

// A message sent from a page as a "uniwebview://path?key=value&..." URL.
public struct UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        RawMessage = rawMessage ?? "";
        Args = new Dictionary<string, string>();
        string rest = RawMessage;
        int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
        Scheme = schemeEnd >= 0 ? rest.Substring(0, schemeEnd) : "";
        if (schemeEnd >= 0) rest = rest.Substring(schemeEnd + 3);
        int q = rest.IndexOf('?');
        Path = Uri.UnescapeDataString(q >= 0 ? rest.Substring(0, q) : rest).TrimEnd('/');
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            string value = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : "";
            Args[key] = value;
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;

    [SerializeField] string urlOnStart = "";
    [SerializeField] bool showOnStart;
    [SerializeField] Rect frame;
    [SerializeField] RectTransform referenceRectTransform;

    string url = "";
    string pendingFinished;
    bool shown;
    bool openLinksInExternalBrowser;
    bool supportMultipleWindows;
    bool horizontalScrollBarEnabled = true;
    bool verticalScrollBarEnabled = true;
    UniWebViewContentInsetAdjustmentBehavior contentInsetAdjustmentBehavior;

    public string Url { get { return url; } }
    public bool Shown { get { return shown; } }
    public Rect Frame { get { return frame; } set { frame = value; } }
    public RectTransform ReferenceRectTransform { get { return referenceRectTransform; } set { referenceRectTransform = value; } }
    public bool OpenLinksInExternalBrowser { get { return openLinksInExternalBrowser; } }

    void Start()
    {
        if (showOnStart) Show();
        if (!string.IsNullOrEmpty(urlOnStart)) Load(urlOnStart);
    }

    void Update()
    {
        if (pendingFinished == null) return;
        string finished = pendingFinished;
        pendingFinished = null;
        if (OnPageFinished != null) OnPageFinished(this, 200, finished);
    }

    /// <summary>
    /// Here skipEncoding and readAccessURL are ignored and nothing is fetched, while UniWebView
    /// passes them to the native view.
    /// </summary>
    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        this.url = url ?? "";
        if (OnPageStarted != null) OnPageStarted(this, this.url);
        pendingFinished = this.url;
    }

    public void Reload() { Load(url); }

    public void Stop() { pendingFinished = null; }

    /// <summary>
    /// The completion handler runs at once, before Show or Hide returns, whereas UniWebView calls
    /// it when the transition ends, so fade, edge and duration change nothing here.
    /// </summary>
    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        shown = true;
        if (completionHandler != null) completionHandler();
        return true;
    }

    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        shown = false;
        if (completionHandler != null) completionHandler();
        return true;
    }

    // Sizes the view from ReferenceRectTransform when one is set.
    public void UpdateFrame()
    {
        if (referenceRectTransform != null)
        {
            Rect r = referenceRectTransform.rect;
            // This is the transform's world position plus its rect offset, with no conversion to
            // screen points, while UniWebView maps the reference RectTransform to the screen.
            frame = new Rect(referenceRectTransform.position.x + r.x, referenceRectTransform.position.y + r.y, r.width, r.height);
        }
    }

    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        if (completionHandler != null) completionHandler(new UniWebViewNativeResultPayload());
    }

    /// <summary>
    /// These settings are only stored and nothing here reads them, while UniWebView applies them to
    /// the native view.
    /// </summary>
    public void SetOpenLinksInExternalBrowser(bool flag) { openLinksInExternalBrowser = flag; }
    public void SetSupportMultipleWindows(bool enabled) { supportMultipleWindows = enabled; }
    public void SetHorizontalScrollBarEnabled(bool enabled) { horizontalScrollBarEnabled = enabled; }
    public void SetVerticalScrollBarEnabled(bool enabled) { verticalScrollBarEnabled = enabled; }
    public void SetContentInsetAdjustmentBehavior(UniWebViewContentInsetAdjustmentBehavior behavior) { contentInsetAdjustmentBehavior = behavior; }

    // The page asks to close (the back button of a device): the view goes away when no handler refuses.
    public void RequestClose()
    {
        bool close = true;
        if (OnShouldClose != null) close = OnShouldClose(this);
        if (close) Destroy(this);
    }

    void RaisePageError(int errorCode, string errorMessage)
    {
        if (OnPageErrorReceived != null) OnPageErrorReceived(this, errorCode, errorMessage);
    }

    void RaiseMessage(string rawMessage)
    {
        if (OnMessageReceived != null) OnMessageReceived(this, new UniWebViewMessage(rawMessage));
    }
}
