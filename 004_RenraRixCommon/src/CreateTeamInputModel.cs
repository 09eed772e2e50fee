/*
 * Fields for creating a team, nested under CreateTeamDetail by CreateTeamObj. There is no
 * constructor, so the Captains list and TeamColor start as null, and the bools start as false. A
 * consumer that reads TeamColor or enumerates Captains must handle null, unlike
 * EditTeamInputModel, which creates its TeamColor.
 */
namespace RenraRix.Common
{
    public class CreateTeamInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }

        public string Name { get; set; }

        public string Group { get; set; }
        public System.Collections.Generic.List<string> Captains { get; set; }
        public bool CreateTeamManager { get; set; }

        /// <summary>
        /// The single Captain and MasterCaptain strings sit beside the Captains list; nothing here
        /// keeps them consistent with each other.
        /// </summary>
        public string Captain { get; set; }
        public string MasterCaptain { get; set; }
        public string CaptainEmail { get; set; }
        public bool IsCaptain { get; set; }
        public bool InviteCaptain { get; set; }
        public string TeamCategory { get; set; }
        public string Venue { get; set; }
        public string VenueNotes { get; set; }
        public string TeamGender { get; set; }
        public ColorConfiguration TeamColor { get; set; }
        public string AttachFile { get; set; }
    }

    public class CreateTeamObj
    {
        public CreateTeamInputModel CreateTeamDetail { get; set; }
    }
}
