/*
 * Carries a paged request about one member of a community, made for the current user.
 */
namespace RenraRix.Common
{
    public class GetMemberInput
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string MemberId { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
