namespace RenraRix.Common
{
    /// <summary>
    /// The reply of SaveNewsItem/CommentNewsV1: true when the news was saved.
    /// </summary>
    public class CommentResultData1
    {
        public bool Result { get; set; }
    }
}
