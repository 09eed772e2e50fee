/*
 * Holds a MembershipRequestOutput under Result, the key replies are read from.
 */
namespace RenraRix.Common
{
    public class MembershipRequestOutputResultObj
    {
        public MembershipRequestOutput Result { get; set; }
    }
}
