/*
 * Covers the log-in page: the demo log-in, validation messages, password reset, registration,
 * guest entry, and a card added on the server's hosted page. Most tests send one chain of commands
 * to a single host run. The card test keeps a HostProcess.Session open so that it can post to the
 * server between commands. Steps joins a fixed prefix of commands with a test's own commands and
 * is also used by the other test classes.
 */
using Xunit;

namespace NORROVIO.Tests
{
    public class SignInTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The demo account's log-in with a wait for the server's answer; other classes add their
        /// own commands through Steps.
        /// </summary>
        internal static readonly string[] LogInAsDemo = { "tap Log in", "type EmailEntry demo@norrovio.test", "type PasswordEntry Parking123!", "wait 1500" };

        private readonly ServerFixture server;

        public SignInTests(ServerFixture server) => this.server = server;

        [Fact]
        public void LogInGoesOnToThePinSetUp()
        {
            // A fresh data folder has no PIN, so a successful log-in goes on to set one up.
            var output = HostProcess.Run(null, server.Settings(), Steps(LogInAsDemo, "show"));
            Assert.Contains("== SetupPinPage", output);
        }

        [Fact]
        public void LogInMistakesGetTheAppsMessages()
        {
            // The mistakes come in turn: an empty form, a malformed address, a missing password,
            // then a wrong password that only the server can reject. Each popup is closed with Got
            // it before the next mistake.
            var output = HostProcess.Run(null, server.Settings(),
                "tap Log in", "tap Log in", "show", "tap Got it",
                "type EmailEntry not-an-address", "tap Log in", "show", "tap Got it",
                "type EmailEntry demo@norrovio.test", "tap Log in", "show", "tap Got it",
                "type PasswordEntry wrong1", "wait 1500", "show");
            Assert.Contains("label: Please enter your e-mail address.", output);
            Assert.Contains("label: Please enter a valid e-mail address.", output);
            Assert.Contains("label: Please enter your password.", output);
            Assert.Contains("label: Something went wrong. Please try again.", output);
            // No dump may reach PIN set-up, since none of the attempts is a valid log-in.
            Assert.DoesNotContain("SetupPinPage", output);
        }

        [Fact]
        public void ForgotPasswordSendsTheResetAndConfirms()
        {
            // Tapped first with no address to get the validation popup, then with the demo address
            // to send the reset.
            var output = HostProcess.Run(null, server.Settings(),
                "tap Log in", "tap Forgot password?", "show", "tap Got it",
                "type EmailEntry demo@norrovio.test", "tap Forgot password?", "wait 1500", "show");
            Assert.Contains("label: Please enter your e-mail address.", output);
            Assert.Contains("label: We have sent you an e-mail with a link to reset your password.", output);
        }

        [Fact]
        public void RegisteredAccountCanLogIn()
        {
            var email = "reg" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            // First submits the empty form for the first-name popup, then opens the terms and
            // privacy pages, then fills in the fields. The saver id with a hyphen is refused and
            // the one without it is accepted.
            var registration = HostProcess.Run(null, server.Settings(("NORROVIO_POSITION", "51.5074,-0.1278")),
                "tap Log in", "tap Register", "tap Register", "show", "tap OK",
                "tap Terms and conditions", "wait 1000", "tap Done", "tap Privacy policy", "wait 1000", "tap Done",
                "pick title 0", "type firstName Jane", "type lastName Doe", "pick gender 0",
                "type email " + email, "type mobile 07123456789", "type password Secret123", "type vehicle AB12CDE",
                "toggle saverYes", "type SaverIdEntry SAVE-10", "tap Enter saver id.", "show", "tap OK",
                "type SaverIdEntry SAVE10", "tap Enter saver id.", "wait 1000", "show", "tap OK",
                "toggle marketingNo", "tap Register", "wait 2000", "show");
            Assert.Contains("label: Please enter first name.", registration);
            Assert.Contains("label: A saver id has letters and numbers only.", registration);
            Assert.Contains("label: Your saver id has been added.", registration);
            // The form check's, the terms' and the privacy policy's popups are closed by their buttons.
            Assert.StartsWith("== MapPage", registration.Substring(registration.LastIndexOf("== ")));
            Assert.DoesNotContain("-- popup", registration.Substring(registration.LastIndexOf("== ")));

            // Logs in on a fresh folder so nothing stored by the registration run is reused.
            var phone = HostProcess.NewDataDir();
            var logIn = HostProcess.Run(null, phone, server.Settings(), "tap Log in", "type EmailEntry " + email, "type PasswordEntry Secret123", "wait 1500", "show");
            Assert.Contains("== SetupPinPage", logIn);
            // The account details stored after log-in must hold the registered vehicle and must
            // not contain BLANK_SPACE in any letter case.
            var account = System.IO.File.ReadAllText(System.IO.Path.Combine(phone, "securestorage.json"));
            Assert.Contains("AB12CDE", account);
            Assert.DoesNotContain("BLANK_SPACE", account.ToUpperInvariant());
        }

        [Fact]
        public void GuestGoesOnToTheMap()
        {
            var output = HostProcess.Run(null, server.Settings(("NORROVIO_POSITION", "51.5074,-0.1278")), "tap Continue as guest", "wait 2000", "show");
            Assert.Contains("== MapPage: Find a car park", output);
        }

        [Fact]
        public void CardAddedOnTheHostedPageReachesTheApp()
        {
            // Kept running so the hosted page stays open while the test acts on the server.
            using var phone = new HostProcess.Session(null, server.Settings(("NORROVIO_POSITION", "51.5074,-0.1278")));
            phone.Run(HomeTests.RegisterAndReachHome("tap Menu", "pick MainMenuListView 1", "pick BarrierDetailListView 0", "tap Go to setup", "wait 1000"));
            // Shows the payment page, sends "web error", then shows it again; the page address is
            // read from the printed "web: " line.
            var page = phone.Run("show", "web error", "show");
            Assert.Contains("== PaymentMethodPage", page);
            // Takes the first run of non-space characters after "web: " as the page's address; its
            // customerId query value picks the account for the card.
            var url = System.Text.RegularExpressions.Regex.Match(page, @"web: (\S+)").Groups[1].Value;
            var customerId = System.Web.HttpUtility.ParseQueryString(new System.Uri(url).Query)["customerId"];

            using (var http = new System.Net.Http.HttpClient())
            {
                // Posting the card to the server does what a person would do on the hosted page.
                var added = http.PostAsync(server.BaseUrl + "payment/card", new System.Net.Http.StringContent(
                    "{\"customerId\":\"" + customerId + "\",\"cardNumber\":\"4111111111111111\",\"expiryDate\":\"12/30\"}", System.Text.Encoding.UTF8, "application/json")).Result;
                Assert.True(added.IsSuccessStatusCode);
            }
            // "web true" is sent before the barrier detail is opened again, and that detail must
            // no longer ask for a card.
            var after = phone.Run("web true", "wait 1000", "tap Menu", "pick MainMenuListView 1", "pick BarrierDetailListView 0", "wait 500", "show");
            // Both dumps in page must be the payment page: the one before "web error" and the one
            // after it.
            Assert.Equal(2, page.Split("== PaymentMethodPage").Length - 1);
            Assert.DoesNotContain("Please add a payment card first.", after);
        }

        /// <summary>
        /// Copies first and then the items of then into a new array; neither input changes, and an
        /// empty then yields a copy of first.
        /// </summary>
        internal static string[] Steps(string[] first, params string[] then)
        {
            var all = new string[first.Length + then.Length];
            first.CopyTo(all, 0);
            then.CopyTo(all, first.Length);
            return all;
        }
    }
}
