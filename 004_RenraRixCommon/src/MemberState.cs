/*
 * Member status enum; Active is its only value, so it is also the default.
 */
namespace RenraRix.Common
{
    public enum MemberState
    {
        Active
    }
}
