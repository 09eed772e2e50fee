namespace RenraRix.Common
{
    public class MakePaymentMerchantInput
    {
    }
}
