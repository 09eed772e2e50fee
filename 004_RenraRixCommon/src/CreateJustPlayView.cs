/*
 * Community view model for the JustPlay creation page, holding the form input and the groups
 * offered for selection.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class CreateJustPlayView : BaseCommunityView
    {
        public CreateJustPlayView()
        {
            // Groups starts empty. AddJustPlayForm and JustPlayGroups stay null until assigned.
            Groups = new List<JustPlayGroupListItem>();
        }

        public AddJustPlayArrangementInput AddJustPlayForm { get; set; }
        public List<JustPlayGroupListItem> Groups { get; set; }
        public string[] JustPlayGroups { get; set; }
        public bool HasPreferenceLists { get; set; }

        public bool HideDescriptionForQP { get; set; }
    }
}
