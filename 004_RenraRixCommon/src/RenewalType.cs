namespace RenraRix.Common
{
    /// <summary>
    /// How often a recurring membership renews.
    /// </summary>
    public enum RenewalType
    {
        Monthly,
        Yearly
    }
}
