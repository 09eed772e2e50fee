// Compile stand-in for the Android start member of CarouselView.FormsPlugin that 002's MainActivity calls: it does nothing and is not Android.
namespace CarouselView.FormsPlugin.Android
{
    public class CarouselViewRenderer
    {
        public static void Init() { }
    }
}
