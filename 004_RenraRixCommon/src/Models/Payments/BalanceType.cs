namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// Which dashboard group a balance row belongs to.
    /// </summary>
    public enum BalanceType
    {
        OwedToMe,
        MyDebt,
        MerchantDebit
    }
}
