namespace RenraRix.Common
{
    /// <summary>
    /// The players of an activity's session on a date ("yyyy-MM-dd HH:mm"), by status.
    /// </summary>
    public class GetSignupMemberStatusDetailsInput
    {
        public string CommunityId { get; set; }
        public string Username { get; set; }
        public string GroupPlayManagerId { get; set; }
        public GpType GPTypeFilter { get; set; }
        public string SelectedDate { get; set; }
    }
}
