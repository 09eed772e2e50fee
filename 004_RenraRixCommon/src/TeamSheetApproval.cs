namespace RenraRix.Common
{
    public class TeamSheetApproval
    {
    }
}
