namespace RenraRix.Common
{
    /// <summary>
    /// A member of a payment request or refund list; the request and refund views hold a list of
    /// these and read nothing from it.
    /// </summary>
    public class memberDateOrdered
    {
    }
}
