/*
 * A plain data holder whose settable properties carry no checks or logic linking them.
 */
namespace RenraRix.Common
{
    /// <summary>
    /// The entry rules of a competition.
    /// </summary>
    public class CompetitionDetail
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public CompetitionEntryType CompetitionEntryType { get; set; }
        public bool DirectEntry { get; set; }
        public int MaxTeamsPerCatergory { get; set; }
        /// <summary>
        /// Nullable, so a missing price stays distinct from a price of zero.
        /// </summary>
        public double? EntryPrice { get; set; }
    }
}
