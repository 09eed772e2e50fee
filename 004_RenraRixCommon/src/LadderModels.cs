/*
 * Holds one validation routine for a new arrangement request, plus plain data shapes for
 * arrangements and players. CheckValidModel runs its checks in a fixed order and returns the first
 * failure message, or the text "Success" when all pass, so callers compare the returned string
 * rather than catch exceptions. JustPlayArrangementInput starts its three lists empty; the other
 * classes leave references null.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class JustPlayUtility
    {
        /// <summary>
        /// The first failing check wins: with an empty invited list and a bad date, only the invite
        /// message comes back. invited must not be null, because its Count is read without a check.
        /// </summary>
        public static string CheckValidModel(JustPlayArrangementInputModel input)
        {
            var response = string.Empty;
            if (input.invited.Count < 1)
            {
                response = "Please invite some members";
                return response;
            }

            // Only the first five characters of Time are used, so "14:30:00" and "14:30" both
            // become "14:30". Example: Date "05-03-2030" and Time "14:30:00" give "05-03-2030
            // 14:30". A missing Time, a Time shorter than five characters, or any text not in
            // exactly "dd-MM-yyyy HH:mm" returns a message asking for a valid date and time.
            DateTime inputDt;
            if (input.Time == null || input.Time.Length < 5 || !DateTime.TryParseExact(input.Date + " " + input.Time.Substring(0, 5), "dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out inputDt))
            {
                response = "Please enter a valid date and time";
                return response;
            }
            // The parsed time is compared with the local clock, and a result of 0 passes, so only
            // times strictly earlier than now are refused. Example: at 14:30:20 an input of 14:30
            // parses as 14:30:00, is earlier, and is refused.
            var compare = DateTime.Compare(inputDt, DateTime.Now);
            if (compare < 0)
            {
                response = "You cannot arrange a game in the past";
                return response;
            }

            // Refuses only a NumberOfPeople of exactly 0, and only when HasPerferenceLists is set;
            // without preference lists, 0 is accepted.
            if (input.HasPerferenceLists && input.NumberOfPeople == 0)
            {
                response = "If you are inviting in order you need to set Number of people required";
                return response;
            }

            return "Success";
        }
    }

    public class JustPlayArrangementInput
    {
        /// <summary>
        /// Creates the three lists empty; Arranger, Date and NumberOfPeople stay null until set.
        /// </summary>
        public JustPlayArrangementInput()
        {
            InterestedPlayers = new List<PlayerInput>();
            InactiveInterestedPlayers = new List<PlayerInput>();
            EmailList = new List<string>();
        }

        public string JustPlayId { get; set; }

        public Member Arranger { get; set; }

        public string When { get; set; }

        public string Standard { get; set; }

        public string Group { get; set; }

        public bool Closed { get; set; }

        public string Notes { get; set; }

        public string Gender { get; set; }

        public string Age { get; set; }

        public string SinglesOrDoubles { get; set; }

        public DateTime LastModified { get; set; }

        public bool EmailArranger { get; set; }

        public List<PlayerInput> InterestedPlayers { get; set; }

        public List<PlayerInput> InactiveInterestedPlayers { get; set; }

        public List<string> EmailList { get; set; }

        /// <summary>
        /// Date is a nullable DateTime and Time a string here, whereas
        /// JustPlayArrangementInputModel keeps both as strings.
        /// </summary>
        public DateTime? Date { get; set; }

        public string Time { get; set; }

        public string Location { get; set; }

        public string PostCode { get; set; }

        public int? NumberOfPeople { get; set; }
    }

    public class PlayerInput
    {
        public string CommunityId { get; set; }

        public string Id { get; set; }

        public string Username { get; set; }

        public string Name { get; set; }

        public string Message { get; set; }

        public string HomeTeamColor { get; set; }

        public string AwayTeamColor { get; set; }
    }

    /// <summary>
    /// Its Date and Time strings are what CheckValidModel parses, with Date as dd-MM-yyyy. invited
    /// and groupName keep their lowercase names, which a name-based serializer emits as written,
    /// and invited and AttachedFiles start null.
    /// </summary>
    public class JustPlayArrangementInputModel
    {
        public List<String> invited { get; set; }
        public string groupName { get; set; }
        public string UserName { get; set; }
        public string RavenId { get; set; }
        public string Notes { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public string Location { get; set; }
        public string LocationNonMap { get; set; }
        public int NumberOfPeople { get; set; }
        public bool HasPerferenceLists { get; set; }
        public string Url { get; set; }
        public List<string> AttachedFiles { get; set; }
        public bool HideDescriptionForQP { get; set; }
    }

    public class JustPlayArrangementInputDetailModel
    {
        public JustPlayArrangementInputModel JustPlayArrangementInputDetail { get; set; }
    }
}
