/*
 * Pairs a team sheet's approval status with a note about it.
 */
namespace RenraRix.Common
{
    public class TeamSheetApproval
    {
        public string Note { get; set; }

        public TeamSheetApprovalStatus Status { get; set; }
    }
}
