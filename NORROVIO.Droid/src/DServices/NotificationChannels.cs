namespace NORROVIO.DServices
{
    /// <summary>
    /// Namespace imported by AndroidNotificationService. The channel a notification is posted on
    /// is named by the caller of INotificationService.SendNotification, so nothing is defined here
    /// yet.
    /// </summary>
    internal static class NotificationChannels
    {
    }
}
