// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes, patch paths and endpoints of the registration and account pages.
    /// </summary>
    public static class NORROVIOConstants
    {
        public static class ApiConstants
        {
            /// <summary>
            /// The same "replace" value is also held by NavigationConstants.AddFavoriteKey;
            /// changing one leaves the other as it is.
            /// </summary>
            public const string REPLACE = "replace";
        }

        public static class AppProperty
        {
            public const string ACCOUNT_DETAIL = "Account detail";
            public const string TERMSCONDITION = "Termscondition";
        }

        public static class NavigationUris
        {
            public const string DashboardPage = AppConstants.NAVIGATE_HOMEPAGE;
            public const string PaymentMethodPage = "PaymentMethodPage";
            /// <summary>
            /// Differs from PaymentMethodPage above by its leading /NavigationPage/ segment; the
            /// bare name is also held by NavigationConstants.PaymentMethodPage.
            /// </summary>
            public const string PaymentMethodPageNavigation = "/NavigationPage/PaymentMethodPage";
        }

        public static class SecureStorageKey
        {
            /// <summary>
            /// These keys equal Constants.MPP_CLIENT_USER_ID_KEY, SECURE_CUSTOMER_ID_KEY,
            /// SECURE_FIRST_NAME_KEY and SECURE_SESSION_TOKEN_KEY, so either set of names gives the
            /// same key strings.
            /// </summary>
            public const string ClientUserId = "ClientUserId";
            public const string CustomerId = "CustomerId";
            public const string FIRST_NAME = "FirstName";
            public const string REGISTER_MODEL = "RegisterModel";
            public const string SessionToken = "SessionToken";
        }

        public static class Service
        {
            /// <summary>
            /// A relative path with no leading slash, like the endpoint paths in
            /// NavigationConstants.
            /// </summary>
            public const string FETCH_ACCOUNT_DETAIL_ENDPOINT = "account/detail";
        }

        public static class YourDetailsPatchRequest
        {
            /// <summary>
            /// Each path starts with a slash, and nested fields add further segments:
            /// PROFILE_FLEET_ID reaches VRN1 inside CustomParameters.
            /// </summary>
            public const string PROFILE_EMAIL = "/Email";
            public const string PROFILE_FIRST_NAME = "/FirstName";
            public const string PROFILE_FLEET_ID = "/CustomParameters/VRN1";
            public const string PROFILE_LAST_NAME = "/LastName";
            public const string PROFILE_MOBILE_NUMBER = "/MobileNumber";
            /// <summary>
            /// Constants.Password aliases this path.
            /// </summary>
            public const string PROFILE_PASSWORD = "/Password";
            public const string PROFILE_PDSESSION = "/CustomParameters/PDSession";
        }
    }
}
