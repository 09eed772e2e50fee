/*
 * Input model for adding a list of members to a group, together with the activity, session and
 * payment context the request carries.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class AddMembersInGroupInput
    {
        public string GroupId { get; set; }
        /// <summary>
        /// MembersId is not initialised, so it is null until a caller assigns a list.
        /// </summary>
        public List<string> MembersId { get; set; }
        public string Flag { get; set; }
        public string GroupSource { get; set; }
        public string ActivityId { get; set; }
        public string GroupPlayId { get; set; }
        public string Username { get; set; }
		public string CommunityId { get; set; }
		public GpType GpType { get; set; }
        public ActivityType ActivityType { get; set; }
        public Models.GroupPlay.SessionType SessionType { get; set; }
        /// <summary>
        /// Bookable, PayFromBalance and CanOverrideUserPrices are plain bools and read false when
        /// not set.
        /// </summary>
        public bool Bookable { get; set; }
        public bool PayFromBalance { get; set; }
        public bool CanOverrideUserPrices { get; set; }

    }
}
