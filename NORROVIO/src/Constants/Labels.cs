// generated-constants
namespace NORROVIO.Translate
{
    /// <summary>
    /// The texts of the vehicle list page.
    /// </summary>
    public static class Labels
    {
        public const string MY_VEHICLE = "My vehicles";
        public const string DEFAULT_VEHICLE = "Default vehicle";
        public const string AUTO_PAY = "AutoPay";
        public const string REMOVE = "Remove";
        public const string ADD_VEHICLE = "Add another vehicle";
    }
}
