using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A community's linked data (the custom fields its members fill) as the join and add-member pages send it.
    /// </summary>
    public class LinkedDataPartialView : LinkedDataPartialViewForLinkedData
    {
        public List<SelectListItem> ListOfFieldsValue { get; set; }

        public bool IsFromAddMember { get; set; }
    }
}
