/*
 * Declares no values; only an unnamed 0 exists.
 */
namespace RenraRix.Common
{
    public enum MessageModalTypes
    {
    }
}
