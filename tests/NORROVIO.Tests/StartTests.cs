/*
 * Starts the app in the host, once with no link and once with a password reset link as the first
 * argument, and checks the page named in the host's page dump.
 */
using Xunit;

namespace NORROVIO.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheSplashThenTheWelcomePage()
        {
            var output = HostProcess.Run(null, null, "show");
            Assert.Contains("== WelcomePage: Welcome", output);
            Assert.Contains("button: Continue as guest", output);
        }

        [Fact]
        public void ResetLinkTakesAppToThePasswordResetRoute()
        {
            var output = HostProcess.Run("ncpparkpass://reset/4f1c2d", null, "show");
            Assert.Contains("== ChangePasswordPage", output);
        }
    }
}
