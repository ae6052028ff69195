// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, statuses, routes and texts of the parking sessions page.
    /// </summary>
    public static class ConstantValues
    {
        public const string ANPR = "ANPR";
        public const string ANPR_AND_PAYMENT = "ANPR_AND_PAYMENT";
        public const string ActionNowCommand = "ActionNowCommand";
        public const string ActiveTab = "ActiveTab";
        /// <summary>
        /// These two take their values from AppResources and Resource constants, so a change there
        /// changes the commands here once rebuilt.
        /// </summary>
        public const string AlertCancelCommand = AppResources.CancelCommandParameter;
        public const string AlertOkCommand = Resource.GotIt;
        public const string AlertRetryCommand = "AlertRetryCommand";
        public const string EmptyString = "";
        public const string ExpiredTab = "ExpiredTab";
        public const string ExtendLabelText = "Extend";
        /// <summary>
        /// Two failed-continued statuses exist as different strings: FAILED_CONTINUED_PAYMENT here
        /// and PAYMENT_FAILED_CONTINUED in ParkingSessionFailedContinued.
        /// </summary>
        public const string FailedContinuedPayment = "FAILED_CONTINUED_PAYMENT";
        public const string FailedPayment = "FAILED_PAYMENT";
        public const string ManageVechiclePageOkButtonTitle = "ManageVechiclePageOkButtonTitle";
        /// <summary>
        /// A route from AppConstants, fixed into each using file when it is compiled.
        /// </summary>
        public const string MyParkingSessionPage = AppConstants.NAVIGATE_PARKINGSESSIONPAGE;
        public const string MyParkingSessionPageKey = "MyParkingSessionPageKey";
        public const string MyParkingSessionsResourceKey = "MyParkingSessionsResourceKey";
        public const string NavigatePageKey = "NavigatePageKey";
        public const string ParkSessionLabel = "Park";
        public const string Parking = "Parking";
        /// <summary>
        /// Same value as AppStrings.ActiveType and AppStrings.SessionIn.
        /// </summary>
        public const string ParkingSessionAuthorised = "Active";
        /// <summary>
        /// Taken from NavigationConstants.FailedPaymentStatus, the same value
        /// StatusToFailedPaymentBoolConverter compares against ignoring case, so the converter and
        /// this status stay in step.
        /// </summary>
        public const string ParkingSessionFailed = NavigationConstants.FailedPaymentStatus;
        public const string ParkingSessionFailedContinued = "PAYMENT_FAILED_CONTINUED";
        public const string ParkingSessionSuccessFul = "SUCCESSFUL";
        public const string ParkingSessionsPageKey = "ParkingSessionsPageKey";
        public const string RefreshHome = "RefreshHome";
        public const string Success = "Expired";
        /// <summary>
        /// Same route as AppStrings.ParkingDetailsPage, as both come from
        /// AppConstants.NAVIGATE_PARKINGDETAILPAGE.
        /// </summary>
        public const string UserRoutExtendPage = AppConstants.NAVIGATE_PARKINGDETAILPAGE;
    }
}
