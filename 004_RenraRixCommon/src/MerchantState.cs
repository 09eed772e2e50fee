/*
 * Only one named value, Primary, which is 0.
 */
namespace RenraRix.Common
{
    public enum MerchantState
    {
        Primary
    }
}
