// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class CommonConstants
    {
        public const string ReloadWebview = "Reload webview";
        public const string ReloadWebviewMessage = "Reload webview";
    }
}
