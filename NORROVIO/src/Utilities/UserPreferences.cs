/*
 * Stores the show-QR-as-default flag through SettingHelper under key show_qr_default, returning
 * true when it is unset; ResetAll deletes that stored entry through the secure-store removal call.
 */
using NORROVIO.Helper;

namespace NORROVIO.Utilities
{
    public static class UserPreferences
    {
        private const string IdShowQRAsDefaultPage = "show_qr_default";
        private static readonly bool ShowQRAsDefaultPageDefault = true;

        public static bool ShowQRAsDefaultPage
        {
            get => SettingHelper.GetUserPreferenceOrDefault(IdShowQRAsDefaultPage, ShowQRAsDefaultPageDefault);
            set => SettingHelper.SetUserPreference(IdShowQRAsDefaultPage, value);
        }

        public static void ResetAll()
        {
            SettingHelper.RemoveSecureStore(IdShowQRAsDefaultPage);
        }
    }
}
