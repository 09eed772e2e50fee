namespace RenraRix.Api.Models.Challenges
{
    /// <summary>
    /// OtherResultsModalView View Class
    /// Inherits from <see cref="NewBaseCommunityView"/>
    /// </summary>
    public class OtherResultsModalView : NewBaseCommunityView
    {
        /// <summary>
        /// Gets or sets the challenge
        /// </summary>
        /// <value>
        /// The challenge
        /// </value>
        public ChallengeDoc Challenge { get; set; }
        
        public string UnitLabel { get; set; }
        
        public ChallengeParticipant ChallengeParticipant { get; set; }

        public string ParticipantId { get; set; }

        public bool CanViewParticipantsPhotosAndVideos { get; set; }

        public bool CanDeleteEntries { get; set; }

        /// <summary>
        /// Challenge and participant start populated so the modal can bind before data loads.
        /// </summary>
        public OtherResultsModalView()
        {
            Challenge = new ChallengeDoc();
            this.ChallengeParticipant = new ChallengeParticipant();
      }
    }
}
