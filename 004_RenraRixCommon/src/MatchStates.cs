/*
 * Declares the MatchStates enum, which names no values; its default is zero.
 */
namespace RenraRix.Common
{
    public enum MatchStates
    {
    }
}
