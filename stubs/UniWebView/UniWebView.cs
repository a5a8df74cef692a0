// Stand-in for the UniWebView 2 plugin (an in-app web page): nothing is loaded or drawn. It keeps the URL (printed on
// Load) and whether it is shown; the host plays the page's part with StandInHost.SendWebViewMessage.
using UnityEngine;

public struct UniWebViewMessage
{
    public string path { get; private set; }

    internal UniWebViewMessage(string path) : this() { this.path = path; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event ReceivedMessageDelegate OnReceivedMessage;

    public string url;
    public bool openLinksInExternalBrowser, autoShowWhenLoadComplete, toolBarShow;
    internal bool shown;

    public void Load()
    {
        System.Console.WriteLine("[UniWebView] load " + url);
        if (autoShowWhenLoadComplete) Show();
    }

    public void Show() { shown = true; }

    public void Hide() { shown = false; }

    internal void Receive(string path) { OnReceivedMessage?.Invoke(this, new UniWebViewMessage(path)); }
}
