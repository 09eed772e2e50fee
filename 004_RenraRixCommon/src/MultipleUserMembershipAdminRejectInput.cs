namespace RenraRix.Common
{
    /// <summary>
    /// Rejects the applications, with the reason sent to the applicants.
    /// </summary>
    public class MultipleUserMembershipAdminRejectInput : MultipleUserMembershipAdminActionInput
    {
        public string RejectionReasoning { get; set; }
    }
}
