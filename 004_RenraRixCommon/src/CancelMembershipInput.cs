namespace RenraRix.Common
{
    /// <summary>
    /// The member UserId cancels their membership UserMembershipId.
    /// </summary>
    public class CancelMembershipInput
    {
        public string UserMembershipId { get; set; }
        public string UserId { get; set; }
    }
}
