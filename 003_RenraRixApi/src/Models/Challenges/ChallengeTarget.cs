/*
 * A target value paired with its reward points.
 */
namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeTarget
    {
        public string Target { get; set; }

        public double RewardPoints { get; set; }
    }
}
