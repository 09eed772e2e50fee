/*
 * Enumerates the kinds of event a MembershipActionLog records, from acquisition, application and
 * approval steps through payments and payment intents to subscription and invoice events and
 * cancellations.
 */
namespace RenraRix.Common
{
    /// <summary>
    /// The kinds of event in a membership's history.
    /// </summary>
    public enum MembershipActionType
    {
        /// <summary>
        /// Missing is first, so it is zero and the value of any unset field; adding members above
        /// it shifts every later number.
        /// </summary>
        Missing,
        MembershipAcquired,
        MembershipManuallyAddedByAdministrator,
        MembershipAcquisitionApplied,
        MembershipAcquisitionApproved,
        MembershipAcquisitionRejected,
        MembershipAcquisitionApplicationRetracted,
        Payment,
        Payment_Recurring_Charge,
        PaymentIntentCreated,
        PaymentIntentSucceeded,
        RequiresAction,
        SubscriptionCreated,
        SubscriptionUpdated,
        SubscriptionDeleted,
        SubscriptionTrialWillEnd,
        InvoiceUpcoming,
        InvoiceUpcomingEventsProFormaInvoice,
        InvoiceUpdated,
        InvoiceFinalizationFailed,
        InvoicePaymentActionRequired,
        InvoicePaymentFailed,
        InvoicePaymentSucceeded,
        CancelAtPeriodEnd,
        CancelImmediately
    }
}
