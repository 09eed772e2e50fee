using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The members a merchant can charge, with their balances.
    /// </summary>
    public class MyMerchantMemberView : BaseCommunityView
    {
        public MyMerchantMemberView()
        {
            PagedMembers = new List<MemberListItem>();
        }

        public bool HasStripeDetails { get; set; }

        public List<MemberListItem> PagedMembers { get; set; }
    }
}
