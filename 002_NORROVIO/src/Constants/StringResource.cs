// generated-constants
namespace NORROVIO.ViewModels
{
    /// <summary>
    /// Texts, keys and command parameters of the sign-in and PIN pages.
    /// </summary>
    public static class StringResource
    {
        public const string AlertIcon = "alert_icon.png";
        public const string CloseButton = "Close";
        public const string ClosedHeader = "This account is closed.";
        public const string EmailEmptyText = "Please enter your e-mail address.";
        public const string EmailInvalidText = "Please enter a valid e-mail address.";
        public const string EmptyPassword = "Please enter your password.";
        public const string ForgotPasswordButtonText = "Forgot password";
        public const string ForgotPasswordEmailSentText = "We have sent you an e-mail with a link to reset your password.";
        public const string GotItText = "Got it";
        public const string InvalidPassword = "Please enter a valid password.";
        public const string LoginFailError = "LoginFailed";
        public const string NetworkErrorHeader = "Sorry";
        public const string NotVerifiedHeader = "Please verify your account from the e-mail we sent you.";
        public const string UnableToLoginText = "We could not log you in. Please check your e-mail and password.";
        public const string CheckingAlerageTile2 = "Checking alerage tile2.";
        public const string CheckingAlertTile1 = "Checking alert tile1.";
        public const string CheckingAlertTile2 = "Checking alert tile2.";
        public const string CheckingAlertTile3 = "Checking alert tile3.";
        public const string ErrorAlertTitle = "Error alert";
        public const string FingerprintEnable = "Fingerprint enable";
        public const string HomePageCommand = "HomePageCommand";
        public const string InputErrorMessage = "Input error";
        public const string MainPage = "MainPage";
        public const string NordanixBackground = "Nordanix background";
        public const string OkCommand = "OkCommand";
        public const string OtpOkCommand = "OtpOkCommand";
        public const string RegisterSuccessAlertConfrimMessage = "Register success alert confrim";
        public const string RegisterSuccessAlertMessage = "Register success alert";
        public const string RegisterSuccessAlertTitile = "Register success alert titile";
        public const string SavedFirstname = "Saved firstname";
        public const string SavedGlobalPin = NORROVIO.Constants.SECURE_PROFILE_PIN_KEY;
        public const string ValidatorCancelCommand = "ValidatorCancelCommand";
        public const string ValidatorOkCommand = "ValidatorOkCommand";
        public const string WarnningAlertTile1 = "Warnning alert tile1";
        public const string WarnningAlertTile2 = "Warnning alert tile2";
        public const string WarnningAlertTile3 = "Warnning alert tile3";
        public const string WarnningAlertTile4 = "Warnning alert tile4";
        public const string WarnningAlertTile5 = "Warnning alert tile5";
        public const string FingerPrint = "Finger print";
        public const string OK = "Ok";
    }
}
