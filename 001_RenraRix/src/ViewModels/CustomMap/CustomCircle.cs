using Xamarin.Forms.Maps;

namespace RenraRix.ViewModels.CustomMap
{
    /// <summary>
    /// The search area drawn on a CustomCircleMapOverlay: its centre and radius in metres.
    /// </summary>
    public class CustomCircle
    {
        public Position Position { get; set; }
        public double Radius { get; set; }
    }
}
