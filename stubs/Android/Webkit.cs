// Stand-in for Mono.Android's Android.Webkit: WebView, its settings, WebViewClient and the
// [JavascriptInterface] attribute. There is no browser engine: LoadUrl records the page (Url) and
// finishes loading it on the main looper (WebViewClient.OnPageFinished), scripts are recorded, not
// run, and the objects added with AddJavascriptInterface are readable by name
// (JavascriptInterfaces), so the host program can make the page's calls into the app through them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>Marks a method page script may call on an object added with AddJavascriptInterface.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public enum CacheModes
    {
        Default = -1,
        Normal = 0,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3,
    }

    public sealed class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool JavaScriptEnabled { get; set; }

        public CacheModes CacheMode { get; set; } = CacheModes.Default;

        internal bool AppCacheEnabled { get; private set; }

        internal bool SupportMultipleWindows { get; private set; }

        public void SetAppCacheEnabled(bool flag)
        {
            AppCacheEnabled = flag;
        }

        public void SetSupportMultipleWindows(bool support)
        {
            SupportMultipleWindows = support;
        }
    }

    /// <summary>Told about the WebView's page loads.</summary>
    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebView : ViewGroup
    {
        private readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        private readonly List<string> _scripts = new List<string>();
        private WebViewClient _client = new WebViewClient();

        public WebView(Context context) : base(context)
        {
            JavascriptInterfaces = new ReadOnlyDictionary<string, Java.Lang.Object>(_interfaces);
        }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>The page loaded last (null before any).</summary>
        public string Url { get; private set; }

        /// <summary>The objects page script can call, by the name it calls them with.</summary>
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces { get; }

        internal static bool ContentsDebuggingEnabled { get; private set; }

        public static void SetWebContentsDebuggingEnabled(bool enabled)
        {
            ContentsDebuggingEnabled = enabled;
        }

        public void SetWebViewClient(WebViewClient client)
        {
            _client = client ?? new WebViewClient();
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            if (obj == null || interfaceName == null)
                throw new ArgumentNullException(obj == null ? nameof(obj) : nameof(interfaceName));
            _interfaces[interfaceName] = obj;
        }

        public void RemoveJavascriptInterface(string name)
        {
            _interfaces.Remove(name);
        }

        /// <summary>Loads the page; it finishes loading on the main looper (OnPageFinished). A "javascript:" URL runs script.</summary>
        public void LoadUrl(string url)
        {
            if (url == null)
                return;
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                EvaluateJavascript(url.Substring("javascript:".Length), null);
                return;
            }
            Url = url;
            Looper.MainLooper.Post(() =>
            {
                if (Url == url)
                    _client.OnPageFinished(this, url);
            });
        }

        /// <summary>Runs script in the page (recorded; there is no script engine), then calls back with null.</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            _scripts.Add(script);
            if (resultCallback != null)
                Looper.MainLooper.Post(() => resultCallback.OnReceiveValue(null));
        }
    }
}
