/*
 * Holds one arrangement with the members who registered interest in it, split into active and
 * inactive lists, plus its optional date, place and arranger.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class Arrangement
    {
        public bool Closed { get; set; }
        public string Id { get; set; }
        public string ArrangerId { get; set; }
        public string Group { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// LastModified is non-nullable, so an arrangement that never had it set holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastModified { get; set; }
        public List<ArrangementInterest> InterestedMembers { get; set; }
        public List<ArrangementInterest> InactiveInterestedMembers { get; set; }
        public DateTime? Date { get; set; }
        public string Time { get; set; }
        public string Location { get; set; }
        public string PostCode { get; set; }
        public int? NumberOfPeople { get; set; }
        public Member Arranger { get; set; }
        public string CommunityId { get; set; }

        /// <summary>
        /// Both interest lists start empty rather than null, so callers can add to or iterate them
        /// straight after construction.
        /// </summary>
        public Arrangement()
        {
            InterestedMembers = new List<ArrangementInterest>();
            InactiveInterestedMembers = new List<ArrangementInterest>();
        }
    }

    /// <summary>
    /// One member's interest entry, with the member's notes, email id and name stored beside
    /// MemberId.
    /// </summary>
    public class ArrangementInterest
    {
        public string MemberId { get; set; }
        public string Notes { get; set; }
        public string MemberEmailId { get; set; }
        public string Name { get; set; }
    }
}
