/*
 * Wraps one AddMembersInGroupInput under a property of the same name.
 */
namespace RenraRix.Common
{
    public class AddMembersInGroupInputObj
    {
        public AddMembersInGroupInput AddMembersInGroupInput { get; set; }
    }
}
