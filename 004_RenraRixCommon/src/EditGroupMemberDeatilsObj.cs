namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one EditGroupMembersView under the GroupMemberDeatils property.
    /// </summary>
    public class EditGroupMemberDeatilsObj
    {
        public EditGroupMembersView GroupMemberDeatils { get; set; }
    }
}
