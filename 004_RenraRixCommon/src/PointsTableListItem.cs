namespace RenraRix.Common
{
    /// <summary>
    /// A points table with the member's favourite flag.
    /// </summary>
    public class PointsTableListItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsFavourite { get; set; }
    }
}
