namespace RenraRix.Common
{
    /// <summary>
    /// Tells the members waiting for a place on the activity that places are free.
    /// </summary>
    public class SessionNotifyMeInput
    {
        public string SessionId { get; set; }
    }
}
