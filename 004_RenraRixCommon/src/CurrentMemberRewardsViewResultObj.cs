/*
 * Reply wrapper whose JSON member Result deserializes into a CurrentMemberRewardsView.
 */
namespace RenraRix.Common
{
    public class CurrentMemberRewardsViewResultObj
    {
        public CurrentMemberRewardsView Result { get; set; }
    }
}
