// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class AlertError
    {
        public const string NoInternetConnection = "No internet connection.";
    }
}
