/*
 * Wraps a LeagueMatchInput under a property of the same name.
 */
namespace RenraRix.Common
{
    public class SaveTeamFixtureObj
    {
        public LeagueMatchInput LeagueMatchInput { get; set; }

    }
}
