/*
 * Community view model listing groups, with an optional merchant selector.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class GroupListView : BaseCommunityView
    {
        public List<GroupListItem> Groups { get; set; }
        public List<SelectListItem> MerchantList { get; set; }

        public bool IsMerchant { get; set; }
        public string MerchantId { get; set; }

        /// <summary>
        /// Both lists start empty, while MerchantId stays null and IsMerchant false until set.
        /// </summary>
        public GroupListView()
        {
            Groups = new List<GroupListItem>();
            MerchantList = new List<SelectListItem>();
        }
    }
}
