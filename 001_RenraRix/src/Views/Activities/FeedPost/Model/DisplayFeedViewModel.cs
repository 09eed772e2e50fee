using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Common.Models.AppleHealthTracker;

namespace RenraRix.Views.Activities.FeedPost.Model
{
    /// <summary>
    /// One page of the user's feed, with the user's ids, unread count and the health tracker
    /// state that comes back with it.
    /// </summary>
    public class DisplayFeedViewModel
    {
        public List<PostDocument> Posts { get; set; }
        public List<string> Errors { get; set; }
        public int FeedUnreadCount { get; set; }
        public bool hasCommunities { get; set; }
        public string UserId { get; set; }
        public string MemberId { get; set; }

        public List<TrackerActivity> TrackerActivities { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsAppleHealthTrackerConnected { get; set; }
        public AppleHealthLastSync AppleHealthLastSync { get; set; }
    }
}
