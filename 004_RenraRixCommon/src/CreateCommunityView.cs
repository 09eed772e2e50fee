/*
 * Reply of GetCreateCommunityDetails_V1. The constructor fills CreateForm and Sports, so a new
 * instance never starts with either of them null.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class CreateCommunityView : BaseCommunityView
    {
        public CreateCommunityView()
        {
            CreateForm = new CreateCommunityInput();
            Sports = new List<SelectListItem>();
        }

        public CreateCommunityInput CreateForm { get; set; }

        public List<SelectListItem> Sports { get; set; }
    }
}
