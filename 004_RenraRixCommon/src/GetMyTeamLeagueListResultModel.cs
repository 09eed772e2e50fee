/*
 * Carries the my-team-league list as one string, unlike GetTeamLeagueListResultModel, which holds
 * a typed view.
 */
namespace RenraRix.Common
{
    public class GetMyTeamLeagueListResultModel
    {
        public string GetMyTeamLeagueListResult { get; set; }
    }
}
