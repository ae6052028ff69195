/*
 * Runs the app through HostProcess against the fixture's server and checks the home menu flows:
 * moving between menu details, logging out, switching user, closing an account and what a guest
 * may not do. Most tests sign in on a phone folder with a PIN already set, send a chain of
 * commands and then read the printed dumps. In those dumps each "show" prints a block that starts
 * with "== " and the page name. After a sign-out, a second run on the same folder checks that the
 * next start asks for the email.
 */
using System;
using Xunit;

namespace NORROVIO.Tests
{
    public class HomeTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public HomeTests(ServerFixture server) => this.server = server;

        /// <summary>
        /// Passed as an extra setting so the app has a position to use when it reaches the map.
        /// </summary>
        private (string Key, string Value) London => ("NORROVIO_POSITION", "51.5074,-0.1278");

        /// <summary>Registers a new account from the login page; the app then shows home (the map).</summary>
        internal static string[] RegisterAndReachHome(params string[] then) => SignInTests.Steps(new[]
        {
            "tap Log in", "tap Register", "pick title 0", "type firstName Jane", "type lastName Doe", "pick gender 0",
            "type email home" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com", "type mobile 07123456789",
            "type password Secret123", "type vehicle AB12CDE", "toggle saverNo", "toggle marketingNo", "tap Register", "wait 2000",
        }, then);

        [Fact]
        public void MenuEntryChangesTheDetailAndLogOutReturnsToLogIn()
        {
            var phone = HostProcess.PhoneWithPin();
            var output = server.SignedIn(server.NewAccount("Lou", "LO12GOU").Email, phone,
                "show", "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 2", "pick PaymentDetailListView 0", "show",
                "tap Menu", "tap Back", "pick AccountMenuListView 0", "pick PersonalDetailListView 2", "show");
            // Splitting on the map header gives one more piece than there are matches, so Length -
            // 1 counts them; 2 means exactly two of the dumps were the map.
            Assert.Equal(2, output.Split("== MapPage: Find a car park").Length - 1);
            // Only the last dump's page is checked: after the final step the app must be back on
            // the log-in page.
            Assert.EndsWith("== LoginPage", FirstLineOfLastShow(output));
            NextStartAsksForTheEmail(phone);
        }

        /// <summary>
        /// A new process on the same data folder, with no link; LoginPage without LoginPinPage
        /// shows the app no longer offers the PIN log-in on that phone.
        /// </summary>
        private void NextStartAsksForTheEmail(string phone)
        {
            var nextStart = HostProcess.Run(null, phone, server.Settings(), "show");
            Assert.Contains("== LoginPage", nextStart);
            Assert.DoesNotContain("LoginPinPage", nextStart);
        }

        [Fact]
        public void SwitchUserAsksThenClearsTheUser()
        {
            var phone = HostProcess.PhoneWithPin();
            var output = server.SignedIn(server.NewAccount("Jane", "JA12NEE").Email, phone,
                "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 4", "show", "tap Stay",
                "pick AccountMenuListView 4", "tap Yes", "show");
            // The question names the account's first name as NewAccount registered it.
            Assert.Contains("You are signed in as Jane. Do you want to switch user?", output);
            Assert.EndsWith("== LoginPage", FirstLineOfLastShow(output));
            NextStartAsksForTheEmail(phone);
        }

        [Fact]
        public void CloseAccountIsConfirmedAndTheServerClosesIt()
        {
            // An eight-character random suffix keeps the address unique on a server shared by the
            // class's tests.
            var email = "close" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var steps = RegisterAndReachHome("tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 0", "pick PersonalDetailListView 1", "show", "tap No",
                "pick PersonalDetailListView 1", "tap Yes", "wait 1000", "show");
            // Index 6 is the "type email" step in RegisterAndReachHome's list, so replacing it
            // lets the test know the address it logs in with later; reordering that list would
            // break this.
            steps[6] = "type email " + email;
            // Each run gets a new data folder, so the refused log-in below can only come from the
            // server remembering the closure.
            var output = HostProcess.Run(null, server.Settings(London), steps);
            Assert.Contains("label: Are you sure you want to close your account?", output);
            Assert.EndsWith("== LoginPage", FirstLineOfLastShow(output));

            var logIn = HostProcess.Run(null, server.Settings(), "tap Log in", "type EmailEntry " + email, "type PasswordEntry Secret123", "wait 1000", "show");
            Assert.Contains("label: This account is closed.", logIn);
        }

        [Fact]
        public void GuestIsToldWhatNeedsAnAccount()
        {
            // A guest picks menu entry 1, cancels the popup, picks it again and chooses Retry,
            // which must lead to the log-in page.
            var output = HostProcess.Run(null, server.Settings(London), "tap Continue as guest", "tap Menu", "pick MainMenuListView 1", "show",
                "tap Cancel", "show", "pick MainMenuListView 1", "tap Retry", "wait 1000", "show");
            Assert.Contains("label: This is not available to guests. Log in or create an account to use it.", output);
            // Text before the first header lands in element 0, so shows[2] is the dump after
            // Cancel and shows[3] the dump after Retry.
            var shows = output.Split("== ");
            Assert.DoesNotContain("-- popup", shows[2]);
            Assert.StartsWith("LoginPage", shows[3]);
        }

        /// <summary>
        /// Takes the last "== " header and cuts it at the first colon, so "== MapPage: Find a car
        /// park" becomes "== MapPage", while a header with no title stays whole.
        /// </summary>
        private static string FirstLineOfLastShow(string output)
        {
            var start = output.LastIndexOf("== ", StringComparison.Ordinal);
            // A newline must follow the last header; otherwise IndexOf returns -1 and Substring
            // throws.
            return output.Substring(start, output.IndexOf('\n', start) - start).Split(':')[0];
        }
    }
}
