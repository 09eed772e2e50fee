namespace RenraRix.Common
{
    /// <summary>
    /// A community or network of the user's list.
    /// </summary>
    public class MyCommunityDetailForApp
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string CommunityCode { get; set; }

        public string CommunityAvtarImageUrl { get; set; }

        public string BackgroundColor { get; set; }

        public string TextColor { get; set; }
    }
}
