/*
 * Data for a list of one category's teams grouped by team type: TeamTypes holds TeamRuleListItem
 * groups, each with its own Teams, and NonCMTeams holds a further team list. Both start empty.
 */
using System.Collections.Generic;
namespace RenraRix.Common
{
    public class TeamListPartialView : BaseCommunityInput
    {
        public string CategoryId { get; set; }
        public string CategoryName { get; set; }
        public List<TeamRuleListItem> TeamTypes { get; set; }
        public bool IsUserAdministrator { get; set; }
        public bool IsMerchant { get; set; }
        public bool IsPrimaryContact { get; set; }
        public string Sport { get; set; }
        public string Country { get; set; }
        public string TeamId { get; set; }
        public double TotalPrice { get; set; }
        /// <summary>
        /// PrimaryContactDetail is one Member, PrimaryContactDetail_ForMobile is a list and
        /// PrimaryContactString is a string; nothing here keeps them in step.
        /// </summary>
        public Member PrimaryContactDetail { get; set; }
        public string PrimaryContactString { get; set; }
        public List<Member> PrimaryContactDetail_ForMobile { get; set; }
        public string MerchantId { get; set; }
        public IList<TeamListItem> NonCMTeams { get; set; }
        public TeamListPartialView()
        {
            TeamTypes = new List<TeamRuleListItem>();
            NonCMTeams = new List<TeamListItem>();
        }
    }
    public class TeamRuleListItem
    {
        public string TeamTypeId { get; set; }
        public string TeamTypeName { get; set; }
        /// <summary>
        /// A string, unlike the double TotalPrice on the parent view, so it is not parsed or summed
        /// here.
        /// </summary>
        public string TeamEntryPrice { get; set; }
        public IList<TeamListItem> Teams { get; set; }
        public TeamRuleListItem()
        {
            this.Teams = new List<TeamListItem>();
        }
    }
}
