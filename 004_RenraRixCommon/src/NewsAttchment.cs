namespace RenraRix.Common
{
    /// <summary>
    /// A photo, video or file of a news item.
    /// </summary>
    public class NewsAttchment
    {
        public string URL { get; set; }

        public string ContentType { get; set; }

        public string FileName { get; set; }
    }
}
