/*
 * Tests the parking sessions list, extensions, favourites and the QR page through HostProcess.
 * Each test uses a fresh account from Account, which registers on the ServerFixture server and
 * buys sessions there by posting a quote and then a pdsession. Transactions reads back the
 * customer's transaction summary, so tests can compare the server's state with what the app
 * printed. Runs that reuse one phone data folder continue the same phone. That lets tests sign in
 * once, then unlock later runs by typing 1234 or by using offline.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using NORROVIO.Utilities;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// Parking sessions and the QR code, through the host as a person uses them, each on
    /// an account of its own with sessions bought on the server.
    /// </summary>
    public class SessionTests : IClassFixture<ServerFixture>
    {
        private const string CentralLondon = "51.5074,-0.1278";
        /// <summary>
        /// Row 4 of the main menu opens the QR page; these steps follow a log-in.
        /// </summary>
        private static readonly string[] ToQr = { "tap Menu", "pick MainMenuListView 4", "wait 1000" };
        private readonly ServerFixture server;

        public SessionTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>A new account with a card; each registration given is bought two hours at the car park (DECLINE1 is declined).</summary>
        private (string Email, string CustomerId) Account(params (string CarPark, string Vrm)[] purchases)
        {
            // Every account starts with vehicle SA12 MPL and the default card, whatever
            // registrations are bought below.
            var (email, customer) = server.NewAccount("Sam", "SA12 MPL");
            foreach (var (carPark, vrm) in purchases)
            {
                // The quoteId comes from the second rate (index 1) of the car park's tariffs.
                // GetProperty throws if the reply has no such field.
                var quote = JsonDocument.Parse(server.Post("tariff/gettariffs", "{\"Carparkcode\":\"" + carPark + "\"}")).RootElement.GetProperty("rates")[1].GetProperty("quoteId").GetString();
                // The VRM is posted as given, so a session can be bought for a registration other
                // than the account's own vehicle.
                server.Post("pdsession", "{\"customerId\":\"" + customer + "\",\"quoteId\":\"" + quote + "\",\"locationId\":\"" + carPark + "\",\"VRM\":\"" + vrm + "\"}");
            }
            return (email, customer);
        }

        /// <summary>
        /// This reads TransactionSummaryList from the report. The extension test takes First() as
        /// the newest entry.
        /// </summary>
        private JsonElement[] Transactions(string customerId) =>
            JsonDocument.Parse(server.Post("app/reports/report/customer/transactions", "{\"CustomerId\":\"" + customerId + "\"}")).RootElement.GetProperty("TransactionSummaryList").EnumerateArray().ToArray();

        private static string NewPhone() => HostProcess.PhoneWithPin();

        private string SignedIn(string email, string dataDir, params string[] commands) => server.SignedIn(email, dataDir, commands);

        [Fact]
        public void CurrentAndFailedSessionsAreListedWithTheirDetails()
        {
            // The account has two sessions: one at LON001 and one at LON003 with the declined
            // registration, which lands under Failed payments.
            var (email, _) = Account(("LON001", "SA12 MPL"), ("LON003", "DECLINE1"));

            var output = SignedIn(email, NewPhone(), "tap Details", "show", "tap Failed payments", "show");

            Assert.Contains("[0] London Bridge Tooley Street  SE1 2TF | SA12 MPL | 1 hrs 5", output);
            Assert.Contains(" | [Hide details] | Parking at London Bridge Tooley Street | From ", output);
            Assert.Contains("| £8.20 | [Favourite] | [Extend]", output);
            // The failed row shows the expired-session text in place of a time left, and offers
            // Park again instead of Extend.
            Assert.Contains("[0] Kings Cross Pancras Road  N1C 4AG | DECLINE1 | " + LanguageExtension.ParkingSessionSessionExpired + " | [Details] | [Favourite] | [Park again]", output);
        }

        [Fact]
        public void AGuestChoosingFailedSessionsIsToldToLogIn()
        {
            // For a guest, menu row 2 opens the sessions page, where Failed payments brings the
            // log-in prompt.
            var output = HostProcess.Run(null, server.Settings(("NORROVIO_POSITION", CentralLondon)),
                "tap Continue as guest", "wait 2000", "tap Menu", "pick MainMenuListView 2", "wait 2000", "tap Failed payments", "show");

            Assert.Contains("label: " + LanguageExtension.ExpiredParkingSessionExist, output);
            Assert.Contains("label: " + Resource.GuestMode, output);
        }

        [Fact]
        public void AnExtensionIsPaidForFromTheSessionsEnd()
        {
            var (email, customer) = Account(("LON001", "SA12 MPL"));
            // Single() makes the test fail unless the account has exactly one transaction before
            // the extension.
            var session = Transactions(customer).Single();

            var output = SignedIn(email, NewPhone(), "tap Extend", "wait 2000", "show", "tap Choose duration", "wait 1500", "pick - 0", "wait 2000", "tap Swipe to pay", "wait 3000", "show");

            Assert.Contains("== ParkingDetailsPage: London Bridge Tooley Street", output);
            Assert.Contains("label: SA12 MPL", output);
            var extension = Transactions(customer).First();
            Assert.Equal(session.GetProperty("ParkingSessionId").GetString(), extension.GetProperty("ParkingSessionId").GetString());
            // [..16] keeps the date, hour and minute, so the extension must start in the minute
            // the first session ends.
            Assert.Equal(session.GetProperty("TransactionEndDateTime").GetString()[..16], extension.GetProperty("TransactionDateTime").GetString()[..16]);
        }

        [Fact]
        public void AFailedSessionIsParkedAgainAtItsCarParkWithItsVehicle()
        {
            var (email, _) = Account(("LON003", "DECLINE1"));

            // The sessions page is opened from the menu and left with back before the first show.
            // It is then reopened to park again from the failed session.
            var output = SignedIn(email, NewPhone(), "tap Start a new parking session", "wait 1000", "tap Menu", "pick MainMenuListView 2", "wait 2000",
                "back", "wait 1000", "show", "tap Menu", "pick MainMenuListView 2", "wait 2000", "tap Failed payments", "tap Park again", "wait 2000", "show");

            // The sessions page opened from the menu is left by the phone's back onto the map.
            Assert.StartsWith("== MapPage", output.Substring(output.IndexOf("== ")));
            Assert.Contains("== ParkingDetailsPage: Kings Cross Pancras Road", output);
            Assert.Contains("label: DECLINE1", output);
        }

        [Fact]
        public void AFavouriteFromASessionRowIsSavedOnTheServer()
        {
            var (email, customer) = Account(("LON001", "SA12 MPL"));

            var output = SignedIn(email, NewPhone(), "tap Favourite", "wait 2000", "show");

            Assert.Contains("| [Unfavourite] | [Extend]", output);
            // The session's IsFavourite flag is read from the server after the tap, not from the
            // app.
            Assert.True(Transactions(customer).Single().GetProperty("IsFavourite").GetBoolean());
        }

        [Fact]
        public void TheQrCodeShowsAtFullBrightnessAndRestoresItOnLeaving()
        {
            // An account with no sessions is enough to reach the QR page.
            var (email, _) = Account();

            var output = SignedIn(email, NewPhone(), ToQr.Concat(new[] { "show", "tap Park", "wait 1000" }).ToArray());

            Assert.Contains("== ParkQRPage", output);
            // An ordinal search finds each brightness line. The full-brightness line must come
            // first, and the output is the failure message.
            var full = output.IndexOf("[android] setting screen_brightness = 255", StringComparison.Ordinal);
            var restored = output.IndexOf("[android] setting screen_brightness = 128", StringComparison.Ordinal);
            Assert.True(full >= 0 && restored > full, output);
        }

        [Fact]
        public void WithoutWriteSettingsTheQrPageAsksForThePermission()
        {
            var (email, _) = Account();
            // With write settings denied, the page must ask for the permission and never raise
            // brightness to 255.
            var settings = server.Settings(("NORROVIO_POSITION", CentralLondon), ("NORROVIO_WRITE_SETTINGS", "denied"));

            // The log-in steps are built here because SignedIn would not pass this extra setting.
            var output = HostProcess.Run(null, NewPhone(), settings,
                ServerFixture.LogIn(email).Concat(ToQr).Concat(new[] { "show", "tap Go to setup" }).ToArray());

            Assert.Contains("label: " + AppConstants.WriteSttingsPermissionRequired, output);
            Assert.Contains("[android] start android.settings.action.MANAGE_WRITE_SETTINGS", output);
            Assert.DoesNotContain("screen_brightness = 255", output);
        }

        [Fact]
        public void OfflineTheQrAndTheSessionsComeFromTheLocalCache()
        {
            var (email, _) = Account(("LON001", "SA12 MPL"));
            // One phone folder is reused by all four runs below.
            var phone = NewPhone();
            // The first run signs in online.
            SignedIn(email, phone);
            var offline = server.Settings(("NORROVIO_NETWORK", "none"));

            // The next run has no network and goes to "Use offline", which is expected to show the
            // session cached from the earlier run.
            var sessions = HostProcess.Run(null, phone, offline, "tap Log in with password", "tap Use offline", "wait 2000", "tap OK", "wait 1000", "show");
            // Online again, the phone is unlocked with PIN 1234 and opens the QR page. The last
            // run is offline and expects that page without the no-internet label.
            HostProcess.Run(null, phone, server.Settings(("NORROVIO_POSITION", CentralLondon)),
                "type entry 1234", "wait 3000", "tap Start a new parking session", "wait 1000", "tap Menu", "pick MainMenuListView 4", "wait 2000");
            var qr = HostProcess.Run(null, phone, offline, "tap Log in with password", "tap Use offline", "wait 2000", "show");

            Assert.Contains("[0] London Bridge Tooley Street  SE1 2TF | SA12 MPL | ", sessions);
            Assert.Contains("| [Details] | [Favourite] | [Extend]", sessions);
            Assert.Contains("== ParkQRPage", qr);
            Assert.DoesNotContain("label: " + AppConstants.InternetNotAvailable, qr);
        }

        [Fact]
        public void OfflineWithNothingCachedTheQrPageSaysItNeedsTheInternet()
        {
            // With no network and nothing signed in, "Use offline" is expected to show the
            // no-internet label on the QR page. The map's menu then shows the offline alert, and
            // Cancel closes it.
            var output = HostProcess.Run(null, server.Settings(("NORROVIO_NETWORK", "none")), "tap Log in", "tap Use offline", "wait 1000", "show",
                "tap menu_icon.png", "wait 1500", "tap Menu", "wait 500", "show", "tap Cancel", "wait 500", "show");

            Assert.Contains("== ParkQRPage", output);
            Assert.Contains("label: " + AppConstants.InternetNotAvailable, output);
            // The map's menu offline shows the offline alert, whose Cancel closes it.
            Assert.Contains("button: " + Resource.FindParking, output);
            // Only the last screen, after Cancel, is checked for the alert's text.
            Assert.DoesNotContain("No internet connection.", output.Substring(output.LastIndexOf("== ")));
        }

        [Fact]
        public void TheQrSettingDecidesTheFirstPageAfterLogIn()
        {
            var (email, _) = Account();
            var phone = NewPhone();

            var settings = server.Settings(("NORROVIO_POSITION", CentralLondon));

            // The first run switches showQRToggle on from the settings. The second run unlocks
            // with 1234, expects to open on the QR page, and switches the toggle off. The third
            // run expects to open on the map.
            var first = SignedIn(email, phone, ToQr.Concat(new[] { "toggle showQRToggle", "tap Settings", "wait 1000", "show" }).ToArray());
            var next = HostProcess.Run(null, phone, settings, "type entry 1234", "wait 3000", "show", "tap Settings", "wait 1000", "toggle showQRToggle");
            var last = HostProcess.Run(null, phone, settings, "type entry 1234", "wait 3000", "show");

            Assert.Contains("== SettingsPage", first);
            Assert.Contains("checkbox showQRToggle: on", first);
            Assert.Contains("== ParkQRPage", next);
            Assert.Contains("== MapPage", last);
        }

        [Fact]
        public void APrintedQrIsOrderedOnceTheAddressIsComplete()
        {
            var (email, _) = Account();

            // The first send has only the house number and street, so an alert lists what is
            // missing. After OK, the town and postcode are typed and the code is sent again.
            var output = SignedIn(email, NewPhone(), ToQr.Concat(new[] {
                "tap Order a printed QR code", "wait 1000", "type HouseNumberEntry 12", "type StreetEntry High Street", "tap Send my QR code by post", "show", "tap OK",
                "type TownCityEntry London", "type PostCodeEntry SE12TF", "tap Send my QR code by post", "wait 2000", "show" }).ToArray());

            // The missing-fields message is the three resource strings joined with no separator.
            Assert.Contains("label: " + AppResources.PostQRCodePage_FillAllTheFileds + AppResources.PostQRCodePage_TownCityContent + AppResources.PostQRCodePage_PostCodeContent, output);
            // The posted message is the resource format filled with the account's first name.
            Assert.Contains("label: " + string.Format(AppResources.PostQRCodePage_CodePostedMessage, "Sam"), output);
        }
    }
}
