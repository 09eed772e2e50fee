/*
 * Builds the model of the community edit page. The constructor gives it an empty form and five
 * empty picker lists, so none of them starts as null and each can be filled in any order.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The edit form of a community with the choices its pickers offer.
    /// </summary>
    public class EditCommunityView : BaseCommunityView
    {
        public EditCommunityView()
        {
            // A fresh EditCommunityInput has every string null and every flag false until the form
            // is filled.
            EditForm = new EditCommunityInput();
            SecurityTypes = new List<SelectListItem>();
            PaymentRecivers = new List<SelectListItem>();
            CommunityTypes = new List<SelectListItem>();
            Administrators = new List<SelectListItem>();
            PrimaryContactList = new List<SelectListItem>();
        }

        public EditCommunityInput EditForm { get; set; }

        public List<SelectListItem> SecurityTypes { get; set; }

        public List<SelectListItem> PaymentRecivers { get; set; }

        public List<SelectListItem> CommunityTypes { get; set; }

        public List<SelectListItem> Administrators { get; set; }

        public List<SelectListItem> PrimaryContactList { get; set; }
    }
}
