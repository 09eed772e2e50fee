/*
 * Holds the tracker page model in its TrackerView member.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class TrackerViewResult
    {
        public TrackerViewPageModel TrackerView { get; set; }
    }
}
