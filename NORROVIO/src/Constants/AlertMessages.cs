// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class AlertMessages
    {
        public const string AutoPayMessage = "AutoPay pays for your parking when your vehicle leaves an AutoPay car park.";
        public const string ErrorMessage = "Error";
        public const string InformationTitle = "Information";
        public const string NotNow = "Not now";
        public const string VehicleNoErrorMsg = "Please enter a valid vehicle registration.";
    }
}
