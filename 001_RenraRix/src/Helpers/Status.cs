namespace RenraRix.Helpers
{
    /// <summary>
    /// State of the AW mark; Settings.AWMarkStateDefault starts it at Running.
    /// </summary>
    public enum Status
    {
        Running
    }
}
