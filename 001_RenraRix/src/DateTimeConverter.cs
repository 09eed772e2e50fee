using System;

namespace RenraRix
{
    /// <summary>
    /// Date and time texts for the finder, event and fixture screens, and the Unix time the
    /// services take for a date.
    /// </summary>
    public static class DateTimeConverter
    {
        /// <summary>
        /// "17th June" (day with its suffix, full month name).
        /// </summary>
        public static string ConvertDateFormatFullMonth(DateTime datetime)
        {
            return datetime.Day + DaySuffix(datetime.Day) + datetime.ToString(" MMMM");
        }

        /// <summary>
        /// "17th June 2021".
        /// </summary>
        public static string ConvertDateFormatWithFullMonthYear(DateTime datetime)
        {
            return datetime.Day + DaySuffix(datetime.Day) + datetime.ToString(" MMMM yyyy");
        }

        /// <summary>
        /// Milliseconds from 1 January 1970 to the given date and time as written (the form
        /// "/Date(n)/" carries).
        /// </summary>
        public static double DateTimeToUnixTimestamp(DateTime dateTime)
        {
            return (dateTime - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// A duration in minutes as hours and minutes, e.g. 90 gives "1 hr 30 min".
        /// </summary>
        public static string timeConvert(double minutes)
        {
            var hours = (int)(minutes / 60);
            var rest = (int)Math.Round(minutes % 60);
            if (hours == 0)
            {
                return rest + " min";
            }
            return rest == 0 ? hours + " hr" : hours + " hr " + rest + " min";
        }

        static string DaySuffix(int day)
        {
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    return "st";
                case 2:
                case 22:
                    return "nd";
                case 3:
                case 23:
                    return "rd";
                default:
                    return "th";
            }
        }
    }
}
