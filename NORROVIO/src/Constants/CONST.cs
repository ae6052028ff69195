// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Menu states the QR page sets when it is left.
    /// </summary>
    public static class CONST
    {
        public const string PARK_PAGE = "PARK_PAGE";
    }
}
