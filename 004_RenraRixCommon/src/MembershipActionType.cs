namespace RenraRix.Common
{
    /// <summary>
    /// The kind of an entry in a membership's history log.
    /// </summary>
    public enum MembershipActionType
    {
        SubscriptionCreated,
        SubscriptionDeleted,
        SubscriptionTrialWillEnd,
        SubscriptionUpdated,
        InvoiceUpcoming,
        InvoicePaymentActionRequired,
        InvoiceFinalizationFailed,
        InvoicePaymentSucceeded,
        RequiresAction,
        InvoicePaymentFailed,
        InvoiceUpcomingEventsProFormaInvoice,
        InvoiceUpdated,
        PaymentIntentCreated,
        PaymentIntentSucceeded,
        Missing,
        CancelAtPeriodEnd,
        CancelImmediately,
        Payment_Recurring_Charge,
        MembershipAcquired,
        MembershipManuallyAddedByAdministrator,
        MembershipAcquisitionApplied,
        MembershipAcquisitionApplicationRetracted,
        MembershipAcquisitionApproved,
        MembershipAcquisitionRejected
    }
}
