namespace RenraRix.Common
{
    public class GetPaymentInput
    {
    }
}
