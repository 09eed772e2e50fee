namespace RenraRix.Common
{
    /// <summary>
    /// Cancels the memberships at once or at the end of their period.
    /// </summary>
    public class MultipleUserMembershipAdminCancelInput : MultipleUserMembershipAdminActionInput
    {
        public bool CancelImmediately { get; set; }
    }
}
