/*
 * Wraps one CancelPaymentInput under the property CancelPaymentbyMerchantDetail.
 */
namespace RenraRix.Common
{
    public class CancelPaymentbyMerchantInputObject
    {
        public CancelPaymentInput CancelPaymentbyMerchantDetail { get; set; }
    }
}
