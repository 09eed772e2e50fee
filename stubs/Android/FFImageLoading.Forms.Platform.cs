// Compile stand-in for the Android start member of FFImageLoading.Forms that 002's MainActivity calls: it does nothing and is not Android.
namespace FFImageLoading.Forms.Platform
{
    public class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}
