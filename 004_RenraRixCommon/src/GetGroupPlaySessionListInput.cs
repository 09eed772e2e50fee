namespace RenraRix.Common
{
    /// <summary>
    /// A page of an activity's coming sessions.
    /// </summary>
    public class GetGroupPlaySessionListInput
    {
        public string CommunityId { get; set; }
        public string Username { get; set; }
        public string GroupPlayManagerId { get; set; }
        public int PageNumber { get; set; }
    }
}
