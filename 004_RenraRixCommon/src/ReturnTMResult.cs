namespace RenraRix.Common
{
    /// <summary>
    /// Response envelope; the payload sits under a Result property.
    /// </summary>
    public class ReturnTMResult
    {
        public CreateTeamPlayManagerResult Result { get; set; }
    }
}
