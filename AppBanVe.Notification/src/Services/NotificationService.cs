namespace AppBanVe.Notification.Services
{
    /// <summary>
    /// Implementation of INotificationService, held as one instance by the container.
    /// </summary>
    public class NotificationService : INotificationService
    {
    }
}
