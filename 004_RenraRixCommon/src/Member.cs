/*
 * A member reference: id, display name and MemberState.
 */
namespace RenraRix.Common
{
    public class Member
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public MemberState State { get; set; }
    }
}
