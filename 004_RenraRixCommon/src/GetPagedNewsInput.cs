/*
 * Carries a paged news request for a community, with a page number and size.
 */
namespace RenraRix.Common
{
    public class GetPagedNewsInput
    {
        public string CommunityId { get; set; }

        public string UserName { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
