// Stand-in for Xamarin.CommunityToolkit's Xamarin.CommunityToolkit.UI.Views.MediaElementState: the playback state of a media element.
namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum MediaElementState
    {
    }
}
