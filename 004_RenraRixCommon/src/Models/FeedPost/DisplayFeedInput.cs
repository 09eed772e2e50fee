using System.Collections.Generic;

namespace RenraRix.Common.Models.FeedPost
{
    /// <summary>
    /// The user's feed state sent back: the app, or the feed ids the user has read.
    /// </summary>
    public class DisplayFeedInput
    {
        public string UserName { get; set; }
        public string AppName { get; set; }
        public List<string> FeedIds { get; set; }
    }
}
