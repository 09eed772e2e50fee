/*
 * Wraps the input that SelectedMemberOverride posts to Member/SelectedMemberOverride.
 */
namespace RenraRix.Common
{
    public class MemberOverrideInputObj
    {
        public MemberOverrideInput MemberOverrideInput { get; set; }
    }
}
