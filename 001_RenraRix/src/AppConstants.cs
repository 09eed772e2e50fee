namespace RenraRix
{
    /// <summary>
    /// App-wide switches. IsDirectorEventEdit is set while an event director edits entries; the
    /// participant form then asks for the first name only.
    /// </summary>
    public static class AppConstants
    {
        public static bool IsDirectorEventEdit { get; set; }
    }
}
