namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one GetGroupMemberInputModel under the GetGroupMemberDetail property.
    /// </summary>
    public class GetGroupMemberDetailModel
    {
        public GetGroupMemberInputModel GetGroupMemberDetail { get; set; }
    }
}
