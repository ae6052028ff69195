/*
 * Checks PIN set-up, PIN log-in, lock-out, PIN change and the offline start. Most tests use
 * several host runs that share one data folder, so a later run sees what an earlier one stored.
 * The PIN and preferences live in JSON files in that folder, which some tests write beforehand or
 * read back afterwards. The offline test seeds the app's SQLite file in the folder before the app
 * starts.
 */
using System.Linq;
using Xunit;

namespace NORROVIO.Tests
{
    public class PinTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public PinTests(ServerFixture server) => this.server = server;

        [Fact]
        public void PinIsConfirmedThenTheFingerprintIsOffered()
        {
            // A fresh folder with no PIN, so logging in goes on to PIN set-up.
            var phone = HostProcess.NewDataDir();
            // 1234 is followed by the mismatched 1235 and then 1236, and the second popup is
            // closed. A matching pair of 1234 then succeeds and leads to the fingerprint offer,
            // which is accepted.
            var output = HostProcess.Run(null, phone, server.Settings(),
                SignInTests.Steps(SignInTests.LogInAsDemo, "type PIN 1234", "type PIN 1235", "show", "type PIN 1236", "show", "tap Close", "show",
                    "type PIN 1234", "type PIN 1234", "show", "tap Enable fingerprint", "show", "tap OK", "wait 1000"));
            Assert.Contains("== ConfirmPinPage", output);
            Assert.Contains("label: The PINs did not match. Enter the same PIN again.", output);
            // The second mismatch's popup closes and goes back to set the PIN up again.
            Assert.StartsWith("SetupPinPage", output.Split("== ")[3]);
            // The same third dump must show no popup left open.
            Assert.DoesNotContain("-- popup", output.Split("== ")[3]);
            Assert.Contains("== TouchIDLanding", output);
            Assert.Contains("label: Log in with your fingerprint?", output);
            Assert.Contains("button: Enable fingerprint", output);
            Assert.Contains("label: Fingerprint log-in is on.", output);

            // Restarting on the same folder must ask for the fingerprint first. It then lands on
            // the QR page, because this folder has no preference turning that page off.
            var nextStart = HostProcess.Run(null, phone, server.Settings(), "wait 1500", "show");
            Assert.Contains("[fingerprint] Authenticate", nextStart);
            Assert.Contains("== ParkQRPage", nextStart);
        }

