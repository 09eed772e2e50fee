using System;

namespace RenraRix.Common
{
    /// <summary>
    /// The event of an event page.
    /// </summary>
    public class EventDetail
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime? EventDate { get; set; }
        public EventImage Image { get; set; }
        public bool IsFavorite { get; set; }
    }
}
