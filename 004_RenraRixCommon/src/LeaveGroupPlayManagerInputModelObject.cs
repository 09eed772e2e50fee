namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one LeaveGroupPlayManagerInputModel under the LeaveInput property.
    /// </summary>
    public class LeaveGroupPlayManagerInputModelObject
    {
        public LeaveGroupPlayManagerInputModel LeaveInput { get; set; }
    }
}
