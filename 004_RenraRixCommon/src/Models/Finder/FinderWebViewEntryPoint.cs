namespace RenraRix.Common.Models.Finder
{
    /// <summary>
    /// The screen that opened the finder web view; Nothing is the default.
    /// </summary>
    public enum FinderWebViewEntryPoint
    {
        Nothing,
        Activity,
        ActivityFeed,
        CommunityDetailPage,
        Event,
        Profile
    }
}
