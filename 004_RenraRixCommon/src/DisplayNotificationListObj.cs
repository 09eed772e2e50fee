namespace RenraRix.Common
{
    /// <summary>
    /// A notification that opens a message thread: the community and subject shown on its banner.
    /// </summary>
    public class DisplayNotificationListObj
    {
        public string CommunityName { get; set; }

        public string Subject { get; set; }
    }
}
