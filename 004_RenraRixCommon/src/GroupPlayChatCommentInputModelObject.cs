/*
 * Wrapper that CommentChat posts, putting the comment under GroupPlayCommentPostDetail.
 */
namespace RenraRix.Common
{
    public class GroupPlayChatCommentInputModelObject
    {
        public GroupPlayChatCommentInputModel GroupPlayCommentPostDetail { get; set; }
    }
}
