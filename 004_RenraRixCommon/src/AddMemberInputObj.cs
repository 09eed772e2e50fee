/*
 * Wraps one AddMemberInput under a property of the same name.
 */
namespace RenraRix.Common
{
    public class AddMemberInputObj
    {
        public AddMemberInput AddMemberInput { get; set; }
    }
}
