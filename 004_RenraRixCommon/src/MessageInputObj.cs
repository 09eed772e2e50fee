/*
 * MessageServices.SendMessage posts this, so the input sits under a MessageInput key.
 */
namespace RenraRix.Common
{
    public class MessageInputObj
    {
        public SendMessageInput MessageInput { get; set; }
    }
}
