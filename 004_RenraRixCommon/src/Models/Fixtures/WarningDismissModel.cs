namespace RenraRix.Common.Models.Fixtures
{
    /// <summary>
    /// A member's request to stop showing one kind of warning.
    /// </summary>
    public class WarningDismissModel
    {
        public WarningDismissType DismissType { get; set; }

        public string UserId { get; set; }
    }
}
