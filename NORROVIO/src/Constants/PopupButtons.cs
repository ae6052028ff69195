// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class PopupButtons
    {
        /// <summary>
        /// Each value is a separate literal, so code comparing a button string with these constants
        /// matches one entry only; Ok here has the same text as Resource.Ok but is a distinct
        /// constant.
        /// </summary>
        public const string AddVehicle = "Add vehicle";
        public const string AutoPayInfo = "Auto pay info";
        public const string CloseValidation = "Close validation";
        public const string CloseValidationTappedOutside = "Close validation tapped outside";
        public const string ConnectionRetry = "Connection retry";
        public const string Continue = "Continue";
        public const string Favorite = "Favorite";
        public const string LeavePage = "LeavePage";
        public const string Ok = "Ok";
        public const string RemainHere = "Remain here";
    }
}
