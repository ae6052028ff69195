// generated-constants
namespace NORROVIO.ViewModels.Account.Personal
{
    /// <summary>
    /// States the side menu is put in when a page is left.
    /// </summary>
    public static class MenuStateEnum
    {
        public const string hide = "Hide";
    }
}
