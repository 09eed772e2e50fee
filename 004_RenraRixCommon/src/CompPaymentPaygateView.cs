using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// What a member is to pay for competition entries: the fee lines, the total and the
    /// organiser's Stripe account; CompetitionPaymentStatusApp is the status the member tapped.
    /// </summary>
    public class CompPaymentPaygateView
    {
        public EventCompetitionPaymentModel EventCompetitionPaymentModel { get; set; }
        public List<PaymentMember> PaymentMembers { get; set; }
        public double Total { get; set; }
        public string StripeAccountId { get; set; }
        public CompetitionPaymentStatus CompetitionPaymentStatusApp { get; set; }
    }
}
