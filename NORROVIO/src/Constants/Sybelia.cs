namespace Sybelia.Common.Service
{
    /// <summary>
    /// Keys of the customer's custom parameters that say vehicles or favourite car parks are stored.
    /// </summary>
    public static class CustomParameter
    {
        public const string Vehicles = "Vehicles";
        public const string LastFavourightedLocations = "Favorites";
    }
}
