/*
 * Drives the app through HostProcess, as a guest or as a signed-in customer, against the
 * ServerFixture's backend, and checks the text the host prints for map pins, list rows, labels and
 * popups. Each host run takes a list of commands such as tap, type, pick, wait, back and show, and
 * returns all printed output as one string. The tests match that string with substrings and
 * regular expressions, often cutting it at "== " page headers to inspect a single screen. Some
 * tests first post JSON to the server to set up an account, card and session. The last two tests
 * call ParkMapListManager and the view models directly, with no host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using NORROVIO.Models;
using NORROVIO.Utilities;
using NORROVIO.ViewModels;
using NORROVIO.ViewModels.Parking;
using Prism.Navigation;
using Xamarin.Forms.Maps;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The map and car park search (MapPage, ParkListPage), through the host as a person uses them,
    /// and the rules they rest on.
    /// </summary>
    public class MapTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The host reads this "latitude,longitude" text from NORROVIO_POSITION, and the tests
        /// measure every expected distance in miles from this point.
        /// </summary>
        private const string CentralLondon = "51.5074,-0.1278";
        /// <summary>
        /// xUnit shares one server among all tests of the class, so tests that write to it register
        /// a fresh e-mail address to keep their data apart.
        /// </summary>
        private readonly ServerFixture server;

        public MapTests(ServerFixture server)
        {
            this.server = server;
            // xUnit builds a new instance of the class for each test, so this call runs before
            // every test, not once per class.
            TestPlatform.Init();
        }

        /// <summary>
        /// Prepend adds each item at the front, so the second Prepend goes first. The run is "tap
        /// Continue as guest", then "wait 2000", then the given commands, which lets the map load
        /// before they start.
        /// </summary>
        private string AsGuest(string position, params string[] commands) =>
            HostProcess.Run(null, server.Settings(("NORROVIO_POSITION", position)), commands.Prepend("wait 2000").Prepend("tap Continue as guest").ToArray());

        /// <summary>Signs in with a PIN already set up, so the app goes to the map.</summary>
        private string SignedIn(string email, string dataDir, params string[] commands) => server.SignedIn(email, HostProcess.WithPin(dataDir), commands);

        /// <summary>
        /// System.Text.Json keeps the anonymous object's property names as written, for example
        /// Carparkcode and customerId. Calls block on Result, and EnsureSuccessStatusCode throws on
        /// a non-2xx reply, so a failed setup stops the test before the app is started.
        /// </summary>
        private JsonNode Post(string path, object body)
        {
            using var http = new HttpClient();
            var response = http.PostAsync(server.BaseUrl + path, new StringContent(System.Text.Json.JsonSerializer.Serialize(body), Encoding.UTF8, "application/json")).Result;
            return JsonNode.Parse(response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }

        private static string Navigation(string page) => $"Prism navigation to '{page}' failed";

        // ---- the jobs, from SplashActivity

        [Fact]
        public void OpeningTheMapPinsTheCarParksNearMeAndListsThemNearestFirst()
        {
            // The output holds two shown screens: the map, then the list opened by tapping List.
            var output = AsGuest(CentralLondon, "show", "tap List", "show");

            Assert.Contains("map map: 4 pins", output);
            Assert.Contains("label: LON002", output);
            // A dot does not match a newline, so each .* stays within one row. The three rows must
            // therefore appear on consecutive lines in this order, nearest first, from 0.5 to 1.9
            // miles.
            Assert.Matches(new Regex(@"\[0\] Covent Garden Drury Lane .*0\.5 miles.*\n.*\[1\] Kings Cross Pancras Road .*1\.8 miles.*\n.*\[2\] London Bridge Tooley Street .*1\.9 miles"), output);
        }

        [Fact]
        public void SearchByCodeOrPlaceMovesTheMapToTheMatches()
        {
            // The three searches are by car park code, by place name and by postcode, each
            // followed by its own show.
            var output = AsGuest(CentralLondon, "type searchEntry LON004", "show", "type searchEntry Greenwich", "show", "type searchEntry SE1 2TF", "show");

            // Splitting on the MapPage header leaves the text before the first header at index 0,
            // so indices 1 to 3 are read as the three searches' screens in order.
            var screens = output.Split("== MapPage");
            Assert.Contains("map map: 2 pins", screens[1]);
            Assert.Contains("label: Canary Wharf Westferry Circus, E14 8RR", screens[1]);
            Assert.Contains("label: Greenwich Peninsula Millennium Way, SE10 0DX", screens[2]);
            // The car park standing on the searched postcode is the nearest, at no distance at all.
            Assert.Contains("label: London Bridge Tooley Street, SE1 2TF", screens[3]);
        }

        [Fact]
        public void TheListIsSearchedAndAPickedCarParkStartsItsPayment()
        {
            // Each search replaces the previous one's text. The pick then selects row 1 of the
            // list as it stands after the "Canary Wharf" search.
            var output = AsGuest(CentralLondon, "tap List", "type searchCarPark SE1 2TF", "show", "type searchCarPark Canary Wharf", "show", "pick lvCarParkList 1", "show");

            // Rows are matched on their whole printed text: name, street, distance, payment type
            // and the selection marker.
            Assert.Contains("[2] London Bridge Tooley Street | 64 Tooley Street | 1.9 miles | P&D (selected)", output);
            Assert.Contains("[1] Canary Wharf Westferry Circus | Westferry Circus | 4.4 miles | P&D (selected)", output);
            Assert.Contains("== " + AppConstants.NAVIGATE_PARKINGDETAILPAGE, output);
        }

        [Fact]
        public void ACarParksTariffsTimesAndFeaturesAreShownInItsDetails()
        {
            // The details tabs are opened in turn; each show prints the rows of the tab just
            // tapped.
            var output = AsGuest(CentralLondon, "tap More details", "show", "tap Times", "show", "tap Features", "show");

            Assert.Contains("[0] Up to 1 hour | £6.00", output);
            Assert.Contains("[1] Monday | 00:00-23:59", output);
            Assert.Contains("[0] CarParkType | Underground", output);
        }

        [Fact]
        public void FavouriteAndRecentCarParksAreOfferedInTheSearchAndOneIsPicked()
        {
            // Guid format "N" gives 32 hex digits without hyphens, so every run registers an
            // address the shared server has not seen.
            var email = $"map{Guid.NewGuid():N}@norrovio.test";
            // FavCP1 and FavCP2 carry the two favourite car park codes. The CustomerId from the
            // registration reply keys the card, quote and session posts below.
            var customer = (string)Post("customer/register", new { Email = email, Password = "Parking123!", FirstName = "Fay", CustomParameters = new { FavCP1 = "LON004", FavCP2 = "LON005" } })["CustomerId"];
            Post("payment/card", new { customerId = customer, cardNumber = "4111111111111111", expiryDate = "12/30" });
            // The quote covers a stay from three hours ago to one hour ago, written in UTC with a
            // trailing Z. Only the first rate's quoteId is used.
            var quote = Post("tariff/gettariff", new { Carparkcode = "LON003", CustomerId = customer, StartDateTime = DateTime.UtcNow.AddHours(-3).ToString("yyyy-MM-ddTHH:mm:ssZ"), EndDateTime = DateTime.UtcNow.AddHours(-1).ToString("yyyy-MM-ddTHH:mm:ssZ") });
            // Buying this session at LON003 is what puts Kings Cross Pancras Road in the recents
            // list asserted below.
            Post("pdsession", new { customerId = customer, quoteId = (string)quote["rates"][0]["quoteId"], locationId = "LON003", VRM = "AB12 CDE" });

            // Search is opened twice: first to pick a favourite, then, after back, to pick
            // Greenwich. The wait lets the last page load before the final show.
            var output = SignedIn(email, HostProcess.NewDataDir(), "tap Search", "show", "tap Canary Wharf Westferry Circus", "show",
                "back", "tap Search", "tap Greenwich Peninsula Millennium Way", "wait 1500", "show");

            // The regex requires the favourite to be row 0 directly under the list header.
            Assert.Matches(new Regex(@"list favoritesList:\n\s+\[0\] Canary Wharf Westferry Circus\n"), output);
            Assert.Matches(new Regex(@"list recentsList:\n\s+\[0\] Kings Cross Pancras Road\n"), output);
            Assert.Contains("== " + AppConstants.NAVIGATE_PARKINGDETAILPAGE, output);
            // A QR-code car park (Ticketless ANPR, no pay on arrival) pays for parking as its pin does.
            Assert.StartsWith("AutoPayPage", output.Split("\n== ").Last());
        }

        [Fact]
        public void StartingToParkOpensTheQrTheAutoPayOrTheParkingDetailsPage()
        {
            var dataDir = HostProcess.NewDataDir();
            // This writes a CustomerQR row into the app's SQLite file in the new data folder
            // before the host starts, so the app finds a stored code for customer 100001.
            using (var db = new SQLite.SQLiteConnection(Path.Combine(dataDir, AppConfiguration.NORROVIO_DB)))
            {
                db.CreateTable<CustomerQR>();
                db.Insert(new CustomerQR { CustomerID = "100001", QRCode = "iVBORw0KGgo=" });
            }

            // "Pay by phone" opens the QR route. The AutoPay toggle label is checked on LON005's
            // details, and LON001 is reached after going back, so all three pages appear in one
            // output.
            var output = SignedIn("demo@norrovio.test", dataDir,
                "tap Pay by phone", "show", "tap Park", "wait 1000", "type searchEntry LON005", "show", "tap Pay for parking", "show", "back", "type searchEntry LON001", "tap Pay for parking", "show");

            Assert.Contains("== ParkQRPage", output);
            Assert.Contains("label: " + AppConstants.LABEL_EQUIPMENTTYPE_AUTOPAY_NAME, output);
            Assert.Contains("label: " + Strings.EnableAutoPay, output);
            Assert.Contains("== AutoPayPage", output);
            Assert.Contains("== " + AppConstants.NAVIGATE_PARKINGDETAILPAGE, output);
        }

        // ---- what goes wrong

        [Theory]
        [InlineData("NORROVIO_LOCATION_PERMISSION", "denied", AppResources.LocationTitle)]
        [InlineData("NORROVIO_LOCATION_SERVICES", "off", AppResources.EnableLocationServicesMessage)]
        public void WithoutLocationTheMapAsksForIt(string setting, string value, string prompt)
        {
            // Settings starts from the API address and adds each pair in turn, so this run gets
            // both the position and the location switch under test.
            var settings = server.Settings(("NORROVIO_POSITION", CentralLondon), (setting, value));

            var output = HostProcess.Run(null, settings, "tap Continue as guest", "wait 2000", "show");

            Assert.Contains("label: " + prompt, output);
        }

        [Fact]
        public void FarFromEveryCarParkTheMapSaysNoneIsNearby()
        {
            // From this position the London car parks are far away. Ok dismisses the "none nearby"
            // message, and the last screen is checked for any remaining popup.
            var output = AsGuest("51.752,-1.2577", "show", "tap Ok", "show");

            Assert.Contains("map map: 1 pin", output);
            Assert.Contains("label: " + AppResources.NoLocationsFoundNearby, output);
            // LastIndexOf finds the final page header, so only the screen shown after tapping Ok
            // is searched.
            Assert.DoesNotContain("-- popup", output.Substring(output.LastIndexOf("== ")));
        }

        [Fact]
        public void WithNoCarParkWithin3MilesTheMapLooksWithin25()
        {
            var output = AsGuest("51.4613,-0.3037", "show");

            Assert.Contains("map map: 6 pins", output);
            Assert.DoesNotContain(AppResources.NoLocationsFoundNearby, output);
        }

        [Fact]
        public void ASearchOfTwoCharactersAsksForMore()
        {
            // "ab" has two characters and brings the more-information prompt. "Zzzqx" has no match
            // and brings the Whoops message. Done closes each one, and the last screen must be
            // free of popups.
            var output = AsGuest(CentralLondon, "type searchEntry ab", "show", "tap Done", "type searchEntry Zzzqx", "show", "tap Done", "show");

            Assert.Contains("label: " + Resource.EnterMoreInfo, output);
            Assert.Contains("label: " + Resource.Whoops, output);
            Assert.DoesNotContain("-- popup", output.Substring(output.LastIndexOf("== ")));
        }

        // ---- the rules underneath

        [Fact]
        public void DistancesAreInMilesAndTheListIsNearestFirst()
        {
            // The two points lie about 163 miles apart along the Earth's surface; the range allows
            // for the radius and rounding the formula uses.
            Assert.InRange(ParkMapListManager.GetDistanceBetweenInMiles(new Position(51.5074, -0.1278), new Position(53.4808, -2.2426)), 162, 165);

            // ParkLocations lives on a shared singleton, so the list view model built next reads
            // these three car parks.
            ParkMapListManager.Instance.ParkLocations = new List<CarParkModel>
            {
                new CarParkModel { CarParkCode = "FAR", Distance = 9.5 },
                new CarParkModel { CarParkCode = "NEAR", Distance = 0.4 },
                new CarParkModel { CarParkCode = "MID", Distance = 2.1 },
            };
            var list = new ParkListPageViewModel(null);
            // Navigating to the list sorts by Distance ascending, 0.4, 2.1, 9.5, giving NEAR, MID,
            // FAR.
            list.OnNavigatedTo(new NavigationParameters());

            Assert.Equal(new[] { "NEAR", "MID", "FAR" }, list.ParkingLists.Select(c => c.CarParkCode));
            // The comparer treats car parks with the same CarParkCode as equal, so Distinct leaves
            // one of the two.
            Assert.Single(new[] { new CarParkModel { CarParkCode = "A" }, new CarParkModel { CarParkCode = "A" } }.Distinct(new CarParkEqualityComparer()));
        }

        [Fact]
        public void TariffsAndOpeningTimesAreReadFromTheCarParksText()
        {
            var map = new MapPageViewModel(null);
            // Tariffs are split on '|' into "duration:rate" pairs, and "broken:1:2", with two
            // colons, is left out. "&pound;" becomes "£". Only the five weekdays are expected from
            // OpenHours, so the "SA-M" part adds no day.
            var carPark = new CarParkModel
            {
                TariffDetails = "Up to 1 hour:&pound;4.50|broken:1:2|Up to 2 hours:&pound;8.20",
                OpenHours = "M-F 06:00-23:30;SA-M 07:00-12:00",
            };

            Assert.Equal(new[] { "Up to 1 hour £4.50", "Up to 2 hours £8.20" }, map.GetCarParkTariffs(carPark).Select(t => t.Duration + " " + t.Rate));
            Assert.Equal(new[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday" }, map.GetOpeningHours(carPark).Select(t => t.Day));
        }
    }
}
