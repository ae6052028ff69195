// generated-constants
namespace NORROVIO
{
    /// <summary>
    /// Short display texts and icon glyph names that the converters and models show.
    /// </summary>
    public static class Strings
    {
        public const string AutoDarkSymbolTransparent = "Auto dark symbol transparent";
        public const string AutoPay = "Auto pay";
        public const string BlankNone = "Blank none";
        public const string BlankNoneElectricVehicle = "Blank none electric vehicle";
        public const string BusSymbol = "bus_symbol.png";
        public const string BusSymbolTransparent = "Bus symbol transparent";
        public const string ClipperEquipmentDesc = "Clipper equipment";
        public const string DashSymbol = "-";
        public const string DaysSuffix = " days";
        public const string HoursSuffix = " hours";
        public const string MinutesSuffix = " mins";
        public const string DetailsButtonText = "Details";
        public const string DisabilityDarkSymbol = "disability_dark_symbol.png";
        public const string DisabilityDarkSymbolTransparent = "Disability dark symbol transparent";
        public const string DisabilityLower = "Disability lower";
        public const string DisabilitySmall = "Disability small";
        public const string ElectricVehicleLower = "Electric vehicle lower";
        public const string ElectricVehicleSmall = "Electric vehicle small";
        public const string EnableAutoPay = "Enable auto pay";
        public const string EnablePayOnArrival = "Enable pay on arrival";
        public const string ExtendSession = "Extend session";
        public const string ExtendableSession = "Extendable session";
        public const string Favourite = "Favourite";
        public const string FreeRPGModeKey = "FreeRPGModeKey";
        public const string GreyVipSymbol = "grey_vip_symbol.png";
        public const string HalfHoursDarkSymbol = "half_hours_dark_symbol.png";
        public const string HalfHoursDarkSymbolTransparent = "Half hours dark symbol transparent";
        public const string KmSuffix = " km";
        public const string LBL_NoAction = "";
        public const string MaxDashSymbol = "Max 1 day";
        public const string MaximumSpaceSymbol = "Max ";
        public const string MetreSuffix = " m";
        public const string MonthlyParkingEquipmentDesc = "Monthly parking equipment";
        public const string NANoteMessage = "";
        public const string ParkingCreditSymbol = "parking_credit_symbol.png";
        public const string ParkingCreditSymbolTransparent = "Parking credit symbol transparent";
        public const string PayOnArrival = "Pay on arrival";
        public const string SpaceString = " ";
        public const string SwissSymbol = "swiss_symbol.png";
        public const string SwissSymbolTransparent = "Swiss symbol transparent";
        public const string TimeIcon = "time_icon.png";
        public const string TimeIconTransparent = "Time icon transparent";
        public const string Unfavourite = "Unfavourite";
        public const string YellowVipSymbol = "yellow_vip_symbol.png";
        public const string EmptyString = "";
    }
}
