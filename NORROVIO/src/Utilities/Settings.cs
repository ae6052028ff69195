/*
 * Reads and writes the show-QR-as-default flag through SettingHelper under key show_qr_default,
 * falling back to false when nothing is stored; UserPreferences uses the same key with default
 * true.
 */
using NORROVIO.Helper;

namespace NORROVIO.Utilities
{
    public static class Settings
    {
        private const string IdShowQRAsDefaultPage = "show_qr_default";
        private static readonly bool ShowQRAsDefaultPageDefault = false;

        public static bool ShowQRAsDefaultPage
        {
            get => SettingHelper.GetUserPreferenceOrDefault(IdShowQRAsDefaultPage, ShowQRAsDefaultPageDefault);
            set => SettingHelper.SetUserPreference(IdShowQRAsDefaultPage, value);
        }
    }
}
