using System.Collections.Generic;

namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// The current user's payments in a community: the merchants they can pay, their balances as a
    /// member and, when they are a merchant, the members' balances with them. TeamMember is not sent
    /// by the server; callers fill it with the members a request or credit is for.
    /// </summary>
    public class MyTransactions
    {
        public PaymentPermissions Permissions { get; set; }
        public PaymentMerchant ThisMerchant { get; set; }
        public List<PaymentMerchant> Merchants { get; set; }
        public List<MemberBalanceIndex> NegativeBalancesAsMerchant { get; set; }
        public List<MemberBalanceIndex> PositiveBalancesAsMerchant { get; set; }
        public List<MemberBalanceIndex> BalancesAsUser { get; set; }
        public List<Transaction> Rows { get; set; }
        public List<MemberListItem> TeamMember { get; set; }
    }
}
