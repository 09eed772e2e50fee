namespace RenraRix.Common
{
    /// <summary>
    /// The wrapper of the news form posted to SaveNewsItem/CommentNewsV1 (in the "Data" part).
    /// </summary>
    public class NewsModels
    {
        public EditNewsViewInputForMobile NewsModel { get; set; }
    }
}
