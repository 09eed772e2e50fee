// Compile stand-in for the Xamarin.Forms.Maps.Android members that 002 calls: it draws no map and is not Android.
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer(global::Android.Content.Context context) : base(context) { }
        protected GoogleMap NativeMap { get; }
        void IOnMapReadyCallback.OnMapReady(GoogleMap map) { }
        protected virtual void OnMapReady(GoogleMap map) { }
        protected virtual MarkerOptions CreateMarker(Pin pin) => null;
    }
}
