namespace RenraRix.Common.Models.Leaderboard
{
    /// <summary>
    /// One leaderboard of the list: its id and name.
    /// </summary>
    public class Leaderboard
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
