/*
 * Wraps one MembershipRequestInput under a property of the same name.
 */
namespace RenraRix.Common
{
    public class MembershipRequestInputObj
    {
        public MembershipRequestInput MembershipRequestInput { get; set; }
    }
}
