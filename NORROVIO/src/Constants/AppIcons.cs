// generated-constants
namespace NORROVIO.Views
{
    /// <summary>
    /// Icons of the about pages' alerts.
    /// </summary>
    public static class AppIcons
    {
        public const string RedBorderTickIcon = "OK";
    }
}
