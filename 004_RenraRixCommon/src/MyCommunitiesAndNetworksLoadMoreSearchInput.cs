namespace RenraRix.Common
{
    /// <summary>
    /// A page of the user's communities (IsForNetwork: of the networks), optionally filtered by SearchTerm.
    /// </summary>
    public class MyCommunitiesAndNetworksLoadMoreSearchInput : BaseCommunityInput
    {
        public bool IsForNetwork { get; set; }
    }
}
