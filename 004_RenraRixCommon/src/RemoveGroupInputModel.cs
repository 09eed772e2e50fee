namespace RenraRix.Common
{
    /// <summary>
    /// Input for removing a group, identified by Name within a community.
    /// </summary>
    public class RemoveGroupInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string Name { get; set; }
    }
}
