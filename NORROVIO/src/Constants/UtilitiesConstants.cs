namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys of the remember-me sign-in and the payment flag, which the login page imports by name.
    /// </summary>
    public static class Constants
    {
        public const string _KeyIsRemeberMe = "IsRememberMe";
        public const string _KeyRememberMe_UserName = "RememberMeUserName";
        public const string _KeyRememberMe_Password = "RememberMePassword";
        public const string _Key_IsPaymentEnabled = NORROVIO.Constants.IS_PAYMENT_SETUP_FOR_ACCOUNT;
    }
}
