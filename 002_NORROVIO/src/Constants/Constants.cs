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
        public static string AppVersionCheck() => "App version check";
        public static string GetCloseText() => "Get close text";
        public static string GetCloseValidateAlert() => "Get close validate alert.";
        public static string GetContentType() => "GetContentType";
        public static string GetContinueText() => "Get continue text";
        public static string GetHardCodingVersion() => "Get hard coding version.";
        public static string GetLaterText() => "Get later text";
        public static string GetLatestVersionMessage() => "Get latest version message.";
        public static string GetPreviousVersionMessage() => "Get previous version message.";
        public static string GetPrimaryUpdateApp() => "Get primary update app.";
        public static string GetPrimaryVersionUpdateMessage() => "Get primary version update message.";
        public static string GetSecondaryUpdateApp() => "Get secondary update app.";
        public static string GetSecondaryVersionUpdateMessage() => "Get secondary version update message.";
        public static string GetTextAlert() => "Get text alert";
        public static string GetTextOk() => "Get text ok";
        public static string GetTextUpdate() => "Get text update";
        public static string GetWarningMessage() => "Get warning message";
        public const string MONTHLYPARKING = "Monthlyparking";
        public const string NotificationNORROVIO = "Notification norrovio";
        public const string IS_PAYMENT_SETUP_FOR_ACCOUNT = "Is payment setup for account.";
    }
}
