/*
 * Kinds of member: a parent, or a child with a parent, with or without an email.
 */
namespace RenraRix.Common
{
    public enum MemberType
    {
        Parent,
        ChildWithParent,
        ChildWithParentWithEmail
    }
}
