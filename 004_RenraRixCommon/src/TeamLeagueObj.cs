/*
 * Wraps a full DisplayTeamLeagueView under a single Result property.
 */
namespace RenraRix.Common
{
    public class TeamLeagueObj
    {
        public DisplayTeamLeagueView Result { get; set; }
    }
}
