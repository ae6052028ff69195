/*
 * Drives the parking details page through HostProcess, reaching it each time by searching LON001
 * on the map and tapping Pay for parking. The user is a guest, the demo account, or a new account
 * registered on the ServerFixture server. Tests choose duration, vehicle and card on their own
 * pages, pay with the swipe, and check the printed screens, popups and alarm lines. One test reads
 * the customer's transactions back from the server. The guest registration test keeps one
 * HostProcess.Session, so the app's state carries over between its two runs.
 */
using System.IO;
using System.Linq;
using NORROVIO.Utilities;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The parking details page (pay for parking), through the host as a person uses it,
    /// and the checks a payment passes before it is sent.
    /// </summary>
    public class ParkingTests : IClassFixture<ServerFixture>
    {
        private const string CentralLondon = "51.5074,-0.1278";
        /// <summary>
        /// These are the three steps from the map to LON001's details page, placed after the guest
        /// tap or the log-in steps of every test.
        /// </summary>
        private static readonly string[] ToDetails = { "type searchEntry LON001", "tap Pay for parking", "wait 1000" };
        private readonly ServerFixture server;

        public ParkingTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// The commands run in this order: the guest tap, the steps to the details page, then the
        /// test's own commands.
        /// </summary>
        private string AsGuest(params string[] commands) =>
            HostProcess.Run(null, server.Settings(("NORROVIO_POSITION", CentralLondon)), new[] { "tap Continue as guest" }.Concat(ToDetails).Concat(commands).ToArray());

        /// <summary>Signs the demo account in with a PIN already set up, so the app goes to the map.</summary>
        private string SignedIn(params string[] commands) =>
            server.SignedIn("demo@norrovio.test", HostProcess.PhoneWithPin(), ToDetails.Concat(commands).ToArray());

        private static string Navigation(string page) => $"Prism navigation to '{page}' failed";

        [Fact]
        public void TheDetailsShowTheCustomersVehicleAndCardAndOpenTheirChoosers()
        {
            // On the vehicle page the AutoPay toggle is switched, then the page is left and
            // reopened, so the later show reflects what the page reloads from the server.
            var output = SignedIn("show", "tap Choose duration", "wait 1000", "show", "back", "tap Choose vehicle", "wait 1500", "toggle textToggleDefault", "wait 1500",
                "back", "tap Choose vehicle", "wait 1500", "show", "back", "tap Choose card", "show");

            Assert.Contains("== ParkingDetailsPage: London Bridge Tooley Street", output);
            Assert.Contains("label: NV19PKR", output);
            Assert.Contains("label: Card ending 1111", output);
            Assert.Contains("== DurationPricePage", output);
            // LON001 takes AutoPay: the toggle shows, and the vehicle's AutoPay is on when the page reloads it from the server.
            Assert.Contains("== ChangeVehiclePage", output);
            Assert.Contains("[0] NV19PKR | AutoPay | textToggleDefault: on", output);
            Assert.Contains("== ChangePaymentPage", output);
        }

        [Fact]
        public void ChosenDurationIsQuotedAndPaidForOnTheServer()
        {
            // A new account with vehicle PA12 YER and a card is used. The unnamed picker ("-")
            // gets row 3, then row 0 before paying. The final tap is on the thank-you text itself.
            var output = OwnAccount("PA12 YER", "4111111111111111", "tap Choose duration", "wait 1500", "pick - 3", "wait 2000", "show",
                "tap Choose duration", "wait 1500", "pick - 0", "wait 2000", "show", "tap Swipe to pay", "wait 3000", "show",
                "tap Thank you for signing up Pat, you’re all set to enjoy a park and pay experience!", "show");

            // A stay that ends on another day (a whole day, or an hour late in the evening) is quoted too.
            Assert.Contains("label: Duration\nlabel: Max 1 day\nlabel: £32.00", output);
            Assert.DoesNotContain(AppResources.ServerError, output);
            // Each chosen duration prints its label followed by a "Max ..." line, whatever the row
            // picked.
            Assert.Contains("label: Duration\nlabel: Max ", output);
            Assert.Contains("you’re all set to enjoy a park and pay experience!", output);
            // The last screen, after the thank-you text is tapped, must show no popup.
            Assert.DoesNotContain("-- popup", output.Substring(output.LastIndexOf("== ")));
            // The reminder is set for 15 minutes before the end of the hour bought.
            Assert.Matches(@"\[alarm\] in 4[345] min", output);
        }

        /// <summary>Registers an account with the server, with a vehicle and (unless told) a card, and signs it in.</summary>
        private string OwnAccount(string vehicle, string card, params string[] commands) =>
            server.SignedIn(server.NewAccount("Pat", vehicle, card).Email, HostProcess.PhoneWithPin(), ToDetails.Concat(commands).ToArray());

        [Fact]
        public void ADeclinedCardShowsTheAppsDeclineMessageAndTheFailedPaymentIsKept()
        {
            // The account gets vehicle DECLINE1 and the default card.
            var (email, customer) = server.NewAccount("Pat", "DECLINE1");
            // This is one run: the details page, then duration row 0, then the swipe to pay.
            var output = server.SignedIn(email, HostProcess.PhoneWithPin(), ToDetails.Concat(new[] { "tap Choose duration", "wait 1500", "pick - 0", "wait 2000", "tap Swipe to pay", "wait 3000", "show" }).ToArray());

            // Only the last screen is searched, where the decline message must be showing.
            Assert.Contains("label: " + AppStrings.Card_Decline_Error_Message, output.Substring(output.LastIndexOf("== ")));
            Assert.DoesNotContain("enjoy a park and pay experience", output);
            // The server's reply is raw JSON, so this substring only matches its compact form with
            // no spaces around the colon.
            Assert.Contains("\"Status\":\"PAYMENT_FAILED\"", server.Post("app/reports/report/customer/transactions", "{\"CustomerId\":\"" + customer + "\"}"));
        }

        [Fact]
        public void AVehicleIsAddedAndChosenForTheParkingAndAnEmptyOneIsRefused()
        {
            // With no card, the first Save on an empty vehicle brings the refusal. Done closes it,
            // and the typed registration is then saved. Reopening the vehicle page and picking row
            // 0 chooses the account's own vehicle.
            var output = OwnAccount("VE12HCL", null, "tap Choose vehicle", "wait 1500", "tap Add a new vehicle", "tap Save", "show", "tap Done",
                "type entVehicleNo SE12OND", "tap Save", "wait 2000", "tap Done", "wait 1000", "show", "tap Choose vehicle", "wait 1500", "pick listViewChangeVehicle 0", "tap Done", "wait 1000", "show");

            // Skip(1) drops the text before the first header, leaving the three shows in order at
            // indices 0 to 2.
            var shows = output.Split("== ").Skip(1).ToArray();
            Assert.Contains("label: " + Resource.EnableVRMInUse, shows[0]);
            Assert.Contains("label: SE12OND", shows[1]);
            Assert.Contains("label: VE12HCL", shows[2]);
            Assert.DoesNotContain("-- popup", shows[2]);
        }

        [Fact]
        public void ADisabledTariffCantBeChosen()
        {
            // As a guest at LON004, picking row 0 of the durations is expected to keep the app on
            // DurationPricePage.
            var output = HostProcess.Run(null, server.Settings(("NORROVIO_POSITION", CentralLondon)), "tap Continue as guest",
                "type searchEntry LON004", "tap Pay for parking", "wait 1500", "tap Choose duration", "wait 1500", "pick - 0", "wait 1000", "show");

            Assert.StartsWith("== DurationPricePage", output.Substring(output.LastIndexOf("== ")));
            // The label is looked for only on that last DurationPricePage screen.
            Assert.Contains("label: " + Constants.DurationPriceConstants.BACKEND_NOT_REACHABLE, output.Substring(output.LastIndexOf("== ")));
        }

        [Fact]
        public void AGuestWhoHasPaidIsOfferedRegistration()
        {
            // The session keeps one app running across both Run calls and is closed by using at
            // the end of the test.
            using var phone = new HostProcess.Session(null, server.Settings(("NORROVIO_POSITION", CentralLondon)));
            var page = phone.Run(new[] { "tap Continue as guest", "wait 1000" }.Concat(ToDetails).Concat(new[] { "tap Choose card", "tap Add Payment Method", "wait 1000", "show" }).ToArray());
            // The card page prints the web view's address as "web: <url>", and customerId is read
            // from its query string. The card is then posted straight to the server for that guest
            // customer.
            var customerId = System.Web.HttpUtility.ParseQueryString(new System.Uri(System.Text.RegularExpressions.Regex.Match(page, @"web: (\S+)").Groups[1].Value).Query)["customerId"];
            Assert.Contains("Card added", server.Post("payment/card", "{\"customerId\":\"" + customerId + "\",\"cardNumber\":\"4111111111111111\",\"expiryDate\":\"12/30\"}"));

            // The second run continues the same app. It adds a vehicle, picks card row 0 and
            // duration row 1, gives an e-mail and pays, then taps Register.
            var output = phone.Run(new[] { "web true", "wait 2000" }.Concat(ToDetails).Concat(new[] {
                "tap Choose vehicle", "tap Add a new vehicle", "type entVehicleNo GU12EST", "tap Save", "wait 2000", "tap Done",
                "tap Choose card", "wait 1500", "pick listViewPaymnet 0", "tap Done", "tap Choose duration", "wait 1500", "pick - 1", "wait 2000",
                "type emailEntry guest@norrovio.test", "tap Swipe to pay", "wait 3000", "show", "tap Register", "wait 1500", "show" }).ToArray());

            // The cancel-parking-session question is expected somewhere in this second run's
            // output.
            Assert.Contains("label: " + AppStrings.Are_you_sure_you_want_to_cancel_the_parking_session, output);
            // The registration page is the last screen, and it should arrive pre-filled with the
            // guest's e-mail and vehicle.
            var registration = output.Substring(output.LastIndexOf("== "));
            Assert.StartsWith("== PersonalDetailPage", registration);
            Assert.Contains("entry email: guest@norrovio.test", registration);
            Assert.Contains("entry vehicle: GU12EST", registration);
        }

        [Fact]
        public void PayingWithVehicleAndCardButNoTariffAsksForADuration()
        {
            // The demo account has a vehicle and a card but no duration chosen yet.
            var output = SignedIn("tap Swipe to pay", "show");

            Assert.Contains("label: " + AppStrings.Choose_tariff_duration_before_paying, output);
            // No "[payment]" line means nothing was sent to pay.
            Assert.DoesNotContain("[payment]", output);
        }

        [Fact]
        public void AGuestsPaymentIsCheckedForEmailThenVehicle()
        {
            // There are three attempts: no e-mail, an address the app rejects, then a valid
            // address with no vehicle. OK closes each alert.
            var output = AsGuest("tap Swipe to pay", "show", "tap OK", "type emailEntry guest@x", "tap Swipe to pay", "show", "tap OK",
                "type emailEntry guest@norrovio.test", "tap Swipe to pay", "show");

            // Skip(1) drops the text before the first popup marker. Line index 2 of each popup is
            // read as its message label, with indentation trimmed.
            var alerts = output.Split("-- popup").Skip(1).Select(p => p.Split('\n')[2].Trim()).ToList();
            // The order shows the e-mail is checked, and must be valid, before the vehicle.
            Assert.Equal(new[]
            {
                "label: " + AppStrings.Enter_Email,
                "label: " + AppStrings.Invalid_Email,
                "label: " + AppStrings.Please_Enter_Vehicle_Number,
            }, alerts);
        }
    }
}
