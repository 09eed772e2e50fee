namespace RenraRix.Common
{
    /// <summary>
    /// A would-be partner, named by member id, or by name and email, for a pairs activity.
    /// </summary>
    public class CheckIsMemberSignedUpInput
    {
        public string CommunityId { get; set; }
        public string ActivityId { get; set; }
        public string MemberId { get; set; }
        public string MemberName { get; set; }
        public string MemberEmail { get; set; }
        public string Username { get; set; }
    }
}
