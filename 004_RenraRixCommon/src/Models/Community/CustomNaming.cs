/*
 * Five naming choices; None is 0 and the default, the rest follow declaration order.
 */
namespace RenraRix.Common.Models.Community
{
    public enum CustomNaming
    {
        None,
        Category,
        Type,
        CategoryAndType,
        TypeAndCategory
    }
}
