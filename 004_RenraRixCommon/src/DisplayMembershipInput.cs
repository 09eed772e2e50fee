namespace RenraRix.Common
{
    /// <summary>
    /// One membership product as seen by the member UserId.
    /// </summary>
    public class DisplayMembershipInput
    {
        public string CommunityId { get; set; }
        public string MembershipProductId { get; set; }
        public string UserId { get; set; }
    }
}
