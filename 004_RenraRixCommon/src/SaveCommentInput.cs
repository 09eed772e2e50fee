/*
 * The data for saving a comment on a news item: its body, a notification flag, the community, the
 * poster and title of the news item, the UserName, and the item's id.
 */
namespace RenraRix.Common
{
    public class SaveCommentInput
    {
        public string Body { get; set; }

        public bool CommentNotification { get; set; }

        public string CommunityId { get; set; }

        public string NewsItemPostedByUserId { get; set; }

        public string NewsTitle { get; set; }

        public string UserName { get; set; }

        public string NewsItemId { get; set; }
    }
}
