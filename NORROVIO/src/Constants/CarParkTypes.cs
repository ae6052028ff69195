// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Car park type names a session reports.
    /// </summary>
    public static class CarParkTypes
    {
        public const string Multisurfaceparking = "Multisurfaceparking";
        public const string OnstreetParking = "Onstreet parking";
    }
}
