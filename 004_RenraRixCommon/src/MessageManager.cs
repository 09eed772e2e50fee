namespace RenraRix.Common
{
    /// <summary>
    /// A message thread the user is in.
    /// </summary>
    public class MessageManager
    {
        public string MessageId { get; set; }

        public string CommunityId { get; set; }

        public string Subject { get; set; }
    }
}
