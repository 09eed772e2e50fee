// Stand-in for Plugin.Media's platform implementation: the camera and gallery hand back the first photo or video file of one folder.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal class FolderMedia : IMedia
    {
        private static readonly string[] PhotoExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
        private static readonly string[] VideoExtensions = { ".mp4", ".mov", ".3gp", ".m4v" };

        private readonly string _folder;

        public FolderMedia(string folder)
        {
            _folder = folder;
        }

        // A phone without a camera: no folder is set or it does not exist.
        public bool IsCameraAvailable => !string.IsNullOrEmpty(_folder) && Directory.Exists(_folder);

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public bool IsTakeVideoSupported => true;

        public bool IsPickVideoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(FirstFile(PhotoExtensions));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(FirstFile(PhotoExtensions));
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options)
        {
            return Task.FromResult(FirstFile(VideoExtensions));
        }

        public Task<MediaFile> PickVideoAsync()
        {
            return Task.FromResult(FirstFile(VideoExtensions));
        }

        // Null, as when the user cancels, when the folder holds no file of that kind.
        private MediaFile FirstFile(string[] extensions)
        {
            if (!IsCameraAvailable)
            {
                return null;
            }
            string path = Directory.GetFiles(_folder)
                .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            return path == null ? null : new MediaFile(path);
        }
    }
}
