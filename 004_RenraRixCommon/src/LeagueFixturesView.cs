/*
 * Declares a league fixtures view class with no members of its own.
 */
namespace RenraRix.Common
{
    public class LeagueFixturesView
    {
    }
}
