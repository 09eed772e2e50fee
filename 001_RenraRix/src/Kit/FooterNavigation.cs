namespace RenraRix
{
    /// <summary>
    /// Which footer a page shows; every page uses the common one.
    /// </summary>
    public enum FooterNavigation
    {
        Common
    }
}
