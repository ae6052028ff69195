/*
 * Drives the app through the host as a list of text commands, then reads the host's text dump.
 * Pages in the dump start with "== " and popups start with "-- popup". Each test checks that dump
 * against the server's own account data. Accounts are made straight on the shared ServerFixture
 * with random emails, so tests do not share vehicles or favourites. A test signs in, runs a fixed
 * navigation path to the page under test, then performs its own steps. It asserts on pages picked
 * out of the dump by order of "show" commands, and on the server's stored state.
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
    /// Vehicles and favourites: the vehicle list, add, edit, remove, AutoPay per vehicle and
    /// the favourites page, through the host as a person uses them, on accounts of their own.
    /// </summary>
    public class VehicleTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Opens the vehicle list through the menu by list index. The indexes depend on the order
        /// of the menu entries. The final wait gives the list time to load before the test's own
        /// commands run.
        /// </summary>
        private static readonly string[] ToVehicles = { "tap Menu", "pick MainMenuListView 1", "pick BarrierDetailListView 1", "wait 1500" };
        private static readonly string[] ToAutoPayVehicles = { "tap Menu", "pick MainMenuListView 6", "pick AccountMenuListView 2", "pick PaymentDetailListView 2", "wait 1500" };
        /// <summary>
        /// Searches for LON001, opens its parking page and taps the favourite button, which tries
        /// to add a sixth favourite when the account already has five. It then opens My favourites.
        /// </summary>
        private static readonly string[] ToFavourites = { "type searchEntry LON001", "tap Pay for parking", "wait 1500", "tap favoriteButton", "wait 1000", "show", "tap My favourites", "wait 2000" };
        /// <summary>
        /// The label is kept in double quotes, as used in swipe and tap commands, because it
        /// contains spaces and a pipe.
        /// </summary>
        private const string KingsCross = "\"Kings Cross Pancras Road, N1C | 4AG\"";
        private readonly ServerFixture server;

        public VehicleTests(ServerFixture server) => this.server = server;

        private sealed record Account(string Email, string CustomerId, string Token, string Reference);

        /// <summary>
        /// Sends a request and blocks until the reply arrives. It returns the body whatever the
        /// status code, so a failed call shows up later as a JSON parse or assertion failure. The
        /// token goes in the X-Session-Token header only when one is given.
        /// </summary>
        private string Send(HttpMethod method, string path, string json, string token = null)
        {
            using var http = new HttpClient();
            var request = new HttpRequestMessage(method, server.BaseUrl + path);
            if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            if (token != null) request.Headers.Add("X-Session-Token", token);
            return http.Send(request).Content.ReadAsStringAsync().Result;
        }

        /// <summary>A new account with one vehicle, and a card when asked.</summary>
        private Account NewAccount(string vrm, bool card)
        {
            // Eight hex characters from a new Guid keep each email unique across runs against the
            // same server.
            var email = "veh" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@norrovio.test";
            // The reply must hold CustomerId and MppAccountInfo with SessionToken and
            // AccountReference, or GetProperty throws.
            var reply = JsonDocument.Parse(Send(HttpMethod.Post, "customer/register", "{\"Email\":\"" + email + "\",\"Password\":\"Parking123!\",\"FirstName\":\"Val\",\"VechileNo1\":\"" + vrm + "\"}")).RootElement;
            var info = reply.GetProperty("MppAccountInfo");
            var account = new Account(email, reply.GetProperty("CustomerId").GetString(), info.GetProperty("SessionToken").GetString(), info.GetProperty("AccountReference").GetString());
            // Without a card, the AutoPay tests below expect the app to refuse AutoPay.
            if (card)
                Send(HttpMethod.Post, "payment/card", "{\"customerId\":\"" + account.CustomerId + "\",\"cardNumber\":\"4111111111111111\",\"expiryDate\":\"12/30\"}");
            return account;
        }

        /// <summary>The account's vehicles on the server, "VRM:AutoPay" each.</summary>
        private string[] ServerVehicles(Account account) =>
            JsonDocument.Parse(Send(HttpMethod.Get, "account/detail", null, account.Token)).RootElement.GetProperty("CustomerVehicles").EnumerateArray()
                .Select(v => v.GetProperty("vrm").GetString() + ":" + v.GetProperty("autoPayEnabled").GetBoolean()).ToArray();

        /// <summary>
        /// Reads the detail once per slot FavCP1 to FavCP5 and joins the values in slot order. Five
        /// slots holding A to E give "A,B,C,D,E".
        /// </summary>
        private string ServerFavourites(Account account) =>
            string.Join(",", Enumerable.Range(1, 5).Select(i => JsonDocument.Parse(Send(HttpMethod.Get, "account/detail", null, account.Token)).RootElement
                .GetProperty("CustomParameters").GetProperty("FavCP" + i).GetString()));

        /// <summary>Signs the account in with a PIN already set up, so the app goes to the map.</summary>
        private string SignedIn(Account account, params string[] commands) => server.SignedIn(account.Email, HostProcess.PhoneWithPin(), commands);

        /// <summary>
        /// Returns everything from the last "== " heading, which is the final page dump. Output
        /// with no heading makes Substring throw.
        /// </summary>
        private static string LastShow(string output) => output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));

        /// <summary>
        /// Each popup chunk drops its "-- popup" line and keeps the lines before its first
        /// "button:" line. The last of those lines is taken as the message. For example, "--
        /// popup\nlabel: Title\nlabel: Msg\nbutton: OK" gives "label: Msg". Trim also removes a
        /// trailing '\r'.
        /// </summary>
        private static string[] Popups(string output) =>
            output.Split("-- popup").Skip(1).Select(p => p.Split('\n').Skip(1).TakeWhile(l => !l.StartsWith("button:")).Last().Trim()).ToArray();

        [Fact]
        public void MyVehiclesAreListed()
        {
            var output = SignedIn(NewAccount("LS11AAA", false), ToVehicles.Concat(new[] { "show", "tap Back", "wait 500", "show" }).ToArray());

            Assert.Contains("== ViewVehicle", output);
            Assert.Contains("[0] LS11AAA | Remove | radioButton: on | Default vehicle | AutoPay | toggleIsChecked: off", output);
            Assert.Contains("button: Add another vehicle", output);
            Assert.StartsWith("== MapPage", LastShow(output));
        }

        [Fact]
        public void AVehicleIsSavedAfterItsMistakesAreCaughtInOrder()
        {
            var account = NewAccount("AD11AAA", false);
            // Makes five mistakes in order, each followed by a popup dump and Back. The steps are:
            // saving empty; entering a number with no AutoPay choice; entering an invalid number;
            // entering the existing registration in lower case; and choosing AutoPay with no card
            // on the account. After Done, a last Save stores the vehicle.
            var output = SignedIn(account, ToVehicles.Concat(new[] {
                "tap Add another vehicle", "tap Save", "show", "tap Back",
                "type entVehicleNo ne11aaa", "tap Save", "show", "tap Back",
                "toggle radioNo", "type entVehicleNo ne 11!", "tap Save", "show", "tap Back",
                "type entVehicleNo ad11aaa", "tap Save", "show", "tap Back",
                "type entVehicleNo ne11aaa", "toggle radioYes", "tap Save", "show", "tap Done",
                "tap Save", "wait 1500", "show" }).ToArray());

            Assert.Equal(new[]
            {
                "label: " + AppResources.EnterVehicleNumber,
                "label: " + AppResources.SelectAutoPayOption,
                "label: " + AppResources.InvalidVehicleNumber,
                "label: " + AppResources.VrmAlreadyExistsTitle,
                "label: " + Resource.EnableAutoPayTitle,
            }, Popups(output));
            // The vehicle was typed in lower case but is shown and stored in upper case. It is
            // saved with AutoPay off after AutoPay was refused for lack of a card.
            Assert.Contains("[1] NE11AAA | Remove | radioButton: off | Default vehicle | AutoPay | toggleIsChecked: off", LastShow(output));
            Assert.Equal(new[] { "AD11AAA:False", "NE11AAA:False" }, ServerVehicles(account));
        }

        [Fact]
        public void AVehicleIsEditedAndLeavingWithChangesAsksFirst()
        {
            var account = NewAccount("ED11AAA", true);
            // The dump order is as follows. An Update with no changes stays on the list. An edit
            // with AutoPay on is saved, since this account has a card. A toggle then Cancel brings
            // up the unsaved-changes popup. Stay keeps the edit page. Cancel then Leave drops the
            // toggle.
            var output = SignedIn(account, ToVehicles.Concat(new[] {
                "pick listViewVehicle 0", "tap Update", "show",
                "pick listViewVehicle 0", "type entVehicleNo ed22bbb", "toggle autoPayToggle", "tap Update", "wait 1500", "show",
                "pick listViewVehicle 0", "toggle autoPayToggle", "tap Cancel", "show", "tap Stay", "show", "tap Cancel", "tap Leave", "show" }).ToArray());

            var shows = output.Split("== ").Skip(1).ToArray();
            Assert.StartsWith("ViewVehicle", shows[0]);
            Assert.Contains("[0] ED22BBB | Remove | radioButton: on | Default vehicle | AutoPay | toggleIsChecked: on", shows[1]);
            Assert.Contains("label: " + AppResources.UnsavedChanges, shows[2]);
            Assert.StartsWith("EditVehicle", shows[3]);
            Assert.DoesNotContain("-- popup", shows[3]);
            Assert.Contains("[0] ED22BBB | Remove | radioButton: on | Default vehicle | AutoPay | toggleIsChecked: on", shows[4]);
            Assert.Equal(new[] { "ED22BBB:True" }, ServerVehicles(account));
        }

        [Fact]
        public void AVehicleIsRemovedOnlyAfterConfirmation()
        {
            var account = NewAccount("RM11AAA", false);
            // The first Remove opens the confirmation and Cancel keeps the vehicle. The second
            // Remove opens it again, and the popup's own Remove button deletes the vehicle.
            var output = SignedIn(account, ToVehicles.Concat(new[] {
                "tap Remove", "show", "tap Cancel", "show", "tap Remove", "tap Remove", "wait 1500", "show" }).ToArray());

            var shows = output.Split("== ").Skip(1).ToArray();
            Assert.Contains("label: " + AppResources.RemoveVehicleMessage, shows[0]);
            Assert.Contains("[0] RM11AAA", shows[1]);
            Assert.DoesNotContain("RM11AAA", shows[2]);
            Assert.Empty(ServerVehicles(account));
        }

        [Fact]
        public void AutoPayIsTurnedOnFromTheListAndOffFromTheAutoPayVehiclesPage()
        {
            var account = NewAccount("AU11AAA", true);
            // AutoPay is switched on from the vehicle list. A second sign-in then switches it off
            // from the AutoPay vehicles page, and the server is checked after each.
            var list = SignedIn(account, ToVehicles.Concat(new[] { "toggle toggleIsChecked", "wait 1500", "show", "back", "wait 500", "show" }).ToArray());
            Assert.Contains("[0] AU11AAA | Remove | radioButton: on | Default vehicle | AutoPay | toggleIsChecked: on", list);
            Assert.Equal(new[] { "AU11AAA:True" }, ServerVehicles(account));
            Assert.StartsWith("== MapPage", LastShow(list));

            var page = SignedIn(account, ToAutoPayVehicles.Concat(new[] { "show", "toggle autoPayToggle", "wait 1500", "show" }).ToArray());
            Assert.Contains("[0] AU11AAA | Auto Pay | autoPayToggle: on", page);
            Assert.Contains("[0] AU11AAA | Auto Pay | autoPayToggle: off", LastShow(page));
            Assert.Equal(new[] { "AU11AAA:False" }, ServerVehicles(account));
        }

        [Fact]
        public void AutoPayOnARegistrationHeldByAnotherAccountIsRefusedAndTurnedBackOff()
        {
            var account = NewAccount("AP21PAY", true);
            // The account has a card, so the refusal here comes from the registration itself and
            // not from payment.
            var output = SignedIn(account, ToAutoPayVehicles.Concat(new[] { "toggle autoPayToggle", "wait 1500", "show", "tap Back", "wait 500", "show" }).ToArray());

            Assert.Contains("label: " + Resource.EnableVRMInUse, output);
            Assert.Contains("[0] AP21PAY | Auto Pay | autoPayToggle: off", output);
            Assert.Equal(new[] { "AP21PAY:False" }, ServerVehicles(account));
            Assert.StartsWith("== MapPage", LastShow(output));
        }

        [Fact]
        public void AutoPayWithoutACardIsRefusedFromTheList()
        {
            var account = NewAccount("NC11AAA", false);
            var output = SignedIn(account, ToVehicles.Concat(new[] { "toggle toggleIsChecked", "wait 1500", "show" }).ToArray());

            Assert.Contains("label: " + Resource.EnableAutoPayTitle, output);
            Assert.Contains("toggleIsChecked: off", output);
            Assert.Equal(new[] { "NC11AAA:False" }, ServerVehicles(account));
        }

        private Account WithFiveFavourites()
        {
            var account = NewAccount("FA11AAA", false);
            var codes = new[] { "LON002", "LON003", "LON004", "LON005", "MAN001" };
            // Builds one patch with five replace operations. Slot numbers start at 1, so index 0
            // writes LON002 to FavCP1 and index 4 writes MAN001 to FavCP5.
            Send(HttpMethod.Put, "account/" + account.Reference,
                "[" + string.Join(",", codes.Select((c, i) => "{\"op\":\"replace\",\"path\":\"/CustomParameters/FavCP" + (i + 1) + "\",\"value\":\"" + c + "\"}")) + "]", account.Token);
            return account;
        }

        [Fact]
        public void ASixthFavouriteIsRefusedAndOneDeletedBySwipeIsSaved()
        {
            var account = WithFiveFavourites();
            // The test first tries to add a sixth favourite and gets the limit popup. It then
            // swipes Kings Cross to show Delete, deletes it and saves. OK closes the success
            // message, and a second tap on favoriteButton adds LON001.
            var output = SignedIn(account, ToFavourites.Concat(new[] {
                "show", "swipe " + KingsCross + " -80", "show", "tap Delete", "tap Save", "wait 1500", "show", "tap OK", "tap favoriteButton", "wait 1500", "show" }).ToArray());

            Assert.Contains("label: " + Resource.FavoriteReachingLimitTitle, output);
            var page = output.Substring(output.IndexOf("== FavouritesPage", StringComparison.Ordinal));
            Assert.Contains("[4] Manchester Piccadilly Station Approach, M1 | 2PB", page);
            Assert.Contains("[1] Kings Cross Pancras Road, N1C | 4AG | Delete", page);
            Assert.Contains("label: " + ApplicationConstants.FavoriteSaveSuccessMsg, page);
            Assert.StartsWith("== ParkingDetailsPage", LastShow(output));
            // Kings Cross held FavCP2 (LON003). After it is deleted, the later codes move up one
            // slot and LON001 takes the freed last slot.
            Assert.Equal("LON002,LON004,LON005,MAN001,LON001", ServerFavourites(account));
        }

        [Fact]
        public void DiscardedChangesLeaveTheFavouritesAsTheyWereAndOneOpensOnTheMap()
        {
            var account = WithFiveFavourites();
            var fromMenuToFavourites = new[] { "tap Menu", "pick MainMenuListView 8", "wait 1500" };
            // On the favourites page opened from the menu, the test deletes Kings Cross without
            // saving and leaves with <Back. It chooses Discard changes, then opens the page again
            // and taps the Manchester favourite.
            var output = SignedIn(account, fromMenuToFavourites.Concat(new[] {
                "swipe " + KingsCross + " -80", "tap Delete", "tap <Back", "show", "tap Discard changes", "wait 1000", "show" })
                .Concat(fromMenuToFavourites).Concat(new[] { "show", "tap \"Manchester Piccadilly Station Approach, M1 | 2PB\"", "wait 2000", "show" }).ToArray());

            var shows = output.Split("== ").Skip(1).ToArray();
            Assert.Contains("label: " + ApplicationConstants.FavouriteSaveConfirmMsg, output);
            Assert.StartsWith("MapPage", shows[1]);
            // After the discard, Kings Cross is still listed when the page is opened again, and
            // the server favourites are unchanged.
            Assert.Contains("Kings Cross Pancras Road", shows[shows.Length - 2]);
            Assert.StartsWith("MapPage", shows[shows.Length - 1]);
            // A favourite far from the phone is added to the map and shown.
            Assert.Contains("label: Manchester Piccadilly Station Approach, M1 2PB\nlabel: MAN001", shows[shows.Length - 1]);
            Assert.Equal("LON002,LON003,LON004,LON005,MAN001", ServerFavourites(account));
        }
    }
}
