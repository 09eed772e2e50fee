/*
 * Points awarded across a range of finishing positions.
 */
namespace RenraRix.Api.Models.Challenges
{
    public class PointsetItem
    {
        public int FromPosition { get; set; }
        public int ToPosition { get; set; }
        public int Points { get; set; }
    }
}
