/*
 * Exposes invokeAction to the WebView's JavaScript and forwards the string it gets to the
 * renderer's current WebViewControl. The renderer is held through a weak reference, so the bridge
 * does not keep it alive. A call made after the renderer is gone, or while it has no element, is
 * dropped without error.
 */
using Android.Webkit;
using Java.Interop;
using System;

namespace NORROVIO.Droid.Renderers
{
    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<AndWebViewRenderer> hybridWebViewRenderer;

        public JSBridge(AndWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<AndWebViewRenderer>(hybridRenderer);
        }

        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            AndWebViewRenderer hybridRenderer;

            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer) && hybridRenderer != null && hybridRenderer.Element != null)
            {
                hybridRenderer.Element.InvokeAction(data);                
            }
        }
    }
}
