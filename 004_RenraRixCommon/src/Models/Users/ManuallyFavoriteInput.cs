namespace RenraRix.Common.Models.Users
{
    /// <summary>
    /// Marks one activity as a favourite of the user, or removes the mark when IsRemove is set.
    /// </summary>
    public class ManuallyFavoriteInput
    {
        public string ActivityId { get; set; }
        public ActivityType ActivityType { get; set; }
        public string CommunityId { get; set; }
        public string UserName { get; set; }
        public bool IsFav { get; set; }
        public bool IsRemove { get; set; }
    }
}
