/*
 * Carries a paged request for one merchant of a community, made for the current user.
 */
namespace RenraRix.Common
{
    public class GetPaymentInput
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string MerchantId { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
