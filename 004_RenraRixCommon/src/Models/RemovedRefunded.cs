namespace RenraRix.Common.Models
{
    /// <summary>
    /// The reply to approving or rejecting a team tracker applicant. No caller reads a member of it.
    /// </summary>
    public class RemovedRefunded
    {
    }
}
