using System;

namespace RenraRix.Common
{
    /// <summary>
    /// Date and time texts shared by the activity, event and fixture screens, and the Unix
    /// timestamp (seconds) the fixture services take.
    /// </summary>
    public static class DateTimeConverter
    {
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since 1 January 1970 UTC, e.g. 25 July 2018 06:05:43 UTC gives 1532498743.
        /// </summary>
        public static double DateTimeToUnixTimestamp(DateTime dateTime)
        {
            return (dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// e.g. "05 Mar 2024".
        /// </summary>
        public static string ConvertDateFormatWithYear(DateTime dateTime)
        {
            return dateTime.ToString("dd MMM yyyy");
        }

        /// <summary>
        /// e.g. "05 March".
        /// </summary>
        public static string ConvertDateFormatFullMonth(DateTime dateTime)
        {
            return dateTime.ToString("dd MMMM");
        }

        /// <summary>
        /// e.g. "05 March 2024".
        /// </summary>
        public static string ConvertDateFormatWithFullMonthYear(DateTime dateTime)
        {
            return dateTime.ToString("dd MMMM yyyy");
        }

        /// <summary>
        /// A duration in minutes as hours and minutes, e.g. 90 gives "1 hr 30 mins" and 45 gives
        /// "45 mins".
        /// </summary>
        public static string timeConvert(double minutes)
        {
            var hours = (int)(minutes / 60);
            var rest = (int)(minutes % 60);
            if (hours == 0)
            {
                return rest + " mins";
            }
            return rest == 0 ? hours + " hr" : hours + " hr " + rest + " mins";
        }
    }
}
