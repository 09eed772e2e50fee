/*
 * Marks whether one reward is completed.
 */
namespace RenraRix.Api.Models.Challenges
{
    public class RewardCompleted
    {
        public string Id { get; set; }

        public bool Completed { get; set; }

    }
}
