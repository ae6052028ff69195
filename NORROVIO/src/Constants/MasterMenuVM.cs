// generated-constants
namespace NORROVIO.ViewModels.Account
{
    /// <summary>
    /// States of the side menu a page leaves it in.
    /// </summary>
    public static class MasterMenuVM
    {
        public static class State
        {
            public const string IDLE = Utilities.AppConstants.MasterMenu_NoAction;
        }
    }
}
