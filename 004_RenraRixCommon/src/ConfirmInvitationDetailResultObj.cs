/*
 * Reply shape for GetConfirmInvitationDetails: the JSON member Result holds the invitation's
 * community.
 */
namespace RenraRix.Common
{
    public class ConfirmInvitationDetailResultObj
    {
        public ConfirmInvitationDetail Result { get; set; }
    }
}
