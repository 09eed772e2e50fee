using System;

namespace RenraRix.Common
{
    /// <summary>
    /// An event to put in the phone's calendar (ICalendarEvent).
    /// </summary>
    public class CalendarEventInput
    {
        public int CalendarId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
