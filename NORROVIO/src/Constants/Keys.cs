// generated-constants
namespace NORROVIO.Views.Popups
{
    /// <summary>
    /// Store and marketplace links the terms popup opens.
    /// </summary>
    public static class Keys
    {
        public const string APP_STORE_HREF = "https://apps.apple.com";
        public const string GOOGLE_PLAY_HREF = "https://play.google.com";
        public const string MARKETPLACE_URL = "market://";
    }
}
