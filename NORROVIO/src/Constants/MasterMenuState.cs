// generated-constants
namespace NORROVIO.Helper
{
    /// <summary>
    /// States of the side menu a page sets before it returns to the main page.
    /// </summary>
    public static class MasterMenuState
    {
        public const string GoBackParking = "Go back parking";
        public const string QuickPayment = "Quick payment";
        public const string None = Utilities.AppConstants.MasterMenu_NoAction;
    }
}
