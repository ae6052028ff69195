// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Routes of the login page.
    /// </summary>
    public static class NavigationPageConstants
    {
        public const string QRCodeLandingPage = AppConstants.NAVIGATE_PARKINGSESSIONPAGE;
        public const string _UnRegisteredGuestHome = AppConstants.NAVIGATE_HOMEPAGE;
    }
}
