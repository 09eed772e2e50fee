namespace RenraRix.ViewModels.Control.video.FormsVideoLibrary
{
    /// <summary>
    /// A video played from a web address.
    /// </summary>
    public class UriVideoSource
    {
        public string Uri { get; set; }
    }
}
