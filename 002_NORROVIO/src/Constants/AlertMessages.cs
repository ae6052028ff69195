// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class AlertMessages
    {
        public const string AutoPayMessage = "Auto pay";
        public const string ErrorMessage = "Error";
        public const string InformationTitle = "Information";
        public const string NotNow = "Not now";
        public const string VehicleNoErrorMsg = "Vehicle no error";
    }
}
