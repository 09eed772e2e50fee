/*
 * Pairs a list of CustomFinderBaseSchedule entries, created empty, with a NextSession time that
 * stays null until assigned.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class CustomFinderBaseScheduleInfo
    {
        public List<CustomFinderBaseSchedule> Schedules { get; set; }
        public CustomFinderBaseTime NextSession { get; set; }

        public CustomFinderBaseScheduleInfo()
        {
            Schedules = new List<CustomFinderBaseSchedule>();
        }
    }
}
