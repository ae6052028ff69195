// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// Short display texts and icon glyph names that the converters and models show.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Each name ending in Transparent except AutoDarkSymbolTransparent has a plain partner
        /// with the same stem, such as bus_symbol.png and bus_symbol_transparent.png, and each of
        /// the two points at its own image file.
        /// </summary>
        public const string AutoDarkSymbolTransparent = "auto_dark_symbol_transparent.png";
        /// <summary>
        /// AutoPay is the bare label, while EnableAutoPay reads AutoPay available.
        /// </summary>
        public const string AutoPay = "AutoPay";
        public const string BlankNone = "";
        public const string BlankNoneElectricVehicle = "";
        public const string BusSymbol = "bus_symbol.png";
        public const string BusSymbolTransparent = "bus_symbol_transparent.png";
        /// <summary>
        /// ClipperEquipmentDesc, Favourite, MonthlyParkingEquipmentDesc and Unfavourite come from
        /// AppConstants, so their values change with that class.
        /// </summary>
        public const string ClipperEquipmentDesc = Utilities.AppConstants.LABEL_EQUIPMENTTYPE_PD_NAME;
        public const string DashSymbol = "-";
        /// <summary>
        /// Each suffix begins with a space so it can follow a number directly: 3 with DaysSuffix
        /// gives 3 days, and 20 with MinutesSuffix gives 20 mins.
        /// </summary>
        public const string DaysSuffix = " days";
        public const string HoursSuffix = " hours";
        public const string MinutesSuffix = " mins";
        public const string DetailsButtonText = "Details";
        public const string DisabilityDarkSymbol = "disability_dark_symbol.png";
        public const string DisabilityDarkSymbolTransparent = "disability_dark_symbol_transparent.png";
        public const string DisabilityLower = "disability_lower.png";
        public const string DisabilitySmall = "disability_small.png";
        public const string ElectricVehicleLower = "electric_vehicle_lower.png";
        public const string ElectricVehicleSmall = "electric_vehicle_small.png";
        public const string EnableAutoPay = "AutoPay available";
        public const string EnablePayOnArrival = "Enable pay on arrival";
        public const string ExtendSession = "Extend session";
        public const string ExtendableSession = "Extendable session";
        public const string Favourite = Utilities.AppConstants.ICON_FAVOURITE_SELECTED;
        /// <summary>
        /// FreeRPGModeKey is a key and not display text, even though it sits among the texts.
        /// </summary>
        public const string FreeRPGModeKey = "FreeRPGModeKey";
        public const string GreyVipSymbol = "grey_vip_symbol.png";
        public const string HalfHoursDarkSymbol = "half_hours_dark_symbol.png";
        public const string HalfHoursDarkSymbolTransparent = "half_hours_dark_symbol_transparent.png";
        /// <summary>
        /// KmSuffix and MetreSuffix also start with a space: 1.2 gives 1.2 km and 300 gives 300 m.
        /// </summary>
        public const string KmSuffix = " km";
        public const string LBL_NoAction = "";
        public const string MaxDashSymbol = "Max 1 day";
        /// <summary>
        /// MaximumSpaceSymbol ends with a space so a value can follow it, as in Max 2 hours;
        /// MaxDashSymbol is a whole text with no placeholder.
        /// </summary>
        public const string MaximumSpaceSymbol = "Max ";
        public const string MetreSuffix = " m";
        public const string MonthlyParkingEquipmentDesc = Utilities.AppConstants.LABEL_EQUIPMENTTYPE_AUTOPAY_NAME;
        public const string NANoteMessage = "";
        public const string ParkingCreditSymbol = "parking_credit_symbol.png";
        public const string ParkingCreditSymbolTransparent = "parking_credit_symbol_transparent.png";
        public const string PayOnArrival = "Pay on arrival";
        public const string SpaceString = " ";
        public const string SwissSymbol = "swiss_symbol.png";
        public const string SwissSymbolTransparent = "swiss_symbol_transparent.png";
        public const string TimeIcon = "time_icon.png";
        public const string TimeIconTransparent = "time_icon_transparent.png";
        public const string Unfavourite = Utilities.AppConstants.ICON_FAVOURITE_UNSELECTED;
        public const string YellowVipSymbol = "yellow_vip_symbol.png";
        public const string EmptyString = "";
    }
}
