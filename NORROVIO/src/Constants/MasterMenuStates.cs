// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// States of the side menu after sign-in.
    /// </summary>
    public static class MasterMenuStates
    {
        public const string QRMenuState = "Qr menu state";
    }
}
