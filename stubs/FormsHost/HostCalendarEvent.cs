// Headless host: stand-in for the app's calendar service (002 CalendarEvent).
using System;
using System.Collections.Generic;
using RenraRix.Common;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostCalendarEvent))]

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Stand-in for the app's calendar service (002 CalendarEvent): adding an event prints it;
    /// reading or opening the calendar is not supported, as on Android.
    /// </summary>
    public sealed class HostCalendarEvent : ICalendarEvent
    {
        public string addEventOnNativeCalendar(CalendarEventInput CalendarInput)
        {
            Console.WriteLine("[calendar] " + CalendarInput.Title + ": " + CalendarInput.StartDate.ToString("g") + " - " + CalendarInput.EndDate.ToString("g") + ", " + CalendarInput.Description);
            return "success";
        }

        public List<CalendarEventInput> getCurrentCalenderEvents(DateTime myDate)
        {
            throw new NotSupportedException();
        }

        public void OpenCalendar(CalendarEventInput calendar_event)
        {
            throw new NotSupportedException();
        }
    }
}
