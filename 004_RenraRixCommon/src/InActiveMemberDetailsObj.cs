/*
 * Holds one InActiveMemberDetails in a member of the same name.
 */
namespace RenraRix.Common
{
    public class InActiveMemberDetailsObj
    {
        public InActiveMemberDetails InActiveMemberDetails { get; set; }
    }
}
