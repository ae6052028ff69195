using System;

namespace NORROVIO.Utilities
{
    /// <summary>
    /// Where the app's backend and services are. The base address is a setting so that every run
    /// points at the server on this machine.
    /// </summary>
    public static class AppConfiguration
    {
        public const string NORROVIO_DB = "NORROVIO.db3";

        public static string ApiBaseUrl => Environment.GetEnvironmentVariable("NORROVIO_API_URL") ?? "http://127.0.0.1:5080/";

        /// <summary>
        /// The hosted card page; {0} is the customer id and {1} the screen it was opened for.
        /// </summary>
        public static string PaymentPageUrl => Environment.GetEnvironmentVariable("NORROVIO_PAYMENT_URL") ?? ApiBaseUrl + "payment?customerId={0}&source={1}";

        /// <summary>
        /// The geocoding service the map's place search asks; {0} is the place name.
        /// </summary>
        public static string GeocodingUrl => Environment.GetEnvironmentVariable("NORROVIO_GEOCODING_URL") ?? ApiBaseUrl + "geocode/json?address={0}";

        public static string OCPKey => Environment.GetEnvironmentVariable("NORROVIO_OCP_KEY") ?? string.Empty;

        public const string DROID_APPCENTER_KEY = "norrovio-android";
        public const string IOS_APPCENTER_KEY = "norrovio-ios";
    }
}
