/*
 * Wraps the merchant payment input under the key MakePaymentDetail, not its type name.
 */
namespace RenraRix.Common
{
    public class MakePaymentMerchantInputObject
    {
        public MakePaymentMerchantInput MakePaymentDetail { get; set; }
    }
}
