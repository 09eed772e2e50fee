/*
 * Feed post kinds with lowercase names, numbered by declaration order from advertisement as 0 to
 * trip as 30. Inserting or reordering members shifts every number after the change, which matters
 * wherever these values are stored or sent as numbers.
 */
namespace RenraRix.Common.Models.FeedPost
{
    /// <summary>
    /// The kinds of feed post; advertisements get their own cell, the rest share one.
    /// </summary>
    public enum PostType
    {
        advertisement,
        autoMembershipRenewalReminder,
        autoMembershipRenewed,
        autoMembershipTerminated,
        banner,
        documentForAcknowledgment,
        eventFixture,
        eventNonFixture,
        /// <summary>
        /// event is a C# keyword, so this member carries a trailing underscore; its number is 8.
        /// </summary>
        event_,
        fixture,
        game,
        groupPlay,
        manualMembershipRenewalReminder,
        manualMembershipTerminated,
        membershipCancellationReminder,
        membershipDeclineReminder,
        membershipExpired,
        membershipExpiryReminder,
        membershipInvite,
        membershipPurchase,
        membershipRenewalFailed,
        membershipRenewalSuccess,
        staffMembership,
        standardMembershipRenewalReminder,
        standardMembershipRenewed,
        storeAddOn,
        storeSale,
        surveyForCompletion,
        ticketBooking,
        ticketBookingSportsPostCard,
        trip
    }
}
