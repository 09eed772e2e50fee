using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One finder result (an activity, club, facility or one of its sessions). A session carries
    /// either ScheduleDetails (a repeating timetable) or TimeDetails (one date).
    /// </summary>
    public class CustomFinderBaseItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string PictureUrl { get; set; }
        /// <summary>
        /// Set by the app to the picture it shows (PictureUrl or a default image); not sent.
        /// </summary>
        public string DisplayPictureUrlForAPP { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string BookingUrl { get; set; }
        public string BookingUrlText { get; set; }
        public CustomFinderBaseLocation Location { get; set; }
        public List<CustomFinderBaseOffer> Offers { get; set; }
        public CustomFinderBaseSchedule ScheduleDetails { get; set; }
        public CustomFinderBaseTime TimeDetails { get; set; }
    }
}
