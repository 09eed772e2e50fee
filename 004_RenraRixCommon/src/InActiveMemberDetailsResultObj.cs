/*
 * Reply shape whose Result member holds the InActiveMemberDetails.
 */
namespace RenraRix.Common
{
    public class InActiveMemberDetailsResultObj
    {
        public InActiveMemberDetails Result { get; set; }
    }
}
