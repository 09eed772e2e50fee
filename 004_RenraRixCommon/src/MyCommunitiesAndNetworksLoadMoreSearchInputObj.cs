/*
 * Wraps a communities-or-networks page request under its own type's key when serialized.
 */
namespace RenraRix.Common
{
    public class MyCommunitiesAndNetworksLoadMoreSearchInputObj
    {
        public MyCommunitiesAndNetworksLoadMoreSearchInput MyCommunitiesAndNetworksLoadMoreSearchInput { get; set; }
    }
}
