/*
 * Lists the elements a match's score can be built from, such as games, MRUs, sets or sub-matches.
 */
namespace RenraRix.Common
{
    public enum MatchElement
    {
        Game,
        MRU,
        MRUAndMRUValue,
        MRUValue,
        Racket,
        SetsWithMRUValuesNotSets,
        SetsWithMRUs,
        SetsWithMRUsNotSets,
        SubMatch,
        SubMatchAndMRU,
        SubMatchMRUAndMRUValue
    }
}
