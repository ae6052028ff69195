// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Command parameters of the login page's popups.
    /// </summary>
    public static class ApplicationCommands
    {
        /// <summary>
        /// Values equal their names except that an underscore in the name becomes a hyphen in the
        /// value, so CloseValidatorAlert_Offline holds CloseValidatorAlert-Offline; the two
        /// spellings are different strings.
        /// </summary>
        public const string CloseAccountClosedAlert = "CloseAccountClosedAlert";
        public const string CloseAccountClosedAlert_Offline = "CloseAccountClosedAlert-Offline";
        public const string CloseValidatorAlert = "CloseValidatorAlert";
        public const string CloseValidatorAlert_NetworkAlert = "CloseValidatorAlert-NetworkAlert";
        public const string CloseValidatorAlert_Offline = "CloseValidatorAlert-Offline";
        public const string GuestMode = "GuestMode";
        public const string OfflineMode = "OfflineMode";
    }
}
