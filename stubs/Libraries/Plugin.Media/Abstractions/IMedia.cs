// Stand-in for Plugin.Media's Plugin.Media.Abstractions.IMedia: takes or picks photos and videos.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        bool IsTakeVideoSupported { get; }

        bool IsPickVideoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakeVideoAsync(StoreVideoOptions options);

        Task<MediaFile> PickVideoAsync();
    }
}
