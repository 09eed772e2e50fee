using System;

namespace RenraRix.Common
{
    /// <summary>
    /// An event of the community as the event list shows it.
    /// </summary>
    public class EventDocument
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime? EventDate { get; set; }
        public bool IsFinished { get; set; }
        public bool IsFavorite { get; set; }
    }
}
