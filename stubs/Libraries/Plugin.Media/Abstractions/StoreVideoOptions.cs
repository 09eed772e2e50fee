// Stand-in for Plugin.Media's Plugin.Media.Abstractions.StoreVideoOptions: the camera, quality and length of a recorded video.
using System;

namespace Plugin.Media.Abstractions
{
    public class StoreVideoOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public VideoQuality Quality { get; set; }

        public int CompressionQuality { get; set; } = 100;

        public TimeSpan DesiredLength { get; set; }
    }
}
