namespace RenraRix.Common
{
    public class MakePaymentModel
    {
    }
}
