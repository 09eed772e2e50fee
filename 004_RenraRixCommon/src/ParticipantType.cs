/*
 * Declares no named values; only the default 0 or cast numbers occur.
 */
namespace RenraRix.Common
{
    public enum ParticipantType
    {
    }
}
