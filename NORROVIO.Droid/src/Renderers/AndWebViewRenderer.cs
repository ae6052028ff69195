/*
 * Shows a WebViewControl as a native Android WebView with JavaScript on and caching off, and lets
 * page script call back into the Forms element. It registers a JSBridge under the name "jsBridge"
 * and hands its WebViewClient a javascript: URL that defines invokeCSharpAction. The element's Uri
 * is loaded when the element is attached and again whenever its Uri property changes.
 */
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views.InputMethods;
using Android.Webkit;
using NORROVIO.Controls;
using NORROVIO.Utilities;
using System;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(WebViewControl), typeof(NORROVIO.Droid.Renderers.AndWebViewRenderer))]
namespace NORROVIO.Droid.Renderers
{
    public class AndWebViewRenderer : ViewRenderer<WebViewControl, Android.Webkit.WebView>
    {
        /// <summary>
        /// invokeCSharpAction forwards its argument to jsBridge.invokeAction, so both names must
        /// match the interface name registered below and the Export name on JSBridge.
        /// </summary>
        const string JavaScriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";

        public AndWebViewRenderer(Context context) : base(context)
        {
            var applicationInfo = context?.ApplicationInfo;
            // Remote WebView debugging is switched on only when the app is built debuggable; this
            // setting is static and covers every WebView in the process.
            WebView.SetWebContentsDebuggingEnabled(applicationInfo != null && (applicationInfo.Flags & ApplicationInfoFlags.Debuggable) != 0);
        }

        public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            return base.OnCreateInputConnection(outAttrs);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebViewControl> e)
        {
            base.OnElementChanged(e);

            // The native WebView is created only once and reused when the element is swapped.
            if (Control == null)
            {
                var webView = new Android.Webkit.WebView(Context);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.SetAppCacheEnabled(false);
                webView.SetWebViewClient(new JavascriptWebViewClient($"javascript: {JavaScriptFunction}"));
                webView.Settings.SetSupportMultipleWindows(false);
                webView.LayoutParameters = new Android.Widget.RelativeLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
                webView.Settings.CacheMode = CacheModes.NoCache;
                SetNativeControl(webView);
            }
            if (e.OldElement != null)
            {
                // The old element's bridge is removed and Cleanup is called before the new one is
                // attached, so script calls stop reaching the element that is being replaced.
                Control.RemoveJavascriptInterface("jsBridge");
                e.OldElement.Cleanup();
            }

            if (e.NewElement != null)
            {
                // Element here is already the new element, so this loads the incoming control's
                // Uri.
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                Control.LoadUrl(Element.Uri);
                Console.WriteLine("OnElementChanged :" + Element.Uri);
            }
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only a change to the "Uri" property reloads the page; other property changes leave
            // the loaded content as it is.
            if (e.PropertyName == "Uri")
            {
                if (Control != null)
                {
                    Control.LoadUrl(Element.Uri);
                    
                }
            }
        }
    }
}
