/*
 * Marks an account's family role: none, child or parent; MembersCommunities.AccountType uses it.
 */
namespace RenraRix.Common
{
    public enum MemberManage
    {
        None,
        Child,
        Parent
    }
}
