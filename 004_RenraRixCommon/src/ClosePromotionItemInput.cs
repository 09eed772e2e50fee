/*
 * Holds a user id and a list of community and item pairs. The constructor starts the list empty,
 * so items can be added immediately.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ClosePromotionItemInput
    {
        public ClosePromotionItemInput()
        {
            ClosePromotionItems = new List<ClosePromotionItem>();
        }

        public string UserId { get; set; }

        public List<ClosePromotionItem> ClosePromotionItems { get; set; }
    }
}
