namespace RenraRix.Common
{
    public class PaymentDetailsForPaymentModel
    {
    }
}
