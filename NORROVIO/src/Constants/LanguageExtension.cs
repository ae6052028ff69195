// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Texts of the parking sessions page.
    /// </summary>
    public static class LanguageExtension
    {
        public const string ActiveParkingSessionNotExist = "You have no failed parking sessions.";
        /// <summary>
        /// "OK" in capitals, unlike Constants.OK ("Ok"), so the two do not compare equal with ==.
        /// </summary>
        public const string AlertMessageOkBtnTitle = "OK";
        public const string AlertPopupMsg = NavigationConstants.HomeMainPage;
        public const string ExpiredParkingSessionExist = "You have no current or recent parking sessions.";
        public const string NewParkingSessionBtnText = "Start a new parking session";
        /// <summary>
        /// Aliases Strings.DetailsButtonText, which has to be a const for this line to compile; its
        /// value is fixed into this constant at build time.
        /// </summary>
        public const string ParkingSessionDetailBtnText = Strings.DetailsButtonText;
        public const string ParkingSessionSessionExpired = "Expired";
        /// <summary>
        /// Together with ParkingSessionDetailBtnText above, this gives the two labels of the
        /// details button.
        /// </summary>
        public const string ParkingSessionsHideDetailBtnText = "Hide details";
    }
}
