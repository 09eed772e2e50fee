/*
 * Wraps one AppleHealthMultipleTracksInput so the JSON nests it under that key.
 */
namespace RenraRix.Common.Models.AppleHealthTracker
{
    public class AppleHealthMultipleTracksInputObject
    {
        public AppleHealthMultipleTracksInput AppleHealthMultipleTracksInput { get; set; }
    }
}
