/*
 * MessangingService posts this, so the JSON nests the post under a MessageChatPost key.
 */
namespace RenraRix.Common
{
    public class MessageChatPostObj
    {
        public MessageChatPost MessageChatPost { get; set; }
    }
}
