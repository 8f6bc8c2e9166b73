namespace AppBanVe.Notification.Services
{
    /// <summary>
    /// The notification service; the app only resolves it when NotificationModule starts.
    /// </summary>
    public interface INotificationService
    {
    }
}
