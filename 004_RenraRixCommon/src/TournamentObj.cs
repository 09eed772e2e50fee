/*
 * Wraps one DisplayTournamentView as Result; it stays null until assigned.
 */
namespace RenraRix.Common
{
    public class TournamentObj
    {
        public DisplayTournamentView Result { get; set; }

    }

    
}
