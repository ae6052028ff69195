// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys of what the sign-in keeps in secure storage.
    /// </summary>
    public static class SecureStorageConstants
    {
        /// <summary>
        /// SettingStorageHelper.GetLoginCredentialsAsync reads this key and turns an empty or
        /// missing value into null.
        /// </summary>
        public const string SESSION_CUSTOMER_DETAILS = "CustomerDetails";
        public const string FORGOT_PASSWORD_KEY = "ForgotPasswordKey";
        /// <summary>
        /// The key is the same text as ResourcePathConstants.CustomerId, so both constants name one
        /// stored entry.
        /// </summary>
        public const string SESSION_CUSTOMER_CONTACT_NUMBER = "CustomerId";
        public const string SESSION_FIRST_NAME = "FirstName";
        public const string SESSION_RESOURCE_REFERENCE = "ResourceReference";
        public const string SESSION_TOKEN = "SessionToken";
        public const string SessionCustomerId = "ClientUserId";
    }
}
