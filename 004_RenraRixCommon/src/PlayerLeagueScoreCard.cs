/*
 * Declares no members; an instance holds no score card data.
 */
namespace RenraRix.Common
{
    public class PlayerLeagueScoreCard
    {
    }
}
