/*
 * A group play session with the user's sign-up status; its date and time are parsed from text to
 * tell past sessions and joinable ones.
 */
using System;
using System.Globalization;

namespace RenraRix.Api.Models.Challenges
{
    public class GroupPlayListWithUserStatus
    {
        public string GroupPlayId { get; set; }
        public string DateAndTime { get; set; }
        public SignUpStatus Status { get; set; }
        public string GroupPlayTime { get; set; }

        public DateTime Date
        {
            // DateAndTime must be exactly dd/MM/yyyy HH:mm in 24-hour form; any other text throws
            // a FormatException.
            get { return DateTime.ParseExact(DateAndTime, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture); }
        }

        public bool IsPast
        {
            get
            {
                // Compares to the local current time down to the minute, unlike a date-only check.
                return Date < DateTime.Now;
            }
        }

        public bool IsJoin
        {
            get
            {
                // Joinable only while the status is Pending; any other status gives false.
                return Status == SignUpStatus.Pending;
            }
        }

    }
}
