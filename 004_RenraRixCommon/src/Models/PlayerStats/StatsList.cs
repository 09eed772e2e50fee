using Xamarin.Forms;

namespace RenraRix.Common.Models.PlayerStats
{
    /// <summary>
    /// A participant's entry in a statistics table (ranked by TotalValue); the Visible flags,
    /// Initials and their colour are set by the app for display.
    /// </summary>
    public class StatsList
    {
        public int Rank { get; set; }

        public string ParticipantName { get; set; }

        public string SubParticipantName { get; set; }

        public string ParticipantImageUrl { get; set; }

        public double TotalValue { get; set; }

        public bool ParticipantImageUrlVisible { get; set; }

        public string Initials { get; set; }

        public bool InitialsVisible { get; set; }

        public Color? InitialsBackgroundColor { get; set; }
    }
}
