/*
 * Carries a single string property, Result, and nothing else.
 */
namespace RenraRix.Common
{
    public class RequestPaymentResult
    {
        public string Result { get; set; }
    }
}
