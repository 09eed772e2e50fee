namespace RenraRix.Common
{
    /// <summary>
    /// A community shown as a card on a network's home; the two ForAppOnly flags are the user's state, filled in by the app.
    /// </summary>
    public class MyPinnedCommunityDetailForApp
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Slug { get; set; }

        public string CommunityCode { get; set; }

        public string CommunityAvtarImageUrl { get; set; }

        public string CommunityBannerBackGroundColor { get; set; }

        public bool EnableFollow { get; set; }

        public bool? IsMemberForAppOnly { get; set; }

        public bool? IsFollowerForAppOnly { get; set; }
    }
}
