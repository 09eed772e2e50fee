namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one NewEditGroupMembersView under the GroupMemberDeatils property.
    /// </summary>
    public class NewEditGroupMemberDeatilsObj
    {
        public NewEditGroupMembersView GroupMemberDeatils { get; set; }
    }
}
