/*
 * User payment states; no named values are declared here.
 */
namespace RenraRix.Common
{
    public enum UserPaymentStatus
    {
    }
}
