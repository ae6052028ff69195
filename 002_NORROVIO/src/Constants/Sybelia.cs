namespace Sybelia.Common.Service
{
    /// <summary>
    /// Keys of the customer's custom parameters that say vehicles or favourite car parks are stored.
    /// </summary>
    public static class CustomParameter
    {
        public const string Vehicles = NORROVIO.Utilities.AppConstants.VRN + "1";
        public const string LastFavourightedLocations = NORROVIO.Utilities.AppConstants.FavCP + "1";
    }
}
