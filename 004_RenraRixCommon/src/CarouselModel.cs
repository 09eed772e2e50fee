namespace RenraRix.Common
{
    /// <summary>
    /// One onboarding carousel slide: its texts, picture or video, layout number and colours (hex
    /// strings); StopVideo tells a video slide to pause.
    /// </summary>
    public class CarouselModel
    {
        public string Header { get; set; }
        public string SubHeader { get; set; }
        public string Title { get; set; }
        public string TitleDesc { get; set; }
        public string ImageUrl { get; set; }
        public string VideoUrl { get; set; }
        public int LayoutPosition { get; set; }
        public string FgColor { get; set; }
        public string BgColor { get; set; }
        public bool StopVideo { get; set; }
    }
}
