namespace RenraRix.Common
{
    /// <summary>
    /// Cancels the member's pending membership application made from a signup (GroupPlayId of
    /// GroupPlayManager).
    /// </summary>
    public class CancelUserMembership
    {
        public string CommunityId { get; set; }
        public string SubcommunityId { get; set; }
        public string Username { get; set; }
        public string UserId { get; set; }
        public string GroupPlayId { get; set; }
        public string GroupPlayManager { get; set; }
    }
}
