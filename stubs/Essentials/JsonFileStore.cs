// Stand-in for Xamarin.Essentials (private helper): the key/value file behind Preferences and
// SecureStorage. The whole file is read and rewritten on each call, under one lock per file, so
// a change made by another instance of the store (or by hand) is seen at the next call.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    internal sealed class JsonFileStore
    {
        private readonly string _fileName;
        private readonly object _gate = new object();

        internal JsonFileStore(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>Runs a read under the lock with the file's current contents.</summary>
        internal T Read<T>(Func<JObject, T> read)
        {
            lock (_gate)
                return read(Load(Path.Combine(DeviceSettings.DataDirectory(), _fileName)));
        }

        /// <summary>Runs a change under the lock; the file is rewritten when change returns true.</summary>
        internal T Change<T>(Func<JObject, (bool changed, T result)> change)
        {
            lock (_gate)
            {
                var path = Path.Combine(DeviceSettings.DataDirectory(), _fileName);
                var data = Load(path);
                var (changed, result) = change(data);
                if (changed)
                    Save(path, data);
                return result;
            }
        }

        private static JObject Load(string path)
        {
            if (!File.Exists(path))
                return new JObject();

            var text = File.ReadAllText(path, Encoding.UTF8);
            if (string.IsNullOrWhiteSpace(text))
                return new JObject();

            try
            {
                // Strings are kept as written: no date or number guessing on the way back.
                using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                    return JObject.Load(reader);
            }
            catch (JsonException e)
            {
                // A file that is not a JSON object cannot hold values; start afresh rather than
                // failing every later call, and say so.
                Console.Error.WriteLine($"[essentials] {path} is not a JSON object ({e.Message}); treating it as empty");
                return new JObject();
            }
        }

        private static void Save(string path, JObject data)
        {
            // Write a sibling file first and move it over, so a reader never sees half a file.
            var temp = path + ".tmp";
            File.WriteAllText(temp, data.ToString(Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(path))
                File.Replace(temp, path, null);
            else
                File.Move(temp, path);
        }
    }
}
