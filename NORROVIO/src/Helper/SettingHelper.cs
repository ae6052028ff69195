/*
 * Wraps Xamarin.Essentials SecureStorage, Preferences and Connectivity behind static helpers.
 * Secure-storage calls catch every exception, report it to App Center Crashes and fall back to an
 * empty string, the caller's default or false, so callers never see a throw. Preference reads
 * check that the key exists before reading, and no state is kept outside the platform stores.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;

namespace NORROVIO.Helper
{
    public class SettingHelper
    {
        public static async Task<string> GetSecureStorageValue(string key)
        {
            try
            {
                var value = await SecureStorage.GetAsync(key);
                if (!string.IsNullOrEmpty(value))
                    return value;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Missing values, empty values and caught exceptions all end here, so a caller cannot
            // tell a missing key from a failed read.
            return string.Empty;
        }

        public static async Task<string> GetSecureStorageValueOrDefault(string key, string defaultValue)
        {
            try
            {
                var value = await SecureStorage.GetAsync(key);
                if (!string.IsNullOrEmpty(value))
                    return await SecureStorage.GetAsync(key);
                else
                    return defaultValue;

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return defaultValue;
        }

        public static async Task<bool> GetSecureStorageState(string key)
        {
            try
            {
                var value = await SecureStorage.GetAsync(key);
                if (!string.IsNullOrEmpty(value))
                {
                    // TryParse accepts only "true" or "false", ignoring case; any other text, such
                    // as "yes", leaves result false. That false is returned directly and never
                    // reaches the notification default below.
                    bool.TryParse(await SecureStorage.GetAsync(key), out var result);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            // Missing, empty or unreadable values give false, except for
            // Constants.NotificationNORROVIO, which gives true. That setting therefore reads as on
            // until a value is stored.
            if (key == Constants.NotificationNORROVIO)
                return true;

            return false;
        }

        public static void RemoveSecureStore(string key)
        {
            try
            {
                SecureStorage.Remove(key);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public static void RemoveAllSecureStore()
        {
            try
            {
                SecureStorage.RemoveAll();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public static async Task StoreSecureStorageAsync(string key, string value)
        {
            try
            {
                await SecureStorage.SetAsync(key, value);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public static bool GetPreferenceStorageState(string key, bool defaultValue)
        {
            // When the key is absent, the caller's defaultValue is returned directly.
            // GetUserPreferenceOrDefault below follows the same steps.
            if (Preferences.ContainsKey(key))
                return Preferences.Get(key, defaultValue);

            return defaultValue;
        }

        public static bool GetUserPreferenceOrDefault(string key, bool defaultValue)
        {
            if (Preferences.ContainsKey(key))
                return Preferences.Get(key, defaultValue);

            return defaultValue;
        }

        public static void SetUserPreference(string key, bool preference)
        {
            try
            {
                Preferences.Set(key, preference);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public static bool IsConnected()
        {
            // Only NetworkAccess.Internet counts as connected; ConstrainedInternet, Local and
            // every other state return false.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return true;

            return false;
        }
    }
}
