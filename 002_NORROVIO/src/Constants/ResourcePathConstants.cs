// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Icons and stored-value keys that BaseViewModel uses.
    /// </summary>
    public static class ResourcePathConstants
    {
        public const string AccessToken = "Access token";
        public const string AccountReference = "Account reference";
        public const string AlertIcon = "alert_icon.png";
        public const string AutoPayIcon = "auto_pay_icon.png";
        public const string CUSTOMER_ID = "CUSTOMER_ID";
        public const string CardIcon = "card_icon.png";
        public const string CustomerId = "CustomerId";
        public const string ExpiredCardIcon = "expired_card_icon.png";
        public const string GuestModeTermsandConditionKey = "GuestModeTermsandConditionKey";
        public const string HasPIN = "Has pin";
        public const string HasTouchID = "HasTouchID";
        public const string HomeMasterPage = "HomeMasterPage";
        public const string IsGuest = "Is guest";
        public const string NoCardIcon = "no_card_icon.png";
        public const string PrivacyPolicyKey = "PrivacyPolicyKey";
        public const string RefreshToken = "Refresh token";
        public const string SessionToken = "Session token";
        public const string TermsandConditionKey = "TermsandConditionKey";
    }
}
