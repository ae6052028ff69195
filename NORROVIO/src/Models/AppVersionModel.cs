/*
 * Per-platform app release data, nested as platform, then ios or android, each with the latest
 * version string and three dates.
 */
using System;

namespace NORROVIO.Models
{
    public class AppVersionModel
    {
        public Platform platform { get; set; }
    }

    public class Platform
    {
        public Ios ios { get; set; }
        public Android android { get; set; }
    }

    public class Ios
    {
        public string latestVersion { get; set; }
        public DateTime releaseDate { get; set; }
        public DateTime warningDate { get; set; }
        /// <summary>
        /// These dates are non-nullable, so an absent key leaves DateTime.MinValue.
        /// </summary>
        public DateTime forcedUpdate { get; set; }
    }

    public class Android
    {
        public string latestVersion { get; set; }
        public DateTime releaseDate { get; set; }
        public DateTime warningDate { get; set; }
        public DateTime forcedUpdate { get; set; }
    }
}
