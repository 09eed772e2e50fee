using System;

namespace RenraRix.Common.Models.Events
{
    /// <summary>
    /// The dates of an event container.
    /// </summary>
    public class EventCategoryDates
    {
        public DateTime? StartDate { get; set; }
    }
}
