namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// Direction of a transaction for the current user: Out a payment, In a credit, Auto a charge;
    /// Both stands for all of them in the transaction filter.
    /// </summary>
    public enum Going
    {
        Both,
        Out,
        In,
        Auto
    }
}
