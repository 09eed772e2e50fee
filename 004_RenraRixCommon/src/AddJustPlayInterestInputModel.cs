/*
 * Input for registering interest in a JustPlay, identified by JustPlayId and CommunityId.
 * EmailArranger is a plain flag that defaults to false.
 */
namespace RenraRix.Common
{
    public class AddJustPlayInterestInputModel
    {
        public string JustPlayId { get; set; }
        public string Notes { get; set; }
        public string CommunityId { get; set; }
        public string ArrangerId { get; set; }
        public string UserName { get; set; }
        public bool EmailArranger { get; set; }
    }
}
