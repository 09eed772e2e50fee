/*
 * Adds an event on Android by opening the system calendar's insert screen with an intent, not by
 * writing to the calendar provider. addEventOnNativeCalendar turns the start and end DateTime
 * values into epoch milliseconds through GetDateTimeMS and passes them as extras with the title
 * and description. It returns "success" once the activity is started, or a user-facing error
 * string if anything throws. The query and open members throw NotSupportedException.
 */
using Android.Content;
using RenraRix.Common;
using RenraRix.Droid;
using System;
using System.Collections.Generic;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.Droid
{
    public class CalendarEvent : ICalendarEvent
    {
        public string addEventOnNativeCalendar(CalendarEventInput CalendarInput)
        {
            try
            {
                var intent = new Intent(Intent.ActionInsert);
                // The intent is started from the application context rather than an activity, and
                // Android requires the NewTask flag in that case.
                intent.AddFlags(ActivityFlags.NewTask);
                intent.SetData(Android.Provider.CalendarContract.Events.ContentUri);
                intent.SetType("vnd.android.cursor.item/event");

                intent.PutExtra("title", CalendarInput.Title);
                intent.PutExtra("description", CalendarInput.Description);

                var _startDate = GetDateTimeMS(CalendarInput.StartDate);
                var _endDate = GetDateTimeMS(CalendarInput.EndDate);

                intent.PutExtra("beginTime", _startDate);
                intent.PutExtra("endTime", _endDate);
                Android.App.Application.Context.StartActivity(intent);
                // This only means the calendar editor was launched; the user can still cancel
                // without saving.
                return "success";
            }
            catch (Exception)
            {
                return "Few event(s) could not be saved. Please try again.";
            }
        }
        /// <summary>
        /// Starts from the current time in the device's default zone and overwrites day, hour,
        /// minute, month and year, so seconds and milliseconds come from now and DateTime.Kind is
        /// ignored.
        /// </summary>
        private long GetDateTimeMS(DateTime date)
        {
            Java.Util.Calendar c = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
            c.Set(Java.Util.CalendarField.DayOfMonth, date.Day);
            c.Set(Java.Util.CalendarField.HourOfDay, date.Hour);
            c.Set(Java.Util.CalendarField.Minute, date.Minute);
            // Java Calendar months are zero-based, so March (3) becomes 2.
            c.Set(Java.Util.CalendarField.Month, date.Month - 1);
            c.Set(Java.Util.CalendarField.Year, date.Year);
            return c.TimeInMillis;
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
