// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// The texts BaseViewModel shows in its alerts.
    /// </summary>
    public static class Resource
    {
        /// <summary>
        /// These are const fields, so their text is copied into every place that uses them at build
        /// time; an edit shows up only once those users are rebuilt.
        /// </summary>
        public const string ActionNow = "Action now";
        /// <summary>
        /// Several constants whose names end in Title hold full sentences (AutoPayDisabledTitle,
        /// EnableAutoPayTitle, FavoriteReachingLimitTitle), while DisableAutoPayTitle and
        /// SetupAutoPay hold short labels, so pick a constant by its text and not by its name.
        /// </summary>
        public const string AutoPayDisabledTitle = "Your card has expired, so AutoPay can't be turned on. Please update your card.";
        public const string CANCEL = "Retry";
        /// <summary>
        /// Cancel, CreateAccount, Favorites, LogInC, MyAccount, MyHistory, MyVehicles, NotNow,
        /// ScanPay and ViewFavorites take their values from NavigationConstants, so their text
        /// changes with that class and not here.
        /// </summary>
        public const string Cancel = NavigationConstants.CancelCommand;
        public const string Close = "Close";
        public const string CreateAccount = NavigationConstants.CreateAccountCommand;
        public const string DisableAutoPayTitle = "Disable auto pay";
        public const string DisableExpiredCardTitle = "Disable expired card";
        public const string Done = "Done";
        public const string EnableAutoPayTitle = "To turn on AutoPay, add a payment card first.";
        public const string EnableVRMInUse = "This vehicle is already on AutoPay on another account.";
        public const string EnterMoreInfo = "Enter more info.";
        public const string Error = "error_icon.png";
        public const string FavoriteReachingLimitDesc = "My favourites";
        /// <summary>
        /// The number five exists only inside this text, so a favourites limit kept anywhere else
        /// does not change this message and the two must be edited together.
        /// </summary>
        public const string FavoriteReachingLimitTitle = "You can keep up to 5 favourite car parks. Remove one to add another.";
        public const string Favorites = NavigationConstants.FavoritesCommand;
        public const string FindParking = "Parking history";
        public const string GotIt = "Got it";
        public const string GuestMode = "This is not available to guests. Log in or create an account to use it.";
        public const string GuestModeMessage = "Create an account";
        public const string LearnMoreAutoPay = "auto_pay_icon.png";
        public const string LogInC = NavigationConstants.LogInOrCreateAnAccountCommand;
        public const string MyAccount = NavigationConstants.MyAccountCommand;
        public const string MyHistory = NavigationConstants.MyHistoryCommand;
        public const string MyVehicles = NavigationConstants.MyVehiclesCommand;
        public const string NORROVIOTermsAndConditions = "Norrovio terms and conditions";
        public const string NoConnectivity = "No internet connection. Please check it and try again.";
        public const string NoPaymentInfoTile = "You have no payment card yet. Please add one.";
        public const string NoSelectedVehicle = "Please choose a vehicle.";
        public const string NotNow = NavigationConstants.NotNowCommand;
        /// <summary>
        /// Ok has the same text as PopupButtons.Ok, but the two are separate constants, so changing
        /// one leaves the other as it is.
        /// </summary>
        public const string Ok = "Ok";
        public const string ParkingSessionsUnavailable = "Your parking sessions could not be loaded. Please try again.";
        public const string PrivacyPolicy = "Privacy policy";
        public const string Retry = "Cancel";
        public const string ScanPay = NavigationConstants.ScanPayCommand;
        public const string SetupAutoPay = "Setup auto pay";
        public const string ViewFavorites = NavigationConstants.ViewFavoritesCommand;
        public const string ViewParking = "View parking";
        public const string Whoops = "Whoops";
    }
}
