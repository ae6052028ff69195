// Stand-in for Xamarin.Essentials: Preferences, the app's small settings store. The app calls
// ContainsKey, Get(key, string.Empty), Get(key, bool), Set(key, string), Set(key, bool) and Remove.
// Values live in preferences.json in the app's data folder (NORROVIO_DATA_DIR), read and written
// on each call. Setting a string to null removes the key; a Get whose default is of another type
// than the stored value returns the default.
using System;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly JsonFileStore Store = new JsonFileStore("preferences.json");

        public static bool ContainsKey(string key)
        {
            CheckKey(key);
            return Store.Read(data => data.ContainsKey(key));
        }

        public static string Get(string key, string defaultValue)
        {
            CheckKey(key);
            return Store.Read(data =>
                data.TryGetValue(key, out var token) && token.Type == JTokenType.String
                    ? (string)token
                    : defaultValue);
        }

        public static bool Get(string key, bool defaultValue)
        {
            CheckKey(key);
            return Store.Read(data =>
                data.TryGetValue(key, out var token) && token.Type == JTokenType.Boolean
                    ? (bool)token
                    : defaultValue);
        }

        public static void Set(string key, string value)
        {
            CheckKey(key);
            if (value == null)
            {
                Remove(key);
                return;
            }
            Store.Change(data =>
            {
                data[key] = value;
                return (true, 0);
            });
        }

        public static void Set(string key, bool value)
        {
            CheckKey(key);
            Store.Change(data =>
            {
                data[key] = value;
                return (true, 0);
            });
        }

        public static void Remove(string key)
        {
            CheckKey(key);
            Store.Change(data => (data.Remove(key), 0));
        }

        private static void CheckKey(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
        }
    }
}
