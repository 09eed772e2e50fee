/*
 * Result data for shared activities, split into four lists by kind: tournaments, player leagues,
 * ladders and team leagues. Each entry is a SharedActivityListItem. DisplaySharedActivityViewObj
 * wraps the view under Result.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DisplaySharedActivityView : BaseCommunityView
    {
        /// <summary>
        /// The four lists and the inherited Errors list start empty, so a reply that omits a list
        /// still enumerates as empty rather than null.
        /// </summary>
        public DisplaySharedActivityView()
        {
            Tournaments = new List<SharedActivityListItem>();
            PlayerLeagues = new List<SharedActivityListItem>();
            Ladders = new List<SharedActivityListItem>();
            TeamLeagues = new List<SharedActivityListItem>();
            Errors = new List<string>();
        }

        public List<SharedActivityListItem> Tournaments { get; set; }
        public List<SharedActivityListItem> PlayerLeagues { get; set; }
        public List<SharedActivityListItem> Ladders { get; set; }
        public List<SharedActivityListItem> TeamLeagues { get; set; }
    }

    public class DisplaySharedActivityViewObj
    {
        public DisplaySharedActivityView Result { get; set; }
    }

    /// <summary>
    /// One activity row. The Host fields identify the community that holds the activity.
    /// IsUserMember and IsPrivate default to false when absent.
    /// </summary>
    public class SharedActivityListItem
    {
        public string ActivityId { get; set; }
        public string ActivityName { get; set; }
        public string ActivityType { get; set; }
        public string HostCommunityName { get; set; }
        public string HostCommunityId { get; set; }
        public string HostRavenId { get; set; }
        public string HostSlug { get; set; }
        public bool IsUserMember { get; set; }
        public bool IsPrivate { get; set; }
        public string SportId { get; set; }
    }
}
