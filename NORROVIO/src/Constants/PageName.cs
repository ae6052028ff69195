// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class PageName
    {
        /// <summary>
        /// Page aliases, each taking its value from an AppConstants navigation route.
        /// </summary>
        public const string AddCardPage = Utilities.AppConstants.NAVIGATE_PAYMENTMETHODPAGE;
        public const string AddVehiclePage = Utilities.AppConstants.NAVIGATE_ADDVEHICLEPAGE;
        public const string BookingPage = Utilities.AppConstants.NAVIGATE_PARKINGDETAILPAGE;
        public const string ChangePaymentPage = Utilities.AppConstants.NAVIGATE_CHANGEPAYMENTPAGE;
        /// <summary>
        /// Resolves to the same route as BookingPage, so both names open the parking detail page.
        /// </summary>
        public const string PayOnArrivalPage = Utilities.AppConstants.NAVIGATE_PARKINGDETAILPAGE;
    }
}
