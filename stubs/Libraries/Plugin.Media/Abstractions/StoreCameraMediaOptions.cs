// Stand-in for Plugin.Media's Plugin.Media.Abstractions.StoreCameraMediaOptions: where and how a taken photo is stored.
namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public bool SaveToAlbum { get; set; }

        public bool SaveMetaData { get; set; } = true;
    }
}
