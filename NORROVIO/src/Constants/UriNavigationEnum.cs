// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Pages named in navigation URIs.
    /// </summary>
    public static class UriNavigationEnum
    {
        public const string CodingQRCodePage = "HomePage/BaseNavigationPageView/ParkQRPage";
    }
}
