using System.Collections.Generic;

namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// The fitness trackers the user can connect, each with whether it is connected.
    /// </summary>
    public class TrackerViewPageModel
    {
        public List<TrackerDetails> Trackers { get; set; }

        public class TrackerDetails
        {
            /// <summary>
            /// A TrackerType name, e.g. "Strava".
            /// </summary>
            public string TrackerName { get; set; }
            public string DisplayName { get; set; }
            public string ImageUrl { get; set; }
            public string Info { get; set; }
            public string ExtraInfo { get; set; }
            public List<string> ActivityTypes { get; set; }
            public bool IsConnected { get; set; }
        }
    }
}
