namespace RenraRix.Common
{
    /// <summary>
    /// A category of a network's communities.
    /// </summary>
    public class CommunityCategorySettings
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int CommunitiesCount { get; set; }
    }
}
