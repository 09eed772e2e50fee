/*
 * Wrapper that carries one GroupListView under the GroupMemberDeatils property.
 */
namespace RenraRix.Common
{
    public class GroupMemberDeatilsObj
    {
        public GroupListView GroupMemberDeatils { get; set; }
    }
}
