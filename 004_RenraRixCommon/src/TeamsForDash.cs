using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The team categories of a competition with their team types and teams, as seen by the user.
    /// </summary>
    public class TeamsForDash
    {
        public List<TeamcategoryForDash> DashCategories { get; set; }
    }
}
