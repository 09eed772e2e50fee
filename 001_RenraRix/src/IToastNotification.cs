namespace RenraRix
{
    /// <summary>
    /// Contract for showing a short message, optionally centered vertically.
    /// </summary>
    public interface IToastNotification
    {
        void ShowMessage(string message, bool androidVerticallyCenter=false);
    }
}
