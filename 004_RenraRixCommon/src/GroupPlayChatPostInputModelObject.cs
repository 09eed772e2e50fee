/*
 * Wrapper that PostChat sends, putting the chat post under GroupPlayChatPostDetail.
 */
namespace RenraRix.Common
{
    public class GroupPlayChatPostInputModelObject
    {
        public GroupPlayChatPostInputModel GroupPlayChatPostDetail { get; set; }
    }
}
