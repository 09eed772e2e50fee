namespace RenraRix.Common
{
    /// <summary>
    /// One labelled score component of a side (e.g. a set or a scoring category); Value is null
    /// while nothing is entered.
    /// </summary>
    public class ScoreComponentValue
    {
        public string Label { get; set; }
        public decimal? Value { get; set; }
    }
}
