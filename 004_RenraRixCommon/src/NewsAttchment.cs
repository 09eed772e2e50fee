namespace RenraRix.Common
{
    /// <summary>
    /// A photo or video of a news item.
    /// </summary>
    public class NewsAttchment
    {
        public string URL { get; set; }

        public string ContentType { get; set; }
    }
}
