namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one JoinGroupPlayManagerInputModel under the JoinInput property.
    /// </summary>
    public class JoinGroupPlayManagerInputModelObject
    {
        public JoinGroupPlayManagerInputModel JoinInput { get; set; }
    }
}
