/*
 * Input for a group member lookup, carrying Id, InnerId, GroupId and the requesting UserName as
 * plain strings.
 */
namespace RenraRix.Common
{
    public class GetGroupMemberInputModel
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string InnerId { get; set; }
        public string GroupId { get; set; }
    }
}
