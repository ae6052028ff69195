// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// The property names the parking choice pages raise.
    /// </summary>
    public static class CurrentPage
    {
        public static class Properties
        {
            public const string AutoPayEnabled = "Auto pay enabled";
            public const string IsFavorite = "Is favorite";
            public const string SelectedCarPark = "Selected car park.";
            public const string SelectedVehicleItem = "Selected vehicle item.";
            public const string VehicleList = "Vehicle list";
            public const string VehicleNo = "Vehicle no";
        }
    }
}
