namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one RemoveGroupInputModel under the RemoveGroupDetail property.
    /// </summary>
    public class RemoveGroupDetailModel
    {
        public RemoveGroupInputModel RemoveGroupDetail { get; set; }
    }
}
