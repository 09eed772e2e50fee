/*
 * The array-based request for payment: current user, RavenId, merchant, activity name, names in a
 * string array, a double amount and a comment.
 */
namespace RenraRix.Common
{
    public class RequestPaymentInput
    {
        public string CurrentUser { get; set; }
        public string RavenId { get; set; }
        public string MerchantId { get; set; }
        public string ActivityName { get; set; }
        public string[] nameList { get; set; }
        public double RequestAmount { get; set; }
        public string RequestComment { get; set; }
    }
}
