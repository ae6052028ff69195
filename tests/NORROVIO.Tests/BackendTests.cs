/*
 * Calls the app's service helper directly against the fixture's test server, with no host process
 * in between. The constructor points NORROVIO_API_URL at the fixture's base URL before each test.
 * Each test then makes one helper call and checks the response state and the returned payload. The
 * calls cover a look-up of favourites, a tariff quote and a failed log-in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NORROVIO.Helper;
using NORROVIO.Models;
using NORROVIO.Utilities;
using Newtonsoft.Json;
using Xunit;

namespace NORROVIO.Tests
{
    /// <summary>
    /// The client's half of the backend (ServiceHelper over HttpService) against the server's stand-in.
    /// </summary>
    public class BackendTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The environment variable belongs to the whole process, so it is set again before every
        /// test of the class and is seen by anything else in this test process that reads it.
        /// </summary>
        public BackendTests(ServerFixture server) => Environment.SetEnvironmentVariable("NORROVIO_API_URL", server.BaseUrl);

        [Fact]
        public async Task FavouriteCarParksAreFoundByTheirCodes()
        {
            // Both codes must exist on the test server, and the helper must fill each favourite's
            // CarPark in place, since the last assertion reads it back from this same collection.
            var favourites = new ObservableCollection<FavoriteModel>
            {
                new FavoriteModel { CarParkCode = "LON001" },
                new FavoriteModel { CarParkCode = "MAN001" },
            };

            var response = await ServiceHelper.GetFavouriteListAPI(favourites);

            Assert.Equal(ServiceResponseState.Success, response.HelperResponseState);
            // Assert.All checks every favourite and fails if any CarPark code differs from the
            // favourite's own code.
            Assert.All(favourites, f => Assert.Equal(f.CarParkCode, f.CarPark.CarParkCode));
        }

        [Fact]
        public async Task TariffQuoteIsComputedForTheAskedStay()
        {
            // Starting five minutes ahead keeps the stay in the future; both times are written
            // with a literal Z, so a start of 10:00 gives an end of 12:00 in the request.
            var start = DateTime.UtcNow.AddMinutes(5);
            var request = new TariffRequestModel
            {
                Carparkcode = "LON001",
                CompanyId = MPPSettings.MPPCompanyId,
                StartDateTime = start.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                EndDateTime = start.AddHours(2).ToString("yyyy-MM-ddTHH:mm:ssZ"),
            };

            var response = await ServiceHelper.ParkingTariffQuoteAPI(NavigationConstants.ShortParkingTariffQuotePath, request);

            Assert.Equal(ServiceResponseState.Success, response.HelperResponseState);
            // Assert.Single requires exactly one rate and returns it, and the cast assumes the
            // success object is a TariffModel.
            var rate = Assert.Single(((TariffModel)response.HelperSuccessObject).rates);
            Assert.True(rate.amount > 0);
        }

        [Fact]
        public async Task WrongPasswordIsAFailureWithTheAppsMessage()
        {
            // The helper takes the log-in body already serialized, so the test builds the JSON
            // itself.
            var login = JsonConvert.SerializeObject(new LoginModel { Email = "demo@norrovio.test", Password = "not-it" });

            var response = await ServiceHelper.Login(login);

            Assert.Equal(ServiceResponseState.Fail, response.HelperResponseState);
            // The failure object must carry the app's AppResources.ServerError text, whatever the
            // server itself answered.
            Assert.Equal(AppResources.ServerError, response.HelperFailureObject.ErrorMessage);
        }
    }
}
