using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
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

        /// <summary>Posts the JSON to the server and returns its answer.</summary>
        public string Post(string path, string json)
        {
            using var http = new HttpClient();
            return http.PostAsync(BaseUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Registers a new account (password Parking123!) with the vehicle, and the card unless it is null.</summary>
        public (string Email, string CustomerId) NewAccount(string firstName, string vehicle, string card = "4111111111111111")
        {
            var email = firstName.ToLowerInvariant() + Guid.NewGuid().ToString("N").Substring(0, 8) + "@norrovio.test";
            var customer = JsonDocument.Parse(Post("customer/register", "{\"Email\":\"" + email + "\",\"Password\":\"Parking123!\",\"FirstName\":\"" + firstName + "\",\"VechileNo1\":\"" + vehicle + "\"}")).RootElement.GetProperty("CustomerId").GetString();
            if (card != null)
                Post("payment/card", "{\"customerId\":\"" + customer + "\",\"cardNumber\":\"" + card + "\",\"expiryDate\":\"12/30\"}");
            return (email, customer);
        }

        /// <summary>What a person does on the log-in page to sign the account in.</summary>
        public static string[] LogIn(string email) => new[] { "tap Log in", "type EmailEntry " + email, "type PasswordEntry Parking123!", "wait 2000" };

        /// <summary>
        /// Signs the account in, in central London, on the phone whose data folder is given (with a
        /// PIN already set up, the app goes to the map), then runs the commands.
        /// </summary>
        public string SignedIn(string email, string dataDir, params string[] commands) =>
            HostProcess.Run(null, dataDir, Settings(("NORROVIO_POSITION", "51.5074,-0.1278")), LogIn(email).Concat(commands).ToArray());

        public void Dispose() => server.Dispose();
    }
}
