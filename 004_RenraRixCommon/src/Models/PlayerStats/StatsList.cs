namespace RenraRix.Common.Models.PlayerStats
{
    /// <summary>
    /// One participant's line of a statistic. The Initials and visibility members are filled by
    /// the screens, not by the server.
    /// </summary>
    public class StatsList
    {
        public int Rank { get; set; }

        public string ParticipantName { get; set; }

        public string SubParticipantName { get; set; }

        public string ParticipantImageUrl { get; set; }

        public decimal TotalValue { get; set; }

        public bool ParticipantImageUrlVisible { get; set; }

        public bool InitialsVisible { get; set; }

        public string Initials { get; set; }

        public Xamarin.Forms.Color? InitialsBackgroundColor { get; set; }
    }
}
