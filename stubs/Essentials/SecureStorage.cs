// Stand-in for Xamarin.Essentials: SecureStorage, where the app keeps its PIN, session flags and
// last location (SettingHelper: GetAsync, SetAsync, Remove, RemoveAll; LoginPageViewModel's
// remember-me flag). Values live in securestorage.json in the app's data folder
// (NORROVIO_DATA_DIR), separate from preferences.json and read and written on each call.
// GetAsync answers null for a key that is not there.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly JsonFileStore Store = new JsonFileStore("securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            CheckKey(key);
            return Task.FromResult(Store.Read(data =>
                data.TryGetValue(key, out var token) && token.Type == JTokenType.String
                    ? (string)token
                    : null));
        }

        public static Task SetAsync(string key, string value)
        {
            CheckKey(key);
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            Store.Change(data =>
            {
                data[key] = value;
                return (true, 0);
            });
            return Task.CompletedTask;
        }

        /// <summary>Removes the key; true when it was there.</summary>
        public static bool Remove(string key)
        {
            CheckKey(key);
            return Store.Change(data =>
            {
                var removed = data.Remove(key);
                return (removed, removed);
            });
        }

        public static void RemoveAll()
        {
            Store.Change(data =>
            {
                var had = data.Count > 0;
                data.RemoveAll();
                return (had, 0);
            });
        }

        private static void CheckKey(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
        }
    }
}
