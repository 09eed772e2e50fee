namespace RenraRix.Helpers
{
    /// <summary>
    /// Contract for opening the device's settings screen.
    /// </summary>
    public interface ILocSettings
    {
        void OpenSettings();
    }
}
