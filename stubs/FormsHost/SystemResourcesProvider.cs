// Headless host: the system styles (Device.Styles) a platform gives Xamarin.Forms.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.SystemResourcesProvider))]

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The system styles (Device.Styles) a platform gives Xamarin.Forms; Application's constructor
    /// asks DependencyService for them.
    /// </summary>
    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                { Device.Styles.TitleStyleKey, LabelStyle(24) },
                { Device.Styles.SubtitleStyleKey, LabelStyle(16) },
                { Device.Styles.BodyStyleKey, LabelStyle(16) },
                { Device.Styles.CaptionStyleKey, LabelStyle(12) },
                { Device.Styles.ListItemTextStyleKey, LabelStyle(16) },
                { Device.Styles.ListItemDetailTextStyleKey, LabelStyle(14) }
            };
        }

        static Style LabelStyle(double fontSize)
        {
            return new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }
}
