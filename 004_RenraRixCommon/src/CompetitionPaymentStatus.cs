namespace RenraRix.Common
{
    /// <summary>
    /// The state of a team's entry fee.
    /// </summary>
    public enum CompetitionPaymentStatus
    {
        Unpaid,
        Overdue,
        Paid,
        FuturePayment,
        PaymentOutstanding
    }
}
