/*
 * Wraps InvitationTokenForApp in a member of the same name.
 */
namespace RenraRix.Common
{
    public class InvitationTokenForAppObj
    {
        public InvitationTokenForApp InvitationTokenForApp { get; set; }
    }
}
