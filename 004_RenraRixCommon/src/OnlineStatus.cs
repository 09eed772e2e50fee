namespace RenraRix.Common
{
    /// <summary>
    /// How a session is held. 0 (not set) is neither value.
    /// </summary>
    public enum OnlineStatus
    {
        OnlineOnly = 1,
        OnlineandInPerson = 2
    }
}
