// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class PageNavigationConstants
    {
        public const string AddVehiclePage = AppConstants.NAVIGATE_ADDVEHICLEPAGE;
        public const string CarParkDetailPage = AppConstants.NAVIGATE_PARKINGDETAILPAGE;
        public const string EDITADDRESS = "Editaddress";
        public const string EDITAMOBILENUM = "Editamobilenum";
        public const string EDITEMAIL = "Editemail";
        public const string EDITNAME = "Editname";
    }
}
