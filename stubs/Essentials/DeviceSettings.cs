// Stand-in for Xamarin.Essentials (private helper): where the phone's answers come from. Each
// answer is read from an environment variable at the moment it is asked for, so a test or the host
// program can change it in-process with Environment.SetEnvironmentVariable.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    internal static class DeviceSettings
    {
        /// <summary>The trimmed value of the variable, or null when unset or blank.</summary>
        internal static string Read(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return value.Trim();
        }

        /// <summary>The app's data folder (NORROVIO_DATA_DIR), created when missing.</summary>
        internal static string DataDirectory()
        {
            var dir = Read("NORROVIO_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "norrovio-data");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
