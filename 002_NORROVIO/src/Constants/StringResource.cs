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
    }
}
