/*
 * A page of short team entries, with Teams created empty. TeamsCount and PageSize are stored
 * figures, so TeamsCount is not derived from Teams.Count.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class TeamListWithShortDetails
    {
        public List<TeamShortDetails> Teams { get; set; }
        public int TeamsCount { get; set; }
        public int PageSize { get; set; }
        public string TeamListDescription { get; set; }
        public TeamListWithShortDetails()
        {
            this.Teams = new List<TeamShortDetails>();
        }
    }
}
