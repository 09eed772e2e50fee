namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one UpdateMyGroupsInput under the UpdateMyGroupMemberDetail property.
    /// </summary>
    public class UpdateMyGroupMemberDetailModel
    {
        public UpdateMyGroupsInput UpdateMyGroupMemberDetail { get; set; }
    }
}
