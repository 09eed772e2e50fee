/*
 * Names the kinds of league by who takes part: individuals, singles or teams.
 */
namespace RenraRix.Common
{
    public enum LeagueType
    {
        Individual,
        Singles,
        Team,
        Teams
    }
}
