/*
 * Wraps a tracker connection so serialized JSON nests it under StoreTokenInput.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class StoreTokenInputObject
    {
        public StoreTokenInput StoreTokenInput { get; set; }
    }
}
