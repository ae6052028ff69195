// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Page routes, navigation keys and command parameters of BaseViewModel.
    /// </summary>
    public static class NavigationConstants
    {
        public const string AddACardCommand = "AddACardCommand";
        public const string AddFavoriteKey = "replace";
        public const string AddPaymentMethodCommandAlt = "Add payment method command alt";
        public const string AddPaymentPage = AppConstants.NAVIGATE_PAYMENTMETHODPAGE;
        public const string AllowCommand = "AllowCommand";
        public const string BackCommand = "BackCommand";
        public const string CancelCommand = "CancelCommand";
        /// <summary>
        /// CheckInternetConnectionMessage and CheckInternetConnectionMsg hold the same text, but
        /// each is its own constant, so editing one leaves the other as it is.
        /// </summary>
        public const string CheckInternetConnectionMessage = "Please check your internet connection and try again.";
        public const string CheckInternetConnectionMsg = "Please check your internet connection and try again.";
        public const string CompanyValue = "Company";
        public const string ContinueWithSameVRNCommand = "ContinueWithSameVRNCommand";
        public const string CreateAccountCommand = "CreateAccountCommand";
        /// <summary>
        /// The quoted 'T' and 'Z' are literal characters. The format does not convert to UTC, so
        /// the trailing Z is only true when the DateTime passed in is already UTC.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";
        /// <summary>
        /// DoneCommand and GotItCommand take their values from Resource, so the command parameter
        /// equals that resource text; those members have to be consts for these lines to compile.
        /// </summary>
        public const string DoneCommand = Resource.Done;
        public const string FailedPaymentStatus = "PAYMENT_FAILED";
        public const string FavoritesCommand = "FavoritesCommand";
        /// <summary>
        /// A property, not a const, because it reads AppConfiguration.GeocodingUrl each time it is
        /// accessed. That means it cannot be used where a constant is required, such as a case
        /// label.
        /// </summary>
        public static string GoogleMapsCarParkingKey => AppConfiguration.GeocodingUrl;
        public const string GotItCommand = Resource.GotIt;
        public const string HomeCommand = "HomeCommand";
        /// <summary>
        /// HomeMainPage, HomeVCRelativePath, MapSearchVCRelativePath and
        /// Constants.HOME_LANDING_PAGE all alias NAVIGATE_HOMEPAGE and give the same route.
        /// </summary>
        public const string HomeMainPage = AppConstants.NAVIGATE_HOMEPAGE;
        public const string HomeMainViewModel = "MapPageViewModel";
        public const string HomePage = "HomePage";
        public const string LocationCommand = "LocationCommand";
        public const string LogInOrCreateAnAccountCommand = "LogInOrCreateAnAccountCommand";
        public const string LoginPage = AppConstants.NAVIGATE_LOGINPAGE;
        /// <summary>
        /// Differs from ShortParkingTariffQuotePath only by the trailing s: tariff/gettariffs
        /// against tariff/gettariff.
        /// </summary>
        public const string LongParkingTariffQuotePath = "tariff/gettariffs";
        public const string Map = "Map";
        public const string MppCustomerDetailsPath = "customer";
        public const string MyAccountCommand = "MyAccountCommand";
        public const string MyHistoryCommand = "MyHistoryCommand";
        public const string MyHistoryPage = AppConstants.NAVIGATE_PARKINGSESSIONPAGE;
        public const string MyVehiclesCommand = "MyVehiclesCommand";
        public const string NavigationParameterKey = "NavigationParameterKey";
        public const string NotNowCommand = "NotNowCommand";
        public const string OkCommand = "OkCommand";
        public const string PaymentMethodPage = "PaymentMethodPage";
        public const string PaymentNavigationKey = "NavigationParam";
        public const string PaymentSetupAlertMsg = "Please add a payment card first.";
        public const string PopCommand = "PopCommand";
        public const string ProfileCommand = "ProfileCommand";
        public const string ProfilePage = AppConstants.MyProfilePageUri;
        public const string QRCodeCommand = "QRCodeCommand";
        public const string QRCodePage = AppConstants.NAVIGATE_PARKQRPAGE;
        public const string RetryCommand = "RetryCommand";
        public const string ScanPayCommand = "ScanPayCommand";
        /// <summary>
        /// Takes four placeholders in the order count, search text, latitude, longitude.
        /// string.Format(SearchCarParkURL, 10, "abc", 1.5, 2.5) gives
        /// "CarparkSearch/?count=10&amp;searchtext=abc&amp;latitude=1.5&amp;longitude=2.5&amp;active=true".
        /// The format does no URL escaping, and under a culture that writes decimal commas, 1.5
        /// comes out as "1,5".
        /// </summary>
        public const string SearchCarParkURL = "CarparkSearch/?count={0}&searchtext={1}&latitude={2}&longitude={3}&active=true";
        /// <summary>
        /// Takes three placeholders in the order latitude, longitude, radius, and unlike the search
        /// URL it adds no fixed query flag.
        /// </summary>
        public const string SearchLongLatCarParkURL = "getlocation/?latitude={0}&longitude={1}&radius={2}";
        public const string ShortParkingTariffQuotePath = "tariff/gettariff";
        public const string TransactionType = "Transaction type";
        public const string ViewFavoritesCommand = "ViewFavoritesCommand";
        public const string ViewProfileCommand = "ViewProfileCommand";
        public const string WebToNative = "WebToNative";
        /// <summary>
        /// Same header names as Constants.HeaderResourceRefenceString and HeaderSessionKey.
        /// </summary>
        public const string XAccountRef = "X-Account-Ref";
        public const string XMPPSession = "X-Session-Token";
        /// <summary>
        /// BackText and OkText are lower-case words, unlike the capitalised button texts in
        /// Constants.
        /// </summary>
        public const string BackText = "back";
        public const string BarrierCheckInOutVCRelativePath = AppConstants.NAVIGATE_PARKQRPAGE;
        public const string HomeVCRelativePath = AppConstants.NAVIGATE_HOMEPAGE;
        public const string OkText = "okay";
        public const string PayNOWAuthorisationVCRelativePath = AppConstants.NAVIGATE_PARKINGSESSIONPAGE;
        /// <summary>
        /// A bare literal route, unlike its neighbouring relative paths, which alias AppConstants
        /// routes.
        /// </summary>
        public const string SetupFingerPrintVCRelativePath = "TouchIDLanding";
        public const string MapSearchVCRelativePath = AppConstants.NAVIGATE_HOMEPAGE;
        /// <summary>
        /// Its value equals its name, like the command parameters above, rather than aliasing the
        /// QR page route.
        /// </summary>
        public const string ParkQRVC = "ParkQRVC";
    }
}
