namespace RenraRix.Common
{
    /// <summary>
    /// A page (or calendar month) of a community's signups, in the chosen order, with the user's
    /// location for distances.
    /// </summary>
    public class GetSignupListInputModel
    {
        public string CommunityId { get; set; }
        public string Username { get; set; }
        public GpType GPTypeFilter { get; set; }
        public bool IsSingleAndMultipleBoth { get; set; }
        public string DisplayOrder { get; set; }
        public string Category { get; set; }
        public int PageNumber { get; set; }
        public string Day { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public double? Lat { get; set; }
        public double? Lng { get; set; }
    }
}
