using System.Collections.Generic;

namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// The current user and community; for a credit or debit also the merchant, the amount, the
    /// description and the member ids to credit or to debit.
    /// </summary>
    public class PaymentTransactionInput
    {
        public string UserName { get; set; }
        public string CommunityId { get; set; }
        public PaymentMerchant Merchant { get; set; }
        public string Description { get; set; }
        public double Amount { get; set; }
        public List<string> MembersToCredit { get; set; }
        public List<string> MembersToDebit { get; set; }
    }
}
