/*
 * An enum with no named members; values arise only by default or cast.
 */
namespace RenraRix.Common
{
    public enum PaymentGatewayType
    {
    }
}
