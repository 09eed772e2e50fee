/*
 * Holds the outcome of a team application: success flags, a message, and the payment, deferral and
 * offline-funds details that go with it.
 */
namespace RenraRix.Common
{
    public class TeamApply
    {
        public bool IsSuccess { get; set; }
        public bool ApplySuccess { get; set; }
        public string Message { get; set; }
        public bool IsPaygate { get; set; }
        public double Amount { get; set; }
        public bool IsDeferrable { get; set; }
        public bool IsAllowedOffline { get; set; }
        public bool HasOfflineFunds { get; set; }
        public string StripeAccountId { get; set; }
    }
}
