namespace RenraRix.Common
{
    /// <summary>
    /// The tournament page's load: the tournament view it shows.
    /// </summary>
    public class DisplayTournamentWithFixtures
    {
        public DisplayTournamentView DisplayTournamentData { get; set; }
    }
}
