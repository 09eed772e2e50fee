/*
 * Wraps the returned AddMemberInput under the property named Result.
 */
namespace RenraRix.Common
{
    public class AddMemberInputResultObj
    {
        public AddMemberInput Result { get; set; }
    }
}
