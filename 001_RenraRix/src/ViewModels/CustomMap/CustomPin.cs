using RenraRix.Common;
using Xamarin.Forms.Maps;

namespace RenraRix.ViewModels.CustomMap
{
    /// <summary>
    /// A map pin with the drawable the renderer draws it with (PinImage, a file name such as
    /// "redmarker.png") and the activity it marks. The renderer reports a tapped pin by Id.
    /// </summary>
    public class CustomPin
    {
        public string Id { get; set; }
        public Pin Pin { get; set; }
        public string PinImage { get; set; }
        public MapMarkerDetail ActivityDetails { get; set; }
    }
}
