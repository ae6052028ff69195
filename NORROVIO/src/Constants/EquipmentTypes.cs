// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Equipment type names a car park or session reports.
    /// </summary>
    public static class EquipmentTypes
    {
        public const string NORROVIOMonthlyParking = AppConstants.FLAG_EQUIPMENTTYPE_AUTOPAY;
        public const string NORROVIONcursions = AppConstants.FLAG_EQUIPMENTTYPE_BARRIER;
        public const string PayMondoTicket = AppConstants.FLAG_EQUIPMENTTYPE_PD;
    }
}
