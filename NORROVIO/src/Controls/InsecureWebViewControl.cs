using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// The web view the about pages and the terms popup show their documents in; its Navigating
    /// event lets those pages open links outside the app.
    /// </summary>
    public class InsecureWebViewControl : WebView
    {
    }
}
