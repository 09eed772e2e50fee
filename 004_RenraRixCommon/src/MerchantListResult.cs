/*
 * Reply shape for merchant lists; the property name must match the reply's key.
 */
namespace RenraRix.Common
{
    public class MerchantListResult
    {
        public MerchantListView GetCommuinityMerchants { get; set; }
    }
}
