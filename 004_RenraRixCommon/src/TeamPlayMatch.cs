
/*
 * Holds a team match's details and checks them with a static method. IsValidTeamPlayMatch returns
 * the first failing message or "Success", testing the all-empty case first and then each field in
 * a fixed order.
 */
namespace RenraRix.Common
{
    public class TeamPlayMatch
    {
        public string CurrentUser { set; get; }
        public string CommunityId { set; get; }
        public string TeamManagerId { set; get; }
        public string MatchId { set; get; }
        public string MatchDate { set; get; }
        public string MatchTime { set; get; }        
        public string MatchDescription { set; get; }        
        public string Against { set; get; }
        public bool IsAway { set; get; }
        public string AwayLocation { set; get; }
        public int MaxPlayers { set; get; }
        public string Postcode { set; get; }
        public string Captain { set; get; }
    }

    public class TeamPlayMatchUtility
    {

        /// <summary>
        /// Order: Against, AwayLocation, Postcode, MatchDescription, MatchDate, MatchTime; IsAway
        /// is never consulted, so an away location is required whatever IsAway holds. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public static string IsValidTeamPlayMatch(TeamPlayMatch TeamPlayMatchDetails)
        {
            // Fires only when all six strings are empty; MaxPlayers and Captain play no part.
            if (string.IsNullOrEmpty(TeamPlayMatchDetails.MatchDate) && string.IsNullOrEmpty(TeamPlayMatchDetails.MatchTime) && string.IsNullOrEmpty(TeamPlayMatchDetails.MatchDescription) &&
                            string.IsNullOrEmpty(TeamPlayMatchDetails.Against) &&  string.IsNullOrEmpty(TeamPlayMatchDetails.AwayLocation) &&
                            string.IsNullOrEmpty(TeamPlayMatchDetails.Postcode))
            {
                return "Please fill all details";
            }

            if (string.IsNullOrEmpty(TeamPlayMatchDetails.Against))
            {
                return "Please insert Against";
            }

            if (string.IsNullOrEmpty(TeamPlayMatchDetails.AwayLocation))
            {
                return "Please select Away location";
            }

            if (string.IsNullOrEmpty(TeamPlayMatchDetails.Postcode))
            {
                return "Please insert Postcode";
            }

            // MatchDescription is reported to the user as the note.
            if (string.IsNullOrEmpty(TeamPlayMatchDetails.MatchDescription))
            {
                return "Please insert Note";
            }

            if (string.IsNullOrEmpty(TeamPlayMatchDetails.MatchDate))
            {
                return "Please select team play date";
            }

            if (string.IsNullOrEmpty(TeamPlayMatchDetails.MatchTime))
            {
                return "Please select team play time";
            }          

            // Only the exact text "00:00:00" is rejected as an unpicked time; "00:00" or "
            // 00:00:00" passes.
            if (TeamPlayMatchDetails.MatchTime == "00:00:00")
            {
                return "Please select team play time";
            }

            return "Success";
        }        
    }
}
