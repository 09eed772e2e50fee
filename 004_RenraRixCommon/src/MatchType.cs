/*
 * Names the three match types a Match carries: normal, single and manual.
 */
namespace RenraRix.Common
{
    public enum MatchType
    {
        Normal,
        Single,
        Manual
    }
}
