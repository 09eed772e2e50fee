namespace RenraRix.Common
{
    /// <summary>
    /// A community found by a search, with the user's state in it.
    /// </summary>
    public class SearchResultItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Slug { get; set; }

        public string CommunityCode { get; set; }

        public string SportId { get; set; }

        public string Country { get; set; }

        public string County { get; set; }

        public ThemeConfiguration ThemeSetting { get; set; }

        public bool AlreadyMember { get; set; }

        public bool IsRequester { get; set; }
    }
}
