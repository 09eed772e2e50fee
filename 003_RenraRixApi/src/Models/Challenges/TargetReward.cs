/*
 * A reward reached at a target, given as text, time text or number, with optional points.
 */
namespace RenraRix.Api.Models.Challenges
{
    public class TargetReward
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Target { get; set; }
        public int? Points { get; set; }
        public string ImageUrl { get; set; }
        public string TimeTarget { get; set; }
        public double? NumberTarget { get; set; }
    }
}
