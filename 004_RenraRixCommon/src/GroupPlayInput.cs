using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One session (group play) of an activity as the signup pages show and send it: date and time,
    /// place, price and pay-gate, the payment recipient and the member's balance with them, and the
    /// teams of a team signup.
    /// </summary>
    public class GroupPlayInput
    {
        public string Id { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string CurrentMemberId { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string AssignedCoach { get; set; }
        public DateTime? GroupPlayDate { get; set; }
        public TimeSpan? GroupPlayTime { get; set; }
        public TimeSpan? GroupPlayEndTime { get; set; }
        public TimeSpan? GroupPlayFinishTime { get; set; }
        public DateTime? GroupPlayClosingDate { get; set; }
        public TimeSpan? GroupPlayClosingTime { get; set; }
        public string GroupPlayClosingTime_Mobile { get; set; }
        public string Deadline { get; set; }
        public DateTime? RepeatUntilDate { get; set; }
        public bool Indefinite { get; set; }
        public bool AutoAvailable { get; set; }
        public int MaxPlayers { get; set; }
        public bool EnablePayGate { get; set; }
        public double? Amount { get; set; }
        public double? LowestEligiblePrice { get; set; }
        public List<TieredPricing> TieredPricingList { get; set; }
        public List<GroupPlayAddon> Addons { get; set; }
        public bool EnableOfflinePayments { get; set; }
        public bool IsShowAddChargeButton { get; set; }
        public string PaymentRecipient { get; set; }
        public string PaymentRecipientId { get; set; }
        public string StripePublishableKey { get; set; }
        public double MemberBalanceForMerchant { get; set; }
        public string Url { get; set; }
        public string UrlDisplayText { get; set; }
        public List<TeamDetail> TeamDetails { get; set; }
    }
}
