// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// The app's texts, keys and page names, read by name across the pages and view models.
    /// </summary>
    public static class AppResources
    {
        public const string AppInfo = "App info";
        public const string Cancel = "Cancel";
        public const string CancelCommandParameter = "CancelCommandParameter";
        public const string ChangeSettingsCommandParameter = "ChangeSettingsCommandParameter";
        public const string GoToSetup = "Go to setup";
        public const string LoginPageName = Utilities.AppConstants.NAVIGATE_LOGINPAGE;
        public const string MainPageName = Utilities.AppConstants.NAVIGATE_LOGINPINPAGE;
        public const string Ok = "Ok";
        public const string OnlinePayment = "Online payment";
        public const string PaymentSetupCommandParameter = "PaymentSetupCommandParameter";
        public const string ProgressAnimation = "progress_animation.json";
        public const string ResetPasswordKey = "IsResetPassword";
        public const string ServerError = "Server error";
        public const string ServiceError = "Service error";
        public const string Settings = "Settings";
        public const string SettingsCommandParameter = "SettingsCommandParameter";
        public const string SomethingWentWrong = "Something went wrong";
        public const string TutorialPageName = "/NavigationPage/WelcomePage";
        public const string exclamationMarkSmall = "Exclamation mark small";
        public const string SetupPin = "Setup pin";
    }
}
