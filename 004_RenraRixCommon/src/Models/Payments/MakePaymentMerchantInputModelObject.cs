/*
 * Wraps a merchant payment so serialized JSON nests it under PayAMerchantDetail.
 */
namespace RenraRix.Common.Models.Payments
{
    public class MakePaymentMerchantInputModelObject
    {
        public MakePaymentMerchantInputModel PayAMerchantDetail { get; set; }
    }
}
