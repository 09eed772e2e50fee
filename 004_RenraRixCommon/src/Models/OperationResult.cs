namespace RenraRix.Common.Models
{
    /// <summary>
    /// The reply to an action of the server (deleting a team tracker group, cancelling or approving
    /// memberships): whether it succeeded and, if not, why.
    /// </summary>
    public class OperationResult
    {
        public bool IsSuccess { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
