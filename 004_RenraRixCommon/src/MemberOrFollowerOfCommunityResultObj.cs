/*
 * Reply envelope: deserializing the JSON reply fills Result with the three flags.
 */
namespace RenraRix.Common
{
    public class MemberOrFollowerOfCommunityResultObj
    {
        public MemberOrFollowerOfCommunity Result { get; set; }
    }
}
