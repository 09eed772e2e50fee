/*
 * Wraps the team removal input under RemoveTeamDetail.
 */
namespace RenraRix.Common
{
    public class RemoveTeamDetailModel
    {
        public RemoveTeamInputModel RemoveTeamDetail { get; set; }
    }
}
