namespace RenraRix.Common.Models
{
    /// <summary>
    /// The reply to deleting a team tracker group. No caller reads a member of it.
    /// </summary>
    public class OperationResult
    {
    }
}
