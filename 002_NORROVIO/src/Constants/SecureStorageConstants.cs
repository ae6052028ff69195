// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys of what the sign-in keeps in secure storage.
    /// </summary>
    public static class SecureStorageConstants
    {
        public const string SESSION_CUSTOMER_DETAILS = "Session customer details";
    }
}
