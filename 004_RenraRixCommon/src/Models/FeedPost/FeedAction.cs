namespace RenraRix.Common.Models.FeedPost
{
    /// <summary>
    /// An action offered on a feed post; the app stamps each with its post's type, feed id,
    /// document id and (for the post types that need it) content.
    /// </summary>
    public class FeedAction
    {
        public PostType PostType { get; set; }
        public string FeedId { get; set; }
        public string PostDocumentId { get; set; }
        public string Content { get; set; }
    }
}
