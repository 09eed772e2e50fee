namespace RenraRix.Common
{
    /// <summary>
    /// Carries JustPlay arrangement detail as a single string.
    /// </summary>
    public class JustPlayArrangementDetailObj
    {
        public string JustPlayArrangementDetail { get; set; }
    }
}
