/*
 * Wraps the input that GetMemberDetail posts to Member/GetMemberDetail.
 */
namespace RenraRix.Common
{
    public class MemberLicenseCardViewInputObj
    {
        public MemberLicenseCardViewInput MemberLicenseCardViewInput { get; set; }
    }
}
