/*
 * Current user and community id, nested under DisplaySharedActivities by
 * DisplaySharedActivitiesObj.
 */
namespace RenraRix.Common
{
    public class DisplaySharedActivitiesInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
    }

    public class DisplaySharedActivitiesObj
    {
        public DisplaySharedActivitiesInputModel DisplaySharedActivities { get; set; }
    }
}
