/*
 * Member lists for one team, split into eligible, not eligible, applied, captains, supporters and
 * non-team members, with edit flags and paging. No constructor runs, so each list and Pagination
 * is null until assigned. The Total counts are set separately, not derived from the lists.
 */
using System.Collections.Generic;
namespace RenraRix.Common
{
    public class TeamMemberList
    {
        public List<MemberListItem> Members { get; set; }
        public bool CanEditSquad { get; set; }
        public bool IsUserMember { get; set; }
        public string TeamId { get; set; }
        public string TeamCategoryId { get; set; }
        public string TeamTypeId { get; set; }
        public PaginationView Pagination { get; set; }
        /// <summary>
        /// SearchTerm and Flag have internal setters, so only code in this assembly can assign
        /// them, though any caller can read them.
        /// </summary>
        public string SearchTerm { get; internal set; }
        public string Flag { get; internal set; }
        public List<MemberListItem> NotEligibleMembers { get; set; }
        public List<MemberListItem> EligibleMembers { get; set; }
        public List<MemberListItem> AppliedMembers { get; set; }
        public List<MemberListItem> Captains { get; set; }
        public List<MemberListItem> TeamSupporters { get; set; }
        public List<MemberListItem> NonTeamMembers { get; set; }
        public int TotalNotEligibleMembersCount { get; set; }
        public int TotalEligibleMembersCount { get; set; }
        public int TotalAppliedMembersCount { get; set; }
        public int TotalNonTeamMembersCount { get; set; }
    }
}
