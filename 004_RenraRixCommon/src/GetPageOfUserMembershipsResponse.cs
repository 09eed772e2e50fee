namespace RenraRix.Common
{
    /// <summary>
    /// One member's membership of a product, for the admin; IsSelected and IsEnabled are the page's
    /// own selection state.
    /// </summary>
    public class GetPageOfUserMembershipsResponse
    {
        public string Id { get; set; }
        public string UserMembershipId { get; set; }
        public string NameOfUser { get; set; }
        public string UserImageUrl { get; set; }
        public MembershipStatusSafe StatusSafe { get; set; }
        public bool? CancelAtPeriodEnd { get; set; }
        public bool IsSelected { get; set; }
        public bool IsEnabled { get; set; }
    }
}
