/*
 * Wraps a TeamPlayerRank under a single Result property.
 */
namespace RenraRix.Common
{
    public class TeamPlayerRankObj
    {
        public TeamPlayerRank Result { get; set; }
    }
}
