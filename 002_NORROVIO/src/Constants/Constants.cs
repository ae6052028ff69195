// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// The app's shared constants: texts, keys and command parameters read by name across the
    /// view models, with the start-up page routes and resource literals nested in it.
    /// </summary>
    public static partial class Constants
    {
        /// <summary>
        /// The first pages App navigates to, appended to an absolute URI.
        /// </summary>
        public static class Urls
        {
            public const string LandingPageView = Utilities.AppConstants.NAVIGATE_LOGINPAGE;
            public const string LoginView = Utilities.AppConstants.NAVIGATE_LOGINPAGE;
            public const string MasterPageView = Utilities.AppConstants.NAVIGATE_CHANGEPASSWORDPAGE;
            public const string SplashPageView = "/SplashScreen";
        }

        public static class Resources
        {
            public static class ResourceLiterals
            {
                public const string MenuHome = "MenuHome";
            }
        }
        public static string AppVersionCheck() => "features/appversion";
        public static string GetCloseText() => "Close";
        public static string GetCloseValidateAlert() => "CloseValidateAlert";
        public static string GetContentType() => "application/json";
        public static string GetContinueText() => "Later";
        public static string GetHardCodingVersion() => "1.0.0";
        public static string GetLaterText() => "Later";
        public static string GetLatestVersionMessage() => "Latest version: {0}";
        public static string GetPreviousVersionMessage() => "Your version: {0}";
        public static string GetPrimaryUpdateApp() => "UpdateApp";
        public static string GetPrimaryVersionUpdateMessage() => "A new version of the app is required. Please update it to carry on.";
        public static string GetSecondaryUpdateApp() => "CloseUpdateAlert";
        public static string GetSecondaryVersionUpdateMessage() => "A new version of the app is available.";
        public static string GetTextAlert() => "Alert";
        public static string GetTextOk() => "OK";
        public static string GetTextUpdate() => "Update";
        public static string GetWarningMessage() => "Update available";
        public const string MONTHLYPARKING = "MONTHLYPARKING";
        public const string NotificationNORROVIO = "NotificationNORROVIO";
        public const string IS_PAYMENT_SETUP_FOR_ACCOUNT = "IS_PAYMENT_SETUP_FOR_ACCOUNT";
        public const string Favorites = "Favorites";
        public const string HeaderResourceRefenceString = "Header resource refence string.";
        public const string HeaderSessionKey = "HeaderSessionKey";
    }
}
