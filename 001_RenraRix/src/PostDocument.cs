using System;
using System.Collections.Generic;
using RenraRix.Common.Models.FeedPost;

namespace RenraRix
{
    /// <summary>
    /// One post of the user's feed. FeedId names the user's feed entry (it falls back to Id);
    /// IsRead is the user's read state.
    /// </summary>
    public class PostDocument
    {
        public string Id { get; set; }
        public string FeedId { get; set; }
        public PostType PostType { get; set; }
        public string Title { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Content { get; set; }
        public bool IsRead { get; set; }
        public List<FeedAction> FeedActions { get; set; }
    }
}
