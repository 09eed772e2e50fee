/*
 * Holds the reply as a single string in Result.
 */
namespace RenraRix.Common
{
    public class CancelPaymentResult
    {
        public string Result { get; set; }
    }
}
