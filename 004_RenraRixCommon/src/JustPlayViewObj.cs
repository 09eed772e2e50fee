namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one CreateJustPlayView under the CreateJustPlayView property.
    /// </summary>
    public class JustPlayViewObj
    {
        public CreateJustPlayView CreateJustPlayView { get; set; }
    }
}
