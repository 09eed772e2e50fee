/*
 * Identifies an activity to unshare from a community for a user, nested under
 * UnshareActivityInputModel.
 */
namespace RenraRix.Common
{
    public class UnshareActivityInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string ActivityId { get; set; }
        public string ActivityName { get; set; }
    }

    public class UnshareActivityInputModelObj
    {
        public UnshareActivityInputModel UnshareActivityInputModel { get; set; }
    }
}
