/*
 * Holds the user's payments dashboard data in MyPaymentsTransactions.
 */
namespace RenraRix.Common.Models.Payments
{
    public class MyPaymentsTransactionsResult
    {
        public MyTransactions MyPaymentsTransactions { get; set; }
    }
}
