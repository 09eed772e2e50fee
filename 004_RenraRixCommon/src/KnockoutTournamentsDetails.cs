/*
 * Pairs a tournament id and name with two integer positions, FromPosition and ToPosition.
 */
namespace RenraRix.Common
{
    public class KnockoutTournamentsDetails
    {
        public string TournamentId { get; set; }
        public string TournamentName { get; set; }
        public int FromPosition { get; set; }
        public int ToPosition { get; set; }
    }
}
