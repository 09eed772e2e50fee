using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The user's linked accounts, with the gender choices for adding one.
    /// </summary>
    public class LinkedAccountListView
    {
        public List<MyLinkedAccount> MyLinkedAccounts { get; set; }
        public List<SelectListItem> GenderChoices { get; set; }
        public string AwaitingApprovalMessage { get; set; }
    }
}
