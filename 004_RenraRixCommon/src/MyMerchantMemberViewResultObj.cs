/*
 * Holds the view of members a merchant can charge in Result.
 */
namespace RenraRix.Common
{
    public class MyMerchantMemberViewResultObj
    {
        public MyMerchantMemberView Result { get; set; }
    }
}
