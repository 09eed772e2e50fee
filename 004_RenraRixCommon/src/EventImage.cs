namespace RenraRix.Common
{
    /// <summary>
    /// A picture of an event or competition.
    /// </summary>
    public class EventImage
    {
        public string Url { get; set; }
    }
}
