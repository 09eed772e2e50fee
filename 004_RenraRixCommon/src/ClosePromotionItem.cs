/*
 * Pairs a community id with a promotable item id.
 */
namespace RenraRix.Common
{
    public class ClosePromotionItem
    {
        public string CommunityId { get; set; }

        public string PromotableItemId { get; set; }
    }
}
