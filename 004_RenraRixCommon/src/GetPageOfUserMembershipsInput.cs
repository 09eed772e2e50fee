namespace RenraRix.Common
{
    /// <summary>
    /// A page of the members holding (or applying for) a membership product, searched, filtered by
    /// status and sorted.
    /// </summary>
    public class GetPageOfUserMembershipsInput
    {
        public string CommunityId { get; set; }
        public string MembershipProductId { get; set; }
        public string SearchTerm { get; set; }
        public UserMembershipSearchSort SearchSort { get; set; }
        public MembershipStatusSafe? FilterStatus { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
