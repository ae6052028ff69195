// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys of navigation parameters between the PIN and QR pages.
    /// </summary>
    public static class ParameterKeys
    {
        public const string SetupPin = AppResources.NavigationSetupPin;
        public const string ComingFrom = "ComingFrom";
    }
}
