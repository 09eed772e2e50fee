/*
 * Payment details for an event charge: the amount and the member's current balance as doubles, the
 * merchant, whether offline payment is allowed, and a Stripe key.
 */
using System;

namespace RenraRix.Common
{
    public class MakePaymentModel
    {
        public double ChargeAmount { get; set; }
        public double CurrentBalance { get; set; }
        public bool EnableOfflinePayments { get; set; }
        public DateTime EventDate { get; set; }
        public string EventName { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string RoutInfo { get; set; }
        public string StripeKey { get; set; }
    }
}
