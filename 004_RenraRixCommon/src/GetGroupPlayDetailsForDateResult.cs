/*
 * Gathers everything the app shows for one session into flat, settable properties and computes
 * nothing itself. The capitalised player lists carry profile pictures, and most have a count
 * beside them. The lower-case lists serve the chat, and nothing here keeps the two views in step.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One session of an activity on the chosen date: its players by status, price and pay-gate,
    /// payment recipient, place, chat and the next session. The lower-case lists are the chat's
    /// views of the same players (member id as Key, name as Value); groupPlayId names the activity.
    /// </summary>
    public class GetGroupPlayDetailsForDateResult
    {
        public string Id { get; set; }
        public string groupPlayId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string GPDateForApp { get; set; }
        public string Location { get; set; }
        public Venue Venue { get; set; }
        /// <summary>
        /// Held as text, so it is shown as given. No distance is worked out here from Venue.
        /// </summary>
        public string Distance { get; set; }
        public string Url { get; set; }
        public string UrlDisplayText { get; set; }
        public string BookingUrl { get; set; }
        public string GroupId { get; set; }
        public string Deadline { get; set; }
        public int BookingWindowCompareVal { get; set; }
        public ActivityState StateSafe { get; set; }
        /// <summary>
        /// The next session's date and time arrive as two separate strings.
        /// </summary>
        public string nextSessionDate { get; set; }
        public string nextSessionTime { get; set; }
        public List<InstanceDetail> InstanceDetails { get; set; }
        public int MaxPlayers { get; set; }
        public bool CanEditStatus { get; set; }
        /// <summary>
        /// EnablePayGate and EnableOfflinePayments are separate flags, so both can be set at once.
        /// </summary>
        public bool EnablePayGate { get; set; }
        public double Amount { get; set; }
        /// <summary>
        /// Nullable, unlike Amount, so a missing lowest price stays distinct from a price of zero.
        /// </summary>
        public double? LowestEligiblePrice { get; set; }
        public List<TieredPricing> TieredPricingList { get; set; }
        public bool EnableOfflinePayments { get; set; }
        public string PaymentRecipient { get; set; }
        public string PaymentRecipientId { get; set; }
        public string StripePublishableKey { get; set; }
        public double MemberBalanceForMerchant { get; set; }
        /// <summary>
        /// Unlike the player lists below it, this list has no count property beside it.
        /// </summary>
        public List<MemberWithProfilePic> MembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> AllPlayersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> TeamPlayersWithProfilePic { get; set; }
        /// <summary>
        /// Each count is stored beside its list rather than computed from it, so replacing a list
        /// leaves its count unchanged.
        /// </summary>
        public int TeamPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> AvailablePlayersWithProfilePic { get; set; }
        public int AvailablePlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> ReservedPlayersWithProfilePic { get; set; }
        public int ReservedPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> NotAvailablePlayersWithProfilePic { get; set; }
        public int NotAvailablePlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> AttendedPlayersWithProfilePic { get; set; }
        public int AttendedPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> NotifyParticipantWithPic { get; set; }
        public int NotifyParticipantWithPicCount { get; set; }
        /// <summary>
        /// The lower-case chat lists use member rather than MemberWithProfilePic and have no
        /// counts.
        /// </summary>
        public List<member> allPlayers { get; set; }
        public List<member> teamPlayers { get; set; }
        public List<member> availablePlayers { get; set; }
        public List<member> reservedPlayers { get; set; }
        public List<member> notAvailablePlayers { get; set; }
        public List<member> attendedPlayers { get; set; }
        public List<ChatItem> chatPosts { get; set; }
    }
}