        [Fact]
        public void NextStartLogsInWithThePinAndLocksOutAfterTooManyWrongOnes()
        {
            var phone = HostProcess.NewDataDir();
            // Sets the PIN 2468, declines the fingerprint and toggles showQRToggle; the next run
            // expects the map after the PIN.
            HostProcess.Run(null, phone, server.Settings(), SignInTests.Steps(SignInTests.LogInAsDemo, "type PIN 2468", "type PIN 2468", "tap Not now", "wait 1000", "toggle showQRToggle"));

            // Fingerprint declined: the PIN logs in, and after a PIN change the next start still asks for the PIN.
            var pinLogIn = HostProcess.Run(null, phone, server.Settings(("NORROVIO_POSITION", "51.5074,-0.1278")), "show", "type PIN 2468", "wait 1500", "show",
                "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 1", "type OldPinEntry 2468", "type NewPinEntry 1357", "type ConfirmNewPinEntry 1357", "tap Save", "tap OK");
            Assert.Contains("== LoginPinPage", pinLogIn);
            Assert.Contains("== MapPage", pinLogIn);

            // Five wrong PINs in all, split by Try again, must produce both the wrong-PIN message
            // and the lock-out message.
            var wrong = HostProcess.Run(null, phone, server.Settings(), "show", "type PIN 1111", "type PIN 1111", "type PIN 1111", "show", "tap Try again", "type PIN 1111", "type PIN 1111", "show");
            // The first dump of this start must be the PIN page, and the declined fingerprint is
            // never asked for.
            Assert.StartsWith("== LoginPinPage", wrong.Substring(wrong.IndexOf("== ")));
            Assert.DoesNotContain("[fingerprint]", wrong);
            Assert.Contains("label: That PIN is not right.", wrong);
            Assert.Contains("label: You have entered a wrong PIN too many times.", wrong);

            // After the lock-out, the next start falls back to the email log-in and no longer
            // offers the PIN.
            var afterLockOut = HostProcess.Run(null, phone, server.Settings(), "show");
            Assert.Contains("== LoginPage", afterLockOut);
            Assert.DoesNotContain("LoginPinPage", afterLockOut);
        }
        [Fact]
        public void ChangePinChecksTheOldPinAndTheConfirmation()
        {
            var phone = HostProcess.NewDataDir();
            // Only the PIN entry is written, so after registering, the app treats 1234 as the old
            // PIN.
            System.IO.File.WriteAllText(System.IO.Path.Combine(phone, "securestorage.json"), "{\"" + AppResources.SetupPin + "\":\"1234\"}");
            // Save is tried four times: with a wrong old PIN, a three-digit new PIN, a mismatched
            // confirmation and finally the right confirmation. Each later attempt retypes only the
            // entry it changes and relies on the others keeping their values.
            var output = HostProcess.Run(null, phone, server.Settings(("NORROVIO_POSITION", "51.5074,-0.1278")), HomeTests.RegisterAndReachHome(
                "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 1",
                "type OldPinEntry 1111", "type NewPinEntry 5678", "type ConfirmNewPinEntry 5678", "tap Save", "show", "tap OK",
                "type OldPinEntry 1234", "type NewPinEntry 567", "tap Save", "show", "tap OK",
                "type NewPinEntry 5678", "type ConfirmNewPinEntry 5679", "tap Save", "show", "tap OK",
                "type ConfirmNewPinEntry 5678", "tap Save", "show"));
            Assert.Contains("label: The old PIN is not right.", output);
            Assert.Contains("label: The new PIN must have four digits.", output);
            Assert.Contains("label: The new PIN and its confirmation do not match.", output);
            Assert.Contains("label: Your PIN has been changed.", output);
            // The expected text has a space after the colon, unlike the file written above, so it
            // only matches once the app has rewritten the file with 5678.
            Assert.Contains("\"" + AppResources.SetupPin + "\": \"5678\"", System.IO.File.ReadAllText(System.IO.Path.Combine(phone, "securestorage.json")));
        }

        [Fact]
        public void AThirdWrongOldPinEndsTheChangeWithOneAlert()
        {
            // A new account gives this test one that no other test in the class uses.
            var (email, _) = server.NewAccount("Pia", "PI12NOS");
            // One attempt with a wrong old PIN; it is used three times, and an OK tap closes each
            // of the first two alerts.
            var wrongOldPin = new[] { "type OldPinEntry 1111", "type NewPinEntry 5678", "type ConfirmNewPinEntry 5678", "tap Save" };
            var output = server.SignedIn(email, HostProcess.PhoneWithPin(), new[] { "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 1" }
                .Concat(wrongOldPin).Append("tap OK").Concat(wrongOldPin).Append("tap OK").Concat(wrongOldPin).Concat(new[] { "show", "tap Back", "wait 1000", "show" }).ToArray());

            // Cuts the output at the first alert title; if that title never appears, IndexOf gives
            // -1 and Substring throws.
            var afterLockOut = output.Substring(output.IndexOf("label: " + ViewModels.StringResource.CheckingAlertTile1));
            // The second title must not follow, so the third wrong PIN ends with one alert, and
            // the last dump, after Back, has no popup.
            Assert.DoesNotContain("label: " + ViewModels.StringResource.CheckingAlerageTile2, afterLockOut);
            Assert.DoesNotContain("-- popup", afterLockOut.Substring(afterLockOut.LastIndexOf("== ")));
        }

        [Fact]
        public void OfflineStartOpensTheCachedHistory()
        {
            var phone = HostProcess.NewDataDir();
            // The SQLite file goes in the folder that HostProcess also uses as the working folder,
            // holding one stored session before the app starts.
            using (var db = new SQLite.SQLiteConnection(System.IO.Path.Combine(phone, Utilities.AppConfiguration.NORROVIO_DB)))
            {
                db.CreateTable<Models.ParkingSessionModel>();
                db.Insert(new Models.ParkingSessionModel { TransactionId = "T1", CarParkName = "Kings Cross" });
            }
            // Choosing offline on the log-in page must open the sessions page from that cached
            // row.
            var output = HostProcess.Run(null, phone, server.Settings(), "tap Log in", "tap Use offline", "wait 500", "show");
            Assert.Contains("== ParkingSessionsPage", output);
        }
    }
}
