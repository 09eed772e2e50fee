// Stand-in for Plugin.Media's Plugin.Media.Abstractions.VideoQuality: the quality a video is recorded at.
namespace Plugin.Media.Abstractions
{
    public enum VideoQuality
    {
        High
    }
}
