/*
 * Wraps a typed ListTeamLeaguesView under GetTeamLeagueListResult, one level above the view.
 */
namespace RenraRix.Common
{
    public class GetTeamLeagueListResultModel
    {
        public ListTeamLeaguesView GetTeamLeagueListResult { get; set; }
    }
   
}
