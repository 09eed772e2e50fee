namespace RenraRix.Common
{
    /// <summary>
    /// A member search in a community; SearchIn "double" with GroupID limits it to a session's pairs.
    /// </summary>
    public class searchInput
    {
        public string CommunityId { get; set; }

        public string SearchTerm { get; set; }

        public string SearchIn { get; set; }

        public string GroupID { get; set; }
    }
}
