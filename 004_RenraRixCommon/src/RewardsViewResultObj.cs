/*
 * Reply shape that GetCommunityRewards deserializes, with the view under Result.
 */
namespace RenraRix.Common
{
    public class RewardsViewResultObj
    {
        public RewardsView Result { get; set; }
    }
}
