// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Backend paths and header names that ServiceHelper sends.
    /// </summary>
    public static class StringLiterals
    {
        public const string ApplySaver = "Apply saver";
        public const string CheckBackendAvailableStatus = "Check backend available status.";
        public const string Device_Separator = "Device separator";
        public const string GetAccountDetail = "Get account detail";
        public const string GetCurrentDateTime = "Get current date time.";
        public const string GetCustomer = "Get customer";
        public const string GetCustomerSessionStatus = "Get customer session status.";
        public const string GetFavouriteCarparks = "Get favourite carparks";
        public const string GetMppPhoto = "Get mpp photo";
        public const string GetSaverId = "GetSaverId";
        public const string HttpService_HttpClientDefaultKey = "HttpService_HttpClientDefaultKey";
        public const string HttpService_HttpClientTariffKey = "HttpService_HttpClientTariffKey";
        public const string Http_Header_ClientUserID = "Http_Header_ClientUserID";
        public const string Http_Header_ClientUserID_Value = "Http header client user id value.";
        public const string Http_Header_CustomerId = "Http_Header_CustomerId";
        public const string Http_Header_Email = "Http header email";
        public const string Http_Header_MppSessionToken = "Http header mpp session token.";
        public const string Http_Header_SessionTokenId = "Http_Header_SessionTokenId";
        public const string NorrovioFriendlyErrorKeyword = "NorrovioFriendlyErrorKeyword";
        public const string ParkingLocationSearch = "Parking location search";
        public const string PostCustomerDercgistration = "Post customer dercgistration";
        public const string PostParkingPurchase = "Post parking purchase";
        public const string PostReportCustomer = "Post report customer";
        public const string PostResetPassword = "Post reset password";
        public const string PostUpdateCustomer = "Post update customer";
        public const string ProcessPromotion = "Process promotion";
        public const string SecureStore_MppId = "SecureStore_MppId";
        public const string SecureStore_MppToken = "Secure store mpp token.";
        public const string UnapplySaver = "Unapply saver";
        public const string UpdateVRM = "Update vrm";
        public const string ValidateSaver = "Validate saver";
        public const string YourDetail = "Your detail";
    }
}
