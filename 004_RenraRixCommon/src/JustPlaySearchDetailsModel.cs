namespace RenraRix.Common
{
    /// <summary>
    /// Carries JustPlay search details as a single string.
    /// </summary>
    public class JustPlaySearchDetailsModel
    {
        public string JustPlaySearchDetails { get; set; }
    }
}
