/*
 * Wraps one AppleHealthUserTrackInput so the JSON nests it under that key.
 */
namespace RenraRix.Common.Models.AppleHealthTracker
{
    public class AppleHealthUserTrackInputObject
    {
        public AppleHealthUserTrackInput AppleHealthUserTrackInput { get; set; }
    }
}
