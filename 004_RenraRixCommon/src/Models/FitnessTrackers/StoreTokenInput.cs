namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// A tracker connection to store: UserId is the user's member id in the current community.
    /// </summary>
    public class StoreTokenInput
    {
        public string UserId { get; set; }
        public TrackerType TrackerType { get; set; }
        public Token Token { get; set; }
    }
}
