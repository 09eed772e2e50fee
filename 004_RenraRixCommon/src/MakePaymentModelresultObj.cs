/*
 * Reply envelope whose payment model sits under GetRequestedPaymentDetail, not under Result.
 */
namespace RenraRix.Common
{
    public class MakePaymentModelresultObj
    {
        public MakePaymentModel GetRequestedPaymentDetail { get; set; }
    }
}
