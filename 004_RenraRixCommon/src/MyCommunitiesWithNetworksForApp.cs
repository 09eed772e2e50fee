/*
 * The user's own communities and, in a separate list, the communities of their networks.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MyCommunitiesWithNetworksForApp
    {
        public List<MyCommunityDetailForApp> MyCommunities { get; set; }

        public List<MyCommunityDetailForApp> MyNetworkCommunities { get; set; }
    }
}
