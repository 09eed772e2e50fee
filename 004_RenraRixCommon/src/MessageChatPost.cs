/*
 * A thread post; MessangingService fills only UserName and MessageId for reading and leaving.
 */
namespace RenraRix.Common
{
    public class MessageChatPost
    {
        public string UserName { get; set; }

        public string CommunityId { get; set; }

        public string Body { get; set; }

        public string MessageId { get; set; }
    }
}
