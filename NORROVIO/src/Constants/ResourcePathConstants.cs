// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Icons and stored-value keys that BaseViewModel uses.
    /// </summary>
    public static class ResourcePathConstants
    {
        public const string AccessToken = "AccessToken";
        public const string AccountReference = "ResourceReference";
        public const string AlertIcon = "Please note";
        public const string AutoPayIcon = "AutoPay";
        /// <summary>
        /// CUSTOMER_ID and CustomerId hold the same key, so a value stored under one is read back
        /// under the other.
        /// </summary>
        public const string CUSTOMER_ID = "CustomerId";
        public const string CardIcon = "Please check";
        public const string CustomerId = "CustomerId";
        public const string ExpiredCardIcon = "Card expired";
        public const string GuestModeTermsandConditionKey = "GuestModeTermsandConditionKey";
        /// <summary>
        /// HasPIN and RefreshToken take their key names from NORROVIO.Constants, so those stored
        /// entries follow that class.
        /// </summary>
        public const string HasPIN = NORROVIO.Constants.SECURE_PROFILE_PIN_KEY;
        /// <summary>
        /// SettingStorageHelper.HasTouchIDAsync reads this preference key and gets false when
        /// nothing is stored; StringResource.FingerprintEnable also points here.
        /// </summary>
        public const string HasTouchID = "HasTouchID";
        public const string HomeMasterPage = "HomeMasterPage";
        public const string IsGuest = "IsGuest";
        public const string NoCardIcon = "No payment card";
        public const string PrivacyPolicyKey = "PrivacyPolicyKey";
        public const string RefreshToken = NORROVIO.Constants.MPP_CLIENT_USER_ID_KEY;
        public const string SessionToken = "SessionToken";
        public const string TermsandConditionKey = "TermsandConditionKey";
    }
}
