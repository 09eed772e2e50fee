/*
 * A player's state on a team sheet; PlayerStatusNone is zero and the default.
 */
namespace RenraRix.Common
{
    public enum TeamsheetStatus
    {
        PlayerStatusNone,
        Available,
        Empty,
        NotAvailable,
        Reserved,
        Selected
    }
}
