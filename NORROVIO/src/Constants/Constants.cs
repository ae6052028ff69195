// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// The app's shared constants: texts, keys and command parameters read by name across the
    /// view models, with the start-up page routes and resource literals nested in it.
    /// </summary>
    public static partial class Constants
    {
        /// <summary>
        /// The car park pages' command parameters.
        /// </summary>
        public static class CarParkListConstants
        {
            /// <summary>
            /// Reached from outside as Constants.CarParkListConstants.BACK; the nested class keeps
            /// it apart from the other Back texts.
            /// </summary>
            public const string BACK = "Back";
        }

        /// <summary>
        /// The duration and price page's command parameters and popup texts.
        /// </summary>
        public static class DurationPriceConstants
        {
            /// <summary>
            /// Inside DurationPriceConstants an unqualified OK means this "OK", not the outer
            /// Constants.OK, which is "Ok". Comparing strings with == is case-sensitive, so the two
            /// values are not equal.
            /// </summary>
            public const string OK = "OK";
            /// <summary>
            /// These three command parameters are upper-case keys whose value equals their name, so
            /// a parameter compared against them has to match exactly, underscores included.
            /// </summary>
            public const string SHOW_LIST = "SHOW_LIST";
            public const string CLOSE = "CLOSE";
            public const string BACK_BUTTON = "BACK_BUTTON";
            public const string BACKEND_NOT_REACHABLE = "This tariff is not available: the car park closes before it ends.";
            public const string SORRY_MESSAGE = "Sorry";
            public const string HOW_IS_IT_CALCULATED = "The price is the car park's tariff for the time you stay.";
            public const string HOW_IS_IT_CALCULATED_DETAIL = "How is it calculated?";
            public const string STAY_LONGER_SAVE_MORE = "Stay longer, save more";
            public const string YAY = "Yay! Your saver is applied to these prices.";
            public const string NO_INTERNET_FOUND = "No internet connection found.";
            public const string NO_TARIFFS_FOUND = "No tariffs found.";
            public const string TARIFFS_REFRESH_MESSAGE = "Tariffs refresh";
            public const string TARIFFS_REFRESH_DETAIL = "The tariffs could not be refreshed.";
        }

        /// <summary>
        /// The first pages App navigates to, appended to an absolute URI.
        /// </summary>
        public static class Urls
        {
            /// <summary>
            /// These aliases of AppConstants routes are consts, so their values are copied into the
            /// calling code at build time, and code built against an older value keeps it until it
            /// is rebuilt.
            /// </summary>
            public const string LandingPageView = Utilities.AppConstants.NAVIGATE_LOGINPAGE;
            public const string LoginView = Utilities.AppConstants.NAVIGATE_LOGINPINPAGE;
            public const string MasterPageView = Utilities.AppConstants.NAVIGATE_CHANGEPASSWORDPAGE;
            /// <summary>
            /// Unlike the three routes above, this one is a literal here, with its own leading
            /// slash.
            /// </summary>
            public const string SplashPageView = "/SplashScreen";
        }

        /// <summary>
        /// Nested two levels deep, so callers write Constants.Resources.ResourceLiterals.MenuHome.
        /// </summary>
        public static class Resources
        {
            public static class ResourceLiterals
            {
                /// <summary>
                /// The value equals the name, which suits it for lookups by key.
                /// </summary>
                public const string MenuHome = "MenuHome";
            }
        }
        /// <summary>
        /// The Get... members are methods, not consts, so each call returns its literal at run time
        /// and callers need no rebuild to pick up a change. Being methods, they cannot be case
        /// labels or attribute arguments. This path is relative, with no leading slash.
        /// </summary>
        public static string AppVersionCheck() => "features/appversion";
        public static string GetCloseText() => "Close";
        public static string GetCloseValidateAlert() => "Update required";
        /// <summary>
        /// Holds the media type in its standard lower-case form; APPLICATION_JSON below has a
        /// different case and a space instead of a slash, so the two are not interchangeable.
        /// </summary>
        public static string GetContentType() => "application/json";
        /// <summary>
        /// GetContinueText and GetLaterText return the same "Later" text, so both buttons read
        /// alike.
        /// </summary>
        public static string GetContinueText() => "Later";
        public static string GetHardCodingVersion() => "1.0.0";
        public static string GetLaterText() => "Later";
        /// <summary>
        /// Both version messages carry one {0} placeholder for string.Format, so
        /// string.Format(GetPreviousVersionMessage(), GetHardCodingVersion()) gives "Your version:
        /// 1.0.0".
        /// </summary>
        public static string GetLatestVersionMessage() => "Latest version: {0}";
        public static string GetPreviousVersionMessage() => "Your version: {0}";
        public static string GetPrimaryUpdateApp() => "UpdateApp";
        public static string GetPrimaryVersionUpdateMessage() => "A new version of the app is required. Please update it to carry on.";
        /// <summary>
        /// GetSecondaryUpdateApp and GetWarningMessage return the same text.
        /// </summary>
        public static string GetSecondaryUpdateApp() => "Update available";
        public static string GetSecondaryVersionUpdateMessage() => "A new version of the app is available.";
        public static string GetTextAlert() => "Alert";
        public static string GetTextOk() => "OK";
        public static string GetTextUpdate() => "Update";
        public static string GetWarningMessage() => "Update available";
        public const string MONTHLYPARKING = "MONTHLYPARKING";
        public const string NotificationNORROVIO = "NotificationNORROVIO";
        public const string IS_PAYMENT_SETUP_FOR_ACCOUNT = "IS_PAYMENT_SETUP_FOR_ACCOUNT";
        public const string Favorites = "Favorites";
        /// <summary>
        /// HeaderResourceRefenceString and MPP_RESOURCE_REFERENCE hold the same header name, and so
        /// do HeaderSessionKey and MPP_SESSION_TOKEN. NavigationConstants.XAccountRef and
        /// XMPPSession repeat both values, and changing one name's value leaves the others as they
        /// are. HTTP header names are case-insensitive on the wire.
        /// </summary>
        public const string HeaderResourceRefenceString = "X-Account-Ref";
        public const string HeaderSessionKey = "X-Session-Token";
        public const string ValidatingSetupPinHeader = "The PINs did not match. Enter the same PIN again.";
        public const string APPLICATION_JSON = "Application json";
        public const string AppAndroidPlatform = "Android";
        public const string AppiOSPlatform = "iOS";
        public const string BARRIER_OFFLINE_EXCEPTION = "Barrier offline exception";
        /// <summary>
        /// Same route as NavigationConstants.QRCodePage and BarrierCheckInOutVCRelativePath, since
        /// all three alias NAVIGATE_PARKQRPAGE.
        /// </summary>
        public const string BARRIER_SESSION_PAGE = Utilities.AppConstants.NAVIGATE_PARKQRPAGE;
        public const string BIOMETRIC_MESSAGE_CENTER_KEY = "BIOMETRIC_MESSAGE_CENTER_KEY";
        public const string HOME_LANDING_PAGE = Utilities.AppConstants.NAVIGATE_HOMEPAGE;
        public const string MPP_ACCOUNT = "CustomerDetails";
        public const string MPP_CLIENT_USER_ID_KEY = "ClientUserId";
        public const string MPP_CUSTOMER = "customer";
        public const string MPP_RESOURCE_REFERENCE = "X-Account-Ref";
        public const string MPP_SESSION_TOKEN = "X-Session-Token";
        public const string NO_CHANGE_EXCEPTION_CANCEL = "NO_CHANGE_EXCEPTION_CANCEL";
        public const string NUDGE_STATEMENT_PAGE = Utilities.AppConstants.NAVIGATE_LOGINPAGE;
        public const string PASSWORD_VALIDATION_CLOSE = "PASSWORD_VALIDATION_CLOSE";
        public const string PD_SESSION_PAGE = Utilities.AppConstants.NAVIGATE_PARKINGSESSIONPAGE;
        public const string PIN = "PIN";
        /// <summary>
        /// Key names for secure storage. SECURE_PROFILE_PIN_KEY is also reachable as
        /// DbKeys.SetupPin, which aliases it, and NORROVIOConstants.SecureStorageKey repeats the
        /// customer id, first name and session token keys with equal values.
        /// </summary>
        public const string SECURE_CUSTOMER_ID_KEY = "CustomerId";
        public const string SECURE_FIRST_NAME_KEY = "FirstName";
        public const string SECURE_PROFILE_PIN_KEY = "ProfilePin";
        public const string SECURE_RESOURCE_REFERENCE_KEY = "ResourceReference";
        public const string SECURE_SESSION_TOKEN_KEY = "SessionToken";
        /// <summary>
        /// "Verified" differs in case from MppAccountStateConstants.MPP_VERIFIED, which is
        /// "VERIFIED", so a case-sensitive comparison between the two is false.
        /// </summary>
        public const string SUPPRESSION_STATUS_ACTIVE = "Verified";
        public const string SUPPRESSION_STATUS_CLOSED = "Closed";
        public const string SUPPRESSION_STATUS_SUSPENDED = "Suspended";
        public const string TOUCH_ID_TAPPED_NOTIFIER = "TOUCH_ID_TAPPED_NOTIFIER";
        public const string TRY_AGAIN_NOTIFIER = "TRY_AGAIN_NOTIFIER";
        public const string USE_PIN_NOTIFIER = "USE_PIN_NOTIFIER";
        public const string VALIDATION_PIN_CLOSE = "VALIDATION_PIN_CLOSE";
        public const string CarParkKey = "CarParkKey";
        public const string FromTabSelectionKey = "FromTabSelectionKey";
        public const string GenerateCarParkBarcodeKey = "GenerateCarParkBarcodeKey";
        public const string LocationKeyUpdateWithValues = "alert_icon.png";
        public const string MapPageCategoryKey = "MapPageCategoryKey";
        public const string MapPageCategoryValue = "OnMarkerTap";
        public const string MapTabTitle = "Map";
        public const string MyCarParkNearBy = "My car park near by";
        public const string OffLine = "Offline";
        public const string Ok = "Ok";
        /// <summary>
        /// Aliases NavigationConstants.NavigationParameterKey, so both names give the string
        /// "NavigationParameterKey".
        /// </summary>
        public const string OpenSearchKey = Utilities.NavigationConstants.NavigationParameterKey;
        /// <summary>
        /// These two values contain a space and an '&amp;', so they would need escaping if placed
        /// in a URL query.
        /// </summary>
        public const string PayOnArrivalKey = "P&D";
        public const string QRCodeKey = "Ticketless ANPR";
        public const string Settings = "Settings";
        public const string CancelAlert = "Cancel";
        public const string CarPark = "Car park";
        public const string GetBaseUri = "";
        public const string GetMethodType = "Get method type";
        public const string NetworkErrorAlert = "Network error";
        public const string NetworkErrorImage = "No connection";
        public const string NoInternetMessage = "No internet";
        public const string NoVehicleRegisteredMessage = "No vehicle registered.";
        public const string NonEvCarPark = "Non ev car park";
        public const string ParkPayOnArrivalPage = Utilities.AppConstants.NAVIGATE_PARKINGDETAILPAGE;
        public const string ParkSearchPage = Utilities.AppConstants.NAVIGATE_AUTOPAYPAGE;
        public const string ResetEvent = "ResetEvent";
        public const string ReturnPressedEvent = "ReturnPressedEvent";
        public const string SearchEvent = "SearchEvent";
        public const string SelectOkEvent = "SelectOkEvent";
        /// <summary>
        /// eBus and eCarPark are second names for PayOnArrivalKey and QRCodeKey; as compile-time
        /// aliases they always hold the same values.
        /// </summary>
        public const string eBus = PayOnArrivalKey;
        public const string eCarPark = QRCodeKey;
        public const string NotificationColorResource = "NotificationColor";
        public const string BASIC_NAV = "Basic nav";
        public const string REFRESH_LOGO = "Refresh logo";
        public const string TOGGLE_NAV_ICON = "Toggle nav icon";
        /// <summary>
        /// Aliases AppConstants.MasterMenu_CustomerCategoryType rather than holding its own text.
        /// </summary>
        public const string AccountMenuState = Utilities.AppConstants.MasterMenu_CustomerCategoryType;
        /// <summary>
        /// Resolves to NavigationConstants.OkCommand, which is "OkCommand". That differs in case
        /// from OKCommand below, which is "OKCommand", so the two command parameters do not match
        /// each other.
        /// </summary>
        public const string AlertOKCommand = Utilities.NavigationConstants.OkCommand;
        public const string AlertTitle = "Alert";
        /// <summary>
        /// CANCEL and CancelAlert hold the same "Cancel" text.
        /// </summary>
        public const string CANCEL = "Cancel";
        public const string CancelCommand = "CancelCommand";
        public const string ChangePassword = "Change password";
        public const string ClearRetainView = "Clear retain view";
        public const string CloseAlertCommand = "CloseAlertCommand";
        public const string ConfirmNewPassword = "Confirm new password";
        public const string CurrentPassword = "Current password";
        public const string CurrentPasswordError = "The current password you entered is incorrect.";
        public const string CurrentPasswordShowHideCommand = "CurrentPasswordShowHideCommand";
        public const string Discard = "Discard";
        public const string DiscardChangesMessage = "Discard the changes you have made?";
        public const string DiscardChangesTitle = "Discard changes";
        public const string Error = "Error";
        public const string FacebookLink = "https://www.facebook.com/";
        /// <summary>
        /// Same value as MasterMenuState.None and MasterMenuVM.State.IDLE, since all three alias
        /// AppConstants.MasterMenu_NoAction.
        /// </summary>
        public const string ForYouMasterMenu = Utilities.AppConstants.MasterMenu_NoAction;
        /// <summary>
        /// HideText and ShowText are the two labels of a show/hide pair, the same pair the password
        /// ShowHide commands name.
        /// </summary>
        public const string HideText = "Hide";
        public const string IncorrectPasswordOKCommand = "IncorrectPasswordOKCommand";
        public const string KeepEditing = "Keep editing";
        public const string LoginCommand = "LoginCommand";
        public const string NavigateToMenuCommand = "NavigateToMenuCommand";
        public const string NewPassword = "New password";
        public const string NewPasswordAndConfirmPasswordDoNotMatch = "New password and confirm password do not match";
        public const string NewPasswordShowHideCommand = "NewPasswordShowHideCommand";
        /// <summary>
        /// Same "Ok" value as Ok above: two names for one text.
        /// </summary>
        public const string OK = "Ok";
        public const string OKCommand = "OKCommand";
        public const string OldAndNewPasswordCannotBeSame = "Old and new password cannot be the same.";
        public const string PNCRegularFont = "Pnc regular font";
        /// <summary>
        /// Holds the patch path "/Password" from YourDetailsPatchRequest, not display text, so it
        /// changes whenever PROFILE_PASSWORD does, after a rebuild.
        /// </summary>
        public const string Password = Utilities.NORROVIOConstants.YourDetailsPatchRequest.PROFILE_PASSWORD;
        public const string PasswordChangedOKCommand = "PasswordChangedOKCommand";
        public const string PasswordChangedSuccessfully = "Password changed successfully";
        public const string PasswordChangedTitle = "Password changed";
        public const string PaymentDetailRetainView = "Payment detail retain view";
        public const string PleaseEnterConfirmNewPassword = "Please confirm the new password.";
        public const string PleaseEnterCurrentPassword = "Please enter current password.";
        public const string PleaseEnterNewPassword = "Please enter new password.";
        public const string ResetPasswordHeader = "Reset password";
        public const string SESSION_TIMEOUT_ERROR = "Your password reset link has expired. Please request a new one.";
        public const string SaverIDAddNewSaverId = "SaverIDAddNewSaverId";
        public const string SaverIDDismissAction = "Saver id dismiss action";
        public const string SaverIDDismissInfo = "Saver id dismiss info";
        public const string SaverIDDismissInformation = "Saver id dismiss information";
        public const string SaverIDDismissPopLost = "Saver id dismiss pop lost";
        public const string SaverIDDismissPopNeedHelp = "Saver id dismiss pop need help";
        public const string SaverIDDismissVerification = "Saver id dismiss verification";
        public const string SaverIDGotoHelp = "Saver id goto help";
        public const string SaverIDGotoPolicy = "Saver id goto policy";
        public const string SaverIDLearnMore = "Saver id learn more";
        public const string SaverIDRemoveCommand = "SaverIDRemoveCommand";
        public const string SaverIDRetry = "Saver id retry";
        public const string SessionTimeoutOKCommand = "SessionTimeoutOKCommand";
        public const string ShowText = "Show";
        public const string TheNewPasswordYouHaveEnteredIsThesameAsYourOldOne = "The new password you have entered is the same as your old one.";
        public const string TikTokLink = "https://www.tiktok.com/";
        public const string TwitterLink = "https://twitter.com/";
        public const string ValidationAlertOKCommand = "ValidationAlertOKCommand";
        public const string WarningIcon = "Please check";
    }
}
