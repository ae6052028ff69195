namespace NORROVIO.Services
{
    /// <summary>
    /// delay is an int of milliseconds, so 5000 is five seconds and the longest possible delay is
    /// int.MaxValue, about 24.8 days.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Send customised notifications
        /// </summary>
        /// <param name="channelId">ID for which channel on Android to be used</param>
        /// <param name="notificationTitle">Title of the notification</param>
        /// <param name="notificationMessage">Message contained within the notification</param>
        /// <param name="action">Action to be used to allow user to take an additional instruction</param>
        /// <param name="actionText">Additional text used in the action button</param>
        /// <param name="delay">delay in the notification be generated (milliseconds)</param>
        bool SendNotification(string transactionId, string channelId, string notificationTitle, string notificationMessage, bool action, string actionText, int delay);

        /// <summary>
        /// Identifies the notification by transaction id, as SendNotification is keyed by its
        /// transactionId.
        /// </summary>
        bool CancelNotification(string parentTransactionId);
    }
}
