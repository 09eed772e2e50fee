namespace RenraRix.Common
{
    /// <summary>
    /// An item (a membership) promoted to the member on opening the community.
    /// </summary>
    public class Promotion
    {
        public string CommunityId { get; set; }

        public string PromotableItemId { get; set; }

        public string Name { get; set; }

        public string ImageUrlSource { get; set; }

        public string PromotionButtonText { get; set; }

        public string DeepLinkControllerName { get; set; }

        public bool ShouldBePromoted { get; set; }
    }
}
