using System;
using System.Collections.Generic;
using NORROVIO.Server;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The backend's stand-in on a free loopback port, with its own data folder, for the tests of
    /// one class (classes run side by side, each with its own server); the app reaches it through NORROVIO_API_URL.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly RunningServer server = BackendServer.Start("http://127.0.0.1:0", HostProcess.NewDataDir());

        public string BaseUrl => server.BaseUrl;

        public Dictionary<string, string> Settings(params (string Key, string Value)[] more)
        {
            var settings = new Dictionary<string, string> { ["NORROVIO_API_URL"] = BaseUrl };
            foreach (var (key, value) in more)
                settings[key] = value;
            return settings;
        }

        public void Dispose() => server.Dispose();
    }
}
