// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Account states the server reports.
    /// </summary>
    public static class MppAccountStateConstants
    {
        public const string MPP_CLOSED = "CLOSED";
        public const string MPP_NOTVERIFIED = "NOTVERIFIED";
        public const string MPP_VERIFIED = "VERIFIED";
    }
}
