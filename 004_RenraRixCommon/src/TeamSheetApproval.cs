namespace RenraRix.Common
{
    public class TeamSheetApproval
    {
        public string Note { get; set; }
    }
}
