// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class StringConstants
    {
        public const string IsFromAutoPay = "Is from auto pay";
        public const string IsFromWhere = "Is from where";
        public const string IsMultipleVRNKey = "IsMultipleVRNKey";
        public const string VehicleListKey = "Vehicles";
    }
}
