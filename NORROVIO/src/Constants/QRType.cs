// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Kinds of QR code the QR page shows.
    /// </summary>
    public static class QRType
    {
        public const string CustomerQR = "CustomerQR";
    }
}
