/*
 * Wrapper that RewardServices posts, with the input under RewardsView.
 */
namespace RenraRix.Common
{
    public class RewardsViewObj
    {
        public RewardsView RewardsView { get; set; }
    }
}
