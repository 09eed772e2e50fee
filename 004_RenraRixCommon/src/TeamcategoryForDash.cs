using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A team category of a competition: whether the user is eligible for it, has applied or is in
    /// a squad, and its team types and teams.
    /// </summary>
    public class TeamcategoryForDash
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Eligible { get; set; }
        public bool Applied { get; set; }
        public bool InSquad { get; set; }
        public List<DashTeamTypeItem> DashTeamTypes { get; set; }
        public List<DashTeamItem> DashTeams { get; set; }
    }
}
