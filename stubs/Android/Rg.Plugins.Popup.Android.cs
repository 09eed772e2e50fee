// Compile stand-in for the Android start member of Rg.Plugins.Popup that 002's MainActivity calls: it does nothing and is not Android.
using Android.Content;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context) { }
    }
}
