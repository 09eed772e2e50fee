namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// What the current user may do on the payments dashboard: pay merchants as a member, charge
    /// and credit members as a merchant, or both.
    /// </summary>
    public enum PaymentPermissions
    {
        None,
        UserOnly,
        MerchantOnly,
        Both
    }
}
