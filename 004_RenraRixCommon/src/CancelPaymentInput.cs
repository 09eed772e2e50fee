namespace RenraRix.Common
{
    public class CancelPaymentInput
    {
    }
}
