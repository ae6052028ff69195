// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Image files of the map page's pin detail, by equipment type.
    /// </summary>
    public static class Icon
    {
        public const string BayList = "bay_list.png";
        public const string CarparkBay = "carpark_bay.png";
        public const string DestinationCarpark = "destination_carpark.png";
    }
}
