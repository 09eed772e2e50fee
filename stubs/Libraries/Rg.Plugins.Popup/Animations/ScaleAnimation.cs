// Stand-in for Rg.Plugins.Popup's Rg.Plugins.Popup.Animations.ScaleAnimation: the scale-in/scale-out settings of a popup.
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Only holds settings; nothing here animates, unlike the plugin's animation.
    /// </summary>
    public class ScaleAnimation
    {
        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        public Easing EasingIn { get; set; }

        public Easing EasingOut { get; set; }

        public bool HasBackgroundAnimation { get; set; }

        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; }

        public double ScaleOut { get; set; }
    }
}
