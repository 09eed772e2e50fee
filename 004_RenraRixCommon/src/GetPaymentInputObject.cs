/*
 * Wraps a GetPaymentInput under the name GetTransactionForMerchantInputModel.
 */
namespace RenraRix.Common
{
    public class GetPaymentInputObject
    {
        public GetPaymentInput GetTransactionForMerchantInputModel { get; set; }
    }
}
