// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Paths and messages of the sign-in calls.
    /// </summary>
    public static class APIConstants
    {
        /// <summary>
        /// Paths here carry no leading or trailing slash, and none of them includes a host.
        /// </summary>
        public const string LOGIN_API = "account/authenticate";
        public const string ADDRESS_API = "account/addresses";
        /// <summary>
        /// Holds only the version segment v1, with no scheme or host.
        /// </summary>
        public const string BASE_URL = "v1";
        /// <summary>
        /// Unlike the paths above, these values are whole sentences meant to be read as they stand.
        /// </summary>
        public const string GENERIC_ERROR_MSG = "Something went wrong. Please try again.";
        public const string INTERNET_CONNECTIVITY_ALERT = "Please check your internet connection and try again.";
        public const string LOAD_CUSTOMER_DETAIL_API = "customer";
        public const string USER_STOLEN_ERROR_MSG = "This account has been blocked. Please contact us.";
    }
}
