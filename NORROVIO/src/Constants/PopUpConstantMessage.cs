// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Popup texts of the edit-details page.
    /// </summary>
    public static class PopUpConstantMessage
    {
        public const string EMAILMANDATORY = "alert_icon.png";
    }
}
