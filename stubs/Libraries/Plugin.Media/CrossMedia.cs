// Stand-in for Plugin.Media's CrossMedia: the device camera and gallery, here files in the folder that RENRARIX_MEDIA_DIR names.
using System;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly Lazy<IMedia> _current = new Lazy<IMedia>(() => new FolderMedia(Environment.GetEnvironmentVariable("RENRARIX_MEDIA_DIR")));

        public static IMedia Current => _current.Value;
    }
}
