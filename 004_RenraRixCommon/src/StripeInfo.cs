/*
 * An empty class: it carries no members and does nothing.
 */
namespace RenraRix.Common
{
    public class StripeInfo
    {
    }
}
