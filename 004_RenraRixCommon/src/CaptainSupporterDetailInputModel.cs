/*
 * String fields for naming a captain or supporter on a team by name and email.
 * CaptainDetailInputModelObj nests them under CaptainDetail.
 */
namespace RenraRix.Common
{
    public class CaptainSupporterDetailInputModel

    {
        public string CommunityId { get; set; }
        public string CaptainSupporterName { get; set; }
        public string CaptainSupporterEmail { get; set; }
        public string TeamId { get; set; }
        public string CurrentUser { get; set; }
    }
    public class CaptainDetailInputModelObj
    {
        public CaptainSupporterDetailInputModel CaptainDetail { get; set; }
    }
}
