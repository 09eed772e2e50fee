namespace RenraRix.Common.Models.AppleHealthTracker
{
    /// <summary>
    /// Records an Apple Health connection or sync for the user (UserId is the user name) on
    /// CurrentDate ("dd/MM/yyyy").
    /// </summary>
    public class AppleHealthUserTrackInput
    {
        public string UserId { get; set; }
        public string CurrentDate { get; set; }
        public bool IsFromConnect { get; set; }
    }
}
