/*
 * Holds the communities-with-networks lists in its Result member.
 */
namespace RenraRix.Common
{
    public class MyCommunitiesWithNetworksForAppResultObj
    {
        public MyCommunitiesWithNetworksForApp Result { get; set; }
    }
}
