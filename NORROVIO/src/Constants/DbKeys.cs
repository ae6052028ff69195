// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys of the PIN, the customer QR and the first-start flags in storage.
    /// </summary>
    public static class DbKeys
    {
        public const string IsFirstTime = "IsFirstTime";
        public const string IsUserPressedBack = "IsUserPressedBack";
        public const string SetupPin = NORROVIO.Constants.SECURE_PROFILE_PIN_KEY;
        public const string Username = "Username";
        public const string CustomerQrKey = "CustomerQrKey";
    }
}
