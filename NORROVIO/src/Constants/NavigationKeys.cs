// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Routes the sign-in pages go to next, and navigation parameter keys.
    /// </summary>
    public static class NavigationKeys
    {
        public const string MasterHomeNoSessionPageNavigationPath = AppConstants.NAVIGATE_HOMEPAGE;
        public const string RegisterNavigationPath = "PersonalDetailPage";
        public const string RequirePINNavigationPath = "SetupPinPage";
        public const string StayPageNavigationPath = AppConstants.NAVIGATE_PARKQRPAGE;
        public const string QRType = "QRType";
    }
}
