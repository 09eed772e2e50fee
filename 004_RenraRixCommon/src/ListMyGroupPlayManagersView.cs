/*
 * Community view model listing group play manager views for one user.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ListMyGroupPlayManagersView : BaseCommunityView
    {
        public MemberView CurrentMember { get; set; }
        public string UserId { get; set; }
        public List<DisplayGroupPlayManagerView> GroupPlays { get; set; }

        /// <summary>
        /// GroupPlays starts empty, while CurrentMember stays null until assigned.
        /// </summary>
        public ListMyGroupPlayManagersView()
        {
            GroupPlays = new List<DisplayGroupPlayManagerView>();
        }
    }
}
