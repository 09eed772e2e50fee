using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A user's linked data for one community: the fields it asks for (UserDataForMobile, with
    /// the user's values), their choice lists and links. Sent back with the typed values in
    /// ListOfFieldsValue (Text = field name) and, for event entries, the payment state.
    /// </summary>
    public class LinkedDataPartialView
    {
        public string Username { get; set; }
        public string CommunityId { get; set; }
        public string CommunityCode { get; set; }
        public string LinkedDataId { get; set; }
        public string CurrentViewString { get; set; }
        public bool IsModal { get; set; }
        public bool IsFromAddMember { get; set; }
        public string Source { get; set; }

        public List<UserDataFieldForMobile> UserDataForMobile { get; set; }
        public List<ValidLists> ListOfValidLists { get; set; }
        public List<LinkedDataUrlsForMobile> LinksForMobile { get; set; }
        public List<SelectListItem> ListOfFieldsValue { get; set; }

        public bool IsAppliedMember { get; set; }
        public bool IsPaygate { get; set; }
        public bool IsDeferrable { get; set; }
        public double Amount { get; set; }
        public bool UserHasPaid { get; set; }
        public bool DeferPayment { get; set; }
        public bool MustBeTeamAdmin { get; set; }
        public bool MaxEntrantsReached { get; set; }
    }
}
