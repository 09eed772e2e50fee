namespace RenraRix.Common
{
    /// <summary>
    /// An activity's session on a date; SelectedDateForApp is "yyyy-MM-dd HH:mm".
    /// </summary>
    public class GetGroupPlayDetailsForDateModel
    {
        public string CommunityId { get; set; }
        public string SubCommunityId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string SelectedDateForApp { get; set; }
        public string Username { get; set; }
        public double? Lat { get; set; }
        public double? Lng { get; set; }
    }
}
