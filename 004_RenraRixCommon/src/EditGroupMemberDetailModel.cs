namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one EditGroupMembersInput under the EditGroupMemberDetail property.
    /// </summary>
    public class EditGroupMemberDetailModel
    {
        public EditGroupMembersInput EditGroupMemberDetail { get; set; }
    }
}
