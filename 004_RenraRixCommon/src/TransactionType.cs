/*
 * Kinds of payment transaction; ExternalPayment comes first, so it is the default.
 */
namespace RenraRix.Common
{
    public enum TransactionType
    {
        ExternalPayment,
        Pay,
        Payment,
        TopUp
    }
}
