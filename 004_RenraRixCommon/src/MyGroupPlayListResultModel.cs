namespace RenraRix.Common
{
    /// <summary>
    /// Carries a group play list result as a single string.
    /// </summary>
    public class MyGroupPlayListResultModel
    {
        public string MyGroupPlayListResult { get; set; }
    }
}
