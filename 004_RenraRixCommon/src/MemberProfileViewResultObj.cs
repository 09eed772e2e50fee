/*
 * Reply envelope that GetMemberDetail deserializes, taking its Result as the profile.
 */
namespace RenraRix.Common
{
    public class MemberProfileViewResultObj
    {
        public MemberProfileView Result { get; set; }
    }
}
