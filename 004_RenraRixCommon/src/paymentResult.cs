/*
 * Wraps one PaymentLogViewForMobile in a property named GetTransactionForMerchant.
 */
namespace RenraRix.Common
{
    public class paymentResult
    {
        public PaymentLogViewForMobile GetTransactionForMerchant { get; set; }
    }
}
