namespace RenraRix.Common
{
    public class RequestPaymentInput
    {
    }
}
