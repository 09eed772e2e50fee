/*
 * Two values, Disabled as 0 and All as 1, by declaration order.
 */
namespace RenraRix.Common
{
    public enum MerchantSetupPermissions
    {
        Disabled,
        All
    }
}
