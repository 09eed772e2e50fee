/*
 * Contract for adding events to the device calendar, listing the events on a given date, and
 * opening an event.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;

namespace RenraRix
{
    public interface ICalendarEvent
    {
        /// <summary>
        /// Returns a string built from the given CalendarEventInput.
        /// </summary>
        string addEventOnNativeCalendar(CalendarEventInput CalendarInput);
        List<CalendarEventInput> getCurrentCalenderEvents(DateTime myDate);
        void OpenCalendar(CalendarEventInput calendar_event);
    }
}
