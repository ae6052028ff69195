// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys the app sends to the car park search.
    /// </summary>
    public static class AppSettingsManager
    {
        public const string CarParkAPIKey = "CarParkAPIKey";
    }
}
