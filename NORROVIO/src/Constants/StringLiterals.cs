// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Backend paths and header names that ServiceHelper sends: the paths and headers of the
    /// stand-in backend in stubs/Server (its README lists them). Paths with {0} are formatted by
    /// ServiceHelper; the NorrovioFriendlyErrorKeyword is compared with a lower-cased statusMessage.
    /// </summary>
    public static class StringLiterals
    {
        public const string ApplySaver = "saverid/customer/applycustomersaver";
        /// <summary>
        /// Paths with {0} (CheckBackendAvailableStatus, GetAccountDetail, GetMppPhoto,
        /// PostCustomerDercgistration, YourDetail) take one string.Format argument; for example,
        /// customer/{0}/close formatted with 42 gives customer/42/close.
        /// </summary>
        public const string CheckBackendAvailableStatus = "customer/{0}/PostQR";
        public const string Device_Separator = ",";
        public const string GetAccountDetail = "Account/sessions/{0}";
        public const string GetCurrentDateTime = "currenttime";
        public const string GetCustomer = "carpark/recentcarparks";
        public const string GetCustomerSessionStatus = "account/app/authenticate";
        /// <summary>
        /// GetFavouriteCarparks takes two arguments, {0} the count and {1} the search text, so 10
        /// and abc give CarparkSearch/?count=10&amp;searchtext=abc&amp;active=true; this string
        /// does no escaping of the search text.
        /// </summary>
        public const string GetFavouriteCarparks = "CarparkSearch/?count={0}&searchtext={1}&active=true";
        public const string GetMppPhoto = "customer/{0}/GenerateQRCode";
        public const string GetSaverId = "saverid/customer/getcustomersaversbycustomerid";
        public const string HttpService_HttpClientDefaultKey = "v1";
        public const string HttpService_HttpClientTariffKey = "v2";
        public const string Http_Header_ClientUserID = "X-Client-User-Id";
        public const string Http_Header_ClientUserID_Value = "norrovio-app";
        public const string Http_Header_CustomerId = "X-Customer-Id";
        public const string Http_Header_Email = "X-Email";
        /// <summary>
        /// Http_Header_MppSessionToken and Http_Header_SessionTokenId hold the same header name, so
        /// either one sets X-Session-Token.
        /// </summary>
        public const string Http_Header_MppSessionToken = "X-Session-Token";
        public const string Http_Header_SessionTokenId = "X-Session-Token";
        /// <summary>
        /// The keyword is compared with a lower-cased statusMessage, so it has to stay all lower
        /// case; a capital letter here would make the comparison fail.
        /// </summary>
        public const string NorrovioFriendlyErrorKeyword = "friendly-error";
        public const string ParkingLocationSearch = "account";
        public const string PostCustomerDercgistration = "customer/{0}/close";
        public const string PostParkingPurchase = "pdsession";
        public const string PostReportCustomer = "app/reports/report/customer/transactions";
        public const string PostResetPassword = "customer/passwordreset";
        public const string PostUpdateCustomer = "customer/update";
        public const string ProcessPromotion = "promotions/processpromotion";
        /// <summary>
        /// SecureStore_MppId and SecureStore_MppToken hold the same keys as
        /// SecureStorageConstants.SessionCustomerId and SESSION_TOKEN, so both pairs read and write
        /// the same stored entries.
        /// </summary>
        public const string SecureStore_MppId = "ClientUserId";
        public const string SecureStore_MppToken = "SessionToken";
        public const string UnapplySaver = "saverid/customer/removecustomersaver";
        public const string UpdateVRM = "customer/vrm";
        public const string ValidateSaver = "saverid/customer/verifycustomersaver";
        public const string YourDetail = "account/{0}";
    }
}
