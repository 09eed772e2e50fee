/*
 * Wraps one ClosePromotionItemInput under a property of the same name.
 */
namespace RenraRix.Common
{
    public class ClosePromotionItemInputObj
    {
        public ClosePromotionItemInput ClosePromotionItemInput { get; set; }
    }
}
