using Xunit;

namespace NORROVIO.Tests
{
    [Collection("server")]
    public class SignInTests
    {
        internal static readonly string[] LogInAsDemo = { "tap Log in", "type EmailEntry demo@norrovio.test", "type PasswordEntry Parking123!" };

        private readonly ServerFixture server;

        public SignInTests(ServerFixture server) => this.server = server;

        [Fact]
        public void LogInGoesOnToThePinSetUp()
        {
            var output = HostProcess.Run(null, server.Settings(), Steps(LogInAsDemo, "show"));
            Assert.Contains("== SetupPinPage", output);
        }

        [Fact]
        public void LogInMistakesGetTheAppsMessages()
        {
            var output = HostProcess.Run(null, server.Settings(),
                "tap Log in", "tap Log in", "show", "tap Got it",
                "type EmailEntry not-an-address", "tap Log in", "show", "tap Got it",
                "type EmailEntry demo@norrovio.test", "tap Log in", "show", "tap Got it",
                "type PasswordEntry wrong1", "show");
            Assert.Contains("label: Please enter your e-mail address.", output);
            Assert.Contains("label: Please enter a valid e-mail address.", output);
            Assert.Contains("label: Please enter your password.", output);
            Assert.Contains("label: Something went wrong. Please try again.", output);
            Assert.DoesNotContain("SetupPinPage", output);
        }

        [Fact]
        public void ForgotPasswordSendsTheResetAndConfirms()
        {
            var output = HostProcess.Run(null, server.Settings(),
                "tap Log in", "tap Forgot password?", "show", "tap Got it",
                "type EmailEntry demo@norrovio.test", "tap Forgot password?", "show");
            Assert.Contains("label: Please enter your e-mail address.", output);
            Assert.Contains("label: We have sent you an e-mail with a link to reset your password.", output);
        }

        [Fact]
        public void RegisteredAccountCanLogIn()
        {
            var email = "reg" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var registration = HostProcess.Run(null, server.Settings(),
                "tap Log in", "tap Register", "tap Register", "show", "tap OK",
                "pick title 0", "type firstName Jane", "type lastName Doe", "pick gender 0",
                "type email " + email, "type mobile 07123456789", "type password Secret123", "type vehicle AB12CDE",
                "toggle saverNo", "toggle marketingNo", "tap Register");
            Assert.Contains("label: Please enter first name.", registration);

            var logIn = HostProcess.Run(null, server.Settings(), "tap Log in", "type EmailEntry " + email, "type PasswordEntry Secret123", "show");
            Assert.Contains("== SetupPinPage", logIn);
        }

        internal static string[] Steps(string[] first, params string[] then)
        {
            var all = new string[first.Length + then.Length];
            first.CopyTo(all, 0);
            then.CopyTo(all, first.Length);
            return all;
        }
    }
}
