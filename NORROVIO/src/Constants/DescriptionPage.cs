// generated-constants
namespace NORROVIO.Services
{
    /// <summary>
    /// Sample texts of the template data store.
    /// </summary>
    public static class DescriptionPage
    {
        /// <summary>
        /// Each value is a readable sentence-case text rather than a key.
        /// </summary>
        public const string activeSession = "Active session";
        public const string expiredSession = "Expired session";
        public const string expiredsessionStatus = "Expiredsession status";
        public const string noRecord = "No record";
        public const string paymentComplete = "Payment complete";
        public const string paymentFailed = "Payment failed";
        /// <summary>
        /// The name keeps its upper-case letters and digits, while the value spaces them and lowers
        /// most letters.
        /// </summary>
        public const string session13SE0001CCU = "Session13 se0001 ccu";
    }
}
