/*
 * Three ladder match outcomes; with no explicit values they number 0, 1 and 2 in order.
 */
namespace RenraRix.Common
{
    public enum LadderMatchResultEnum
    {
        DisqualifiedTo,
        Lost,
        Won
    }
}
