namespace RenraRix.Common
{
    /// <summary>
    /// One labelled score component entered for a side, such as runs or wickets.
    /// </summary>
    public class ScoreComponentValue
    {
        public string Label { get; set; }
        public decimal? Value { get; set; }
    }
}
