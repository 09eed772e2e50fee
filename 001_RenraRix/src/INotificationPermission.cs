/*
 * Contract for registering the app to receive notifications.
 */
namespace RenraRix
{
    public interface INotificationPermission
    { 
        void RegisterNotification();
    }
}
