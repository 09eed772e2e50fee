/*
 * Declares no named values; only zero or cast integers fit.
 */
namespace RenraRix.Common
{
    public enum AutoBonusTypes
    {
    }
}
