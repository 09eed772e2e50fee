/*
 * MessangingService.GetUserMessages deserializes replies into this and returns its Result.
 */
namespace RenraRix.Common
{
    public class MessageViewResultObj
    {
        public MessageView Result { get; set; }
    }
}
