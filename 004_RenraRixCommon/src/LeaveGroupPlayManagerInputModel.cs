namespace RenraRix.Common
{
    /// <summary>
    /// Input for leaving a group play manager. It names the manager, the groups as one string, the
    /// user and a RavenId.
    /// </summary>
    public class LeaveGroupPlayManagerInputModel
    {
        public string GroupPlayManagerId { get; set; }
        public string Groups { get; set; }
        public string UserName { get; set; }
        public string RavenId { get; set; }
    }
}
