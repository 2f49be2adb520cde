// Stand-in for the UniWebView plug-in (a native web view, not rebuilt): Load fetches the page from the server stand-in and raises OnPageFinished; page messages come from the host or a test (UniWebView.ReceiveMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

    public event PageFinishedDelegate OnPageFinished;
    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;
    public event OrientationChangedDelegate OnOrientationChanged;

    static readonly List<UniWebView> s_Live = new List<UniWebView>();
    static UniWebView() { EngineLoop.OnReset += s_Live.Clear; }
    readonly List<string> m_History = new List<string>();

    public RectTransform ReferenceRectTransform { get; set; }
    public bool CanGoBack => m_History.Count > 1;

    /// <summary>Stand-in only: the open web views, the page shown, its text and status, the scripts added.</summary>
    public static IReadOnlyList<UniWebView> Live => s_Live;
    public string Url => m_History.LastOrDefault();
    public string PageText { get; private set; }
    public bool IsShowing { get; private set; }
    public readonly List<string> AddedScripts = new List<string>();

    void OnEnable() { s_Live.Add(this); }
    void OnDisable() { s_Live.Remove(this); }

    public void UpdateFrame() { }

    public void Load(string url)
    {
        m_History.Add(url);
        StartCoroutine(Fetch(url));
    }

    public void GoBack()
    {
        if (!CanGoBack) return;
        m_History.RemoveAt(m_History.Count - 1);
        var url = m_History[m_History.Count - 1];
        m_History.RemoveAt(m_History.Count - 1);
        Load(url);
    }

    public bool Show(bool fade = false) { IsShowing = true; return true; }
    public bool Hide(bool fade = false) { IsShowing = false; return true; }

    /// <summary>Scripts are not run; each is kept (AddedScripts) and answered as added.</summary>
    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        AddedScripts.Add(jsString);
        completionHandler?.Invoke(new UniWebViewNativeResultPayload { resultCode = "0", data = "" });
    }

    IEnumerator Fetch(string url)
    {
        var request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        PageText = request.downloadHandler.text;
        OnPageFinished?.Invoke(this, (int)request.responseCode, url);
    }

    /// <summary>Stand-in only: the page of every open web view sends this uniwebview:// message (the scheme may be left out).</summary>
    public static void ReceiveMessage(string rawMessage)
    {
        var message = new UniWebViewMessage(rawMessage.Contains("://") ? rawMessage : "uniwebview://" + rawMessage);
        foreach (var view in s_Live.ToArray()) view.OnMessageReceived?.Invoke(view, message);
    }
}

public class UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;
}
