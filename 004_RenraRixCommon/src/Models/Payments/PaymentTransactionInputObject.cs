/*
 * Wraps a credit or debit request so JSON nests it under PaymentTransactionInput.
 */
namespace RenraRix.Common.Models.Payments
{
    public class PaymentTransactionInputObject
    {
        public PaymentTransactionInput PaymentTransactionInput { get; set; }
    }
}
