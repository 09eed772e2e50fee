/*
 * Holds a single boolean, AppEmailNotifications, with no logic attached.
 */
namespace RenraRix.Common
{
    public class MessagesRead
    {
        public bool AppEmailNotifications { get; set; }
    }
}
