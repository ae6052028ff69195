// generated-constants
namespace NORROVIO.ViewModels
{
    /// <summary>
    /// Texts, keys and command parameters of the sign-in and PIN pages.
    /// </summary>
    public static class StringResource
    {
        /// <summary>
        /// AlertIcon, NetworkErrorHeader and OkCommand share the text Sorry, so a value compared
        /// against one of them also matches the other two.
        /// </summary>
        public const string AlertIcon = "Sorry";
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
        /// <summary>
        /// CheckingAlerageTile2 and CheckingAlertTile2 differ by one letter and hold different PIN
        /// messages, so check the text before using either.
        /// </summary>
        public const string CheckingAlerageTile2 = "The old PIN is not right.";
        public const string CheckingAlertTile1 = "That is the third wrong PIN. Please log in again.";
        public const string CheckingAlertTile2 = "The new PIN must differ from the old one.";
        public const string CheckingAlertTile3 = "The new PIN and its confirmation do not match.";
        public const string ErrorAlertTitle = "Please enter your old PIN.";
        /// <summary>
        /// FingerprintEnable, MainPage and SavedGlobalPin take their values from other classes;
        /// SavedGlobalPin holds the same key as ResourcePathConstants.HasPIN.
        /// </summary>
        public const string FingerprintEnable = Utilities.ResourcePathConstants.HasTouchID;
        public const string HomePageCommand = "Back";
        public const string InputErrorMessage = "alert_icon.png";
        public const string MainPage = Utilities.AppConstants.NAVIGATE_HOMEPAGE;
        public const string NordanixBackground = "OK";
        public const string OkCommand = "Sorry";
        public const string OtpOkCommand = "Save";
        /// <summary>
        /// The text has one {0} placeholder for string.Format; formatting it with guest gives Thank
        /// you, guest.
        /// </summary>
        public const string RegisterSuccessAlertConfrimMessage = "Thank you, {0}.";
        public const string RegisterSuccessAlertMessage = "success_icon.png";
        public const string RegisterSuccessAlertTitile = "Your PIN has been changed.";
        /// <summary>
        /// The key FirstName is the same text as SecureStorageConstants.SESSION_FIRST_NAME, so both
        /// name one stored value.
        /// </summary>
        public const string SavedFirstname = "FirstName";
        public const string SavedGlobalPin = NORROVIO.Constants.SECURE_PROFILE_PIN_KEY;
        /// <summary>
        /// ValidatorOkCommand and ValidatorCancelCommand each hold their own name as their text.
        /// </summary>
        public const string ValidatorCancelCommand = "ValidatorCancelCommand";
        public const string ValidatorOkCommand = "ValidatorOkCommand";
        /// <summary>
        /// WarnningAlertTile3 to WarnningAlertTile5 each say a PIN must have four digits, which
        /// matches PinControl's PinLength of 4; if that length changes, these texts must change as
        /// well.
        /// </summary>
        public const string WarnningAlertTile1 = "Please enter a new PIN.";
        public const string WarnningAlertTile2 = "Please confirm the new PIN.";
        public const string WarnningAlertTile3 = "The old PIN must have four digits.";
        public const string WarnningAlertTile4 = "The new PIN must have four digits.";
        public const string WarnningAlertTile5 = "The confirmed PIN must have four digits.";
        public const string FingerPrint = "FingerPrint";
        public const string OK = "Your fingerprint was not recognised. Please log in again.";
    }
}
