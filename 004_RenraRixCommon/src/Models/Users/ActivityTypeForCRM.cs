namespace RenraRix.Common.Models.Users
{
    /// <summary>
    /// The kinds of activity a user can follow (UserServices.FollowActivity).
    /// </summary>
    public enum ActivityTypeForCRM
    {
        Leaderboard,
        League
    }
}
