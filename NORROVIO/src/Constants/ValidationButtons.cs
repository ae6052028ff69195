// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, routes and texts of the parking choice pages.
    /// </summary>
    public static class ValidationButtons
    {
        public const string TryAgainButtonTitle = "TryAgainButtonTitle";
    }
}
