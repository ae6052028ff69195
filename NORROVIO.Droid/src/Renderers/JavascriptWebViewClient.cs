using Android.Webkit;

namespace NORROVIO.Droid.Renderers
{
    /// <summary>
    /// Web view client that runs one script in every page once it has finished loading, so the
    /// page gets the functions that call into the app.
    /// </summary>
    public class JavascriptWebViewClient : WebViewClient
    {
        readonly string _javascript;

        public JavascriptWebViewClient(string javascript)
        {
            _javascript = javascript;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            // Runs after every load, including reloads, so the functions are always defined.
            view.EvaluateJavascript(_javascript, null);
        }
    }
}
