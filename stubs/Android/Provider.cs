// Stand-in for Mono.Android's Android.Provider.Settings: the phone's system settings the app reads
// and writes (screen brightness and its mode, kept in memory from the phone's defaults: level 128
// of 255, automatic mode on), whether the app may write them (Settings.System.CanWrite answers from
// NORROVIO_WRITE_SETTINGS: "denied" = no, anything else = yes, read at each call), and the action
// names of the system's settings screens (another app: starting one only prints it). A written
// setting is printed: "[android] setting <name> = <value>".
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageWriteSettings = "android.settings.action.MANAGE_WRITE_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class System
        {
            public const string ScreenBrightness = "screen_brightness";
            public const string ScreenBrightnessMode = "screen_brightness_mode";

            private static readonly Dictionary<string, int> Values = new Dictionary<string, int>
            {
                [ScreenBrightness] = 128,
                [ScreenBrightnessMode] = 1,
            };

            public static int GetInt(ContentResolver cr, string name)
            {
                lock (Values)
                {
                    if (Values.TryGetValue(name, out var value))
                        return value;
                }
                throw new SettingNotFoundException(name);
            }

            /// <summary>Writes the setting; without the write-settings grant it throws SecurityException, as Android does.</summary>
            public static bool PutInt(ContentResolver cr, string name, int value)
            {
                if (!CanWrite(Application.Context))
                    throw new Java.Lang.SecurityException("The app is not allowed to modify system settings.");
                lock (Values)
                    Values[name] = value;
                global::System.Console.Out.WriteLine($"[android] setting {name} = {value}");
                return true;
            }

            public static bool CanWrite(Context context)
            {
                var setting = global::System.Environment.GetEnvironmentVariable("NORROVIO_WRITE_SETTINGS");
                return !string.Equals(setting?.Trim(), "denied", global::System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public class SettingNotFoundException : Java.Lang.Throwable
        {
            public SettingNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
