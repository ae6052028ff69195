// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Equipment type names a car park or session reports.
    /// </summary>
    public static class EquipmentTypes
    {
        public const string NORROVIOMonthlyParking = "Norrovio monthly parking";
        public const string NORROVIONcursions = "Norrovio ncursions";
        public const string PayMondoTicket = "Pay mondo ticket";
    }
}
