/*
 * Wraps one StripeInfo value in the StripeDetail property.
 */
namespace RenraRix.Common
{
    public class StripeInfoClass
    {
        public StripeInfo StripeDetail { get; set; }
    }
}
