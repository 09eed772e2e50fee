namespace RenraRix.Common
{
    /// <summary>
    /// One instance (date, time and venue) of a multi-session signup.
    /// </summary>
    public class InstanceDetail
    {
        public string DateTime { get; set; }
        public System.DateTime ActivityDate { get; set; }
        public Venue Venue { get; set; }
    }
}
