/*
 * Holds one group-play event's date and time, its ids and manager id, optional start coordinates,
 * a sign-up status, a joined flag and the time again as text.
 */
using System;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeEventInfoModel
    {
        public DateTime EventGpDateAndTime { get; set; }
        public string EventGpId { get; set; }
        public string EventGroupPlayManagerId { get; set; }
        public double? StartLatitude { get; set; }
        public double? StartLongitude { get; set; }
        public string ActionPartialGroupPlay { get; set; }
        public SignUpStatus Status { get; set; }
        public bool HasGroupPlayJoined { get; set; }
        public string EventGPTime { get; set; }
    }
}
