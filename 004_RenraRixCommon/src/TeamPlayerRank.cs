/*
 * Player ranking data for one team type and category. RankedPlayer pairs an Id with a string Rank,
 * while UnRankedPlayer and Members hold full Member objects. With no constructor, all three lists
 * are null until assigned.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class TeamPlayerRank
    {
        public string TeamTypeId { get; set; }
        public string TeamTypeName { get; set; }
        public string TeamCategoryId { get; set; }
        public IList<Member> Members { get; set; }
        public string CommunityName { get; set; }
        public List<TeamMemberPlayerRanking> RankedPlayer { get; set; }
        public List<Member> UnRankedPlayer { get; set; }
        public bool CanEdit { get; set; }
        public string  communityId { get; set; }
        public string communitySlug { get; set; }
        public string TeamCategoryName { get; set; }
    }

    public class TeamMemberPlayerRanking
    {
        public string Id { get; set; }
        public string Rank { get; set; }
    }
}
