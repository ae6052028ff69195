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
            /// <summary>
            /// nameof makes each value equal to its own name, so AutoPayEnabled is
            /// "AutoPayEnabled", and renaming a constant renames the string that property-change
            /// listeners compare against.
            /// </summary>
            public const string AutoPayEnabled = nameof(AutoPayEnabled);
            public const string IsFavorite = nameof(IsFavorite);
            public const string SelectedCarPark = nameof(SelectedCarPark);
            public const string SelectedVehicleItem = nameof(SelectedVehicleItem);
            public const string VehicleList = nameof(VehicleList);
            public const string VehicleNo = nameof(VehicleNo);
        }
    }
}
