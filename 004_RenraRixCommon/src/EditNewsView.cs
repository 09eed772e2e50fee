using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The community's groups a news item can be sent to.
    /// </summary>
    public class EditNewsView : BaseCommunityView
    {
        public EditNewsView()
        {
            CommunityGroups = new List<SelectListItem>();
            CommunityGroupsDetails = new List<GroupListItem>();
        }

        public List<SelectListItem> CommunityGroups { get; set; }

        public List<GroupListItem> CommunityGroupsDetails { get; set; }
    }
}
