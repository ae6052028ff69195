/*
 * Drives the AutoPay, change-payment and add-vehicle pages through the host. Each run signs in on
 * a folder with a PIN already set, so it starts at the map. The duration converter is also tested
 * directly in this process. Page checks read the printed dumps, mostly the block after the last
 * "== " header.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using NORROVIO.Common.Converter;
using NORROVIO.Utilities;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The parking choice pages (AutoPay, change payment, add vehicle), through the host as a person
    /// uses them, and the rules they rest on.
    /// </summary>
    public class ParkingChoiceTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public ParkingChoiceTests(ServerFixture server)
        {
            this.server = server;
            // TestPlatform.Init runs before each test, because the converter test creates app code
            // inside this test process.
            TestPlatform.Init();
        }

        /// <summary>Signs in with a PIN already set up, so the app goes to the map.</summary>
        private string SignedIn(string email, params string[] commands) => server.SignedIn(email, HostProcess.PhoneWithPin(), commands);

        /// <summary>
        /// The shared opening steps: search for car park LON005 from pay by phone and open its
        /// payment page.
        /// </summary>
        private static readonly string[] ToAutoPay = { "tap Pay by phone", "type searchEntry LON005", "tap Pay for parking", "wait 1500" };

        /// <summary>
        /// Returns everything from the last header to the end, including the stderr section that
        /// HostProcess.Run appends.
        /// </summary>
        private static string LastShow(string output) => output.Substring(output.LastIndexOf("== "));

        [Fact]
        public void AutoPayPageListsTheAutoPayVehiclesAndFavouritesTheCarPark()
        {
            var output = SignedIn("ap.holder@norrovio.test", ToAutoPay.Concat(new[] { "show", "tap nonFavoriteYellow.png", "wait 1000", "show" }).ToArray());
            // Searching only from the first AutoPayPage dump keeps other dumps from satisfying the
            // code and vehicle checks.
            var first = output.Substring(output.IndexOf("== AutoPayPage"));
            Assert.Contains("label: LON005", first);
            Assert.Contains("AP21PAY", first);
            Assert.Contains("image: " + AppConstants.ICON_FAVOURITE_SELECTED, LastShow(output));
        }

        [Fact]
        public void AVehicleAddedFromAutoPayReturnsThereBesideTheOthersAndAMalformedOneIsRefused()
        {
            // The first entry contains '#' and must be refused; the lower-case second entry must
            // then be listed upper-cased, as the final assertion expects.
            var output = SignedIn("ap.holder@norrovio.test", ToAutoPay.Concat(new[] {
                "tap Add another vehicle", "type entVehicleNo AB#12", "tap Save", "show", "tap Not now",
                "type entVehicleNo ab12cde", "tap Save", "wait 1500", "show",
                "tap Back", "wait 1500", "type searchEntry LON003", "tap Pay for parking", "wait 2000", "tap Choose vehicle", "wait 1500", "show" }).ToArray());
            Assert.Contains("Please enter a valid vehicle registration.", output);
            var shows = output.Split("== ");
            // The output ends with a piece after the last header, so Length - 2 is the dump taken
            // after the valid vehicle was saved, which must be AutoPayPage again.
            Assert.StartsWith("AutoPayPage", shows[shows.Length - 2]);
            // The list is matched with its indexes and layout, so the new vehicle must come
            // second, after the account's existing AutoPay vehicle.
            Assert.Contains("[0] AP21PAY\n  [1] AB12CDE\n", LastShow(output));
        }

        [Fact]
        public void CardPageListsTheCustomersCardsAndLeadsToAddingOne()
        {
            var output = SignedIn("demo@norrovio.test", "tap Menu", "pick MainMenuListView 3", "wait 1500", "show", "tap Back", "wait 1000", "show",
                "tap Menu", "pick MainMenuListView 3", "wait 1500", "tap Add Payment Method", "wait 1000", "show");
            Assert.Contains("[0] VISA | Payment Details | 1111", output);
            // Some dump after the change-payment page must be the map, reached by tapping Back.
            Assert.Contains("== MapPage", output.Substring(output.IndexOf("== ChangePaymentPage")));
            Assert.StartsWith("== PaymentMethodPage", LastShow(output));
        }

        [Theory]
        [InlineData(60, "Max 1")]
        [InlineData(150, "Max 2 hours 30 mins")]
        [InlineData(1440, "Max 1 day")]
        public void DurationsReadInDaysHoursAndMinutes(int minutes, string text)
        {
            // Worked cases: 150 minutes reads as 2 hours 30 mins, 1440 as a day, and 60 gives just
            // "Max 1".
            Assert.Equal(text, new DurationStringConverter().Convert(minutes, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
