using Xunit;

namespace NORROVIO.Tests
{
    [Collection("server")]
    public class PinTests
    {
        private readonly ServerFixture server;

        public PinTests(ServerFixture server) => this.server = server;

        [Fact]
        public void PinIsConfirmedThenTheFingerprintIsOffered()
        {
            var output = HostProcess.Run(null, server.Settings(),
                SignInTests.Steps(SignInTests.LogInAsDemo, "type PIN 1234", "type PIN 1235", "show", "type PIN 1234", "show"));
            Assert.Contains("== ConfirmPinPage", output);
            Assert.Contains("== TouchIDLanding", output);
            Assert.Contains("button: Enable fingerprint", output);
        }

        [Fact]
        public void NextStartLogsInWithThePinAndLocksOutAfterTooManyWrongOnes()
        {
            var phone = HostProcess.NewDataDir();
            HostProcess.Run(null, phone, server.Settings(), SignInTests.Steps(SignInTests.LogInAsDemo, "type PIN 2468", "type PIN 2468"));

            var pinLogIn = HostProcess.Run(null, phone, server.Settings(), "show", "type PIN 2468");
            Assert.Contains("== LoginPinPage", pinLogIn);
            Assert.Contains(Utilities.AppConstants.NAVIGATE_PARKQRPAGE, pinLogIn);

            var wrong = HostProcess.Run(null, phone, server.Settings(), "type PIN 1111", "type PIN 1111", "type PIN 1111", "show", "tap Try again", "type PIN 1111", "type PIN 1111", "show");
            Assert.Contains("label: That PIN is not right.", wrong);
            Assert.Contains("label: You have entered a wrong PIN too many times.", wrong);
        }
    }
}
