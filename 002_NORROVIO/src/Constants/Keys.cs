// generated-constants
namespace NORROVIO.Views.Popups
{
    /// <summary>
    /// Store and marketplace links the terms popup opens.
    /// </summary>
    public static class Keys
    {
        public const string APP_STORE_HREF = "App store href";
        public const string GOOGLE_PLAY_HREF = "Google play href";
        public const string MARKETPLACE_URL = "Marketplace url";
    }
}
