// Compile stand-in for the Google Maps (Android.Gms.Maps) members that 002 calls: it draws no map and is not Android.
using System;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Widget;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1;
        public const int MapTypeHybrid = 4;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public UiSettings UiSettings { get; }
        public bool MyLocationEnabled { get; set; }
        public int MapType { get; set; }
        public Marker AddMarker(MarkerOptions options) => null;
        public Circle AddCircle(CircleOptions options) => null;
        public void AnimateCamera(CameraUpdate update) { }
        public void Clear() { }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public Marker Marker { get; }
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public Marker Marker { get; }
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
    }

    public class MapView : FrameLayout
    {
        public MapView(Context context) : base(context) { }
        /// <summary>
        /// Never invokes the callback, whereas the Maps SDK calls OnMapReady once the map is ready,
        /// so code waiting there never runs in this stub.
        /// </summary>
        public void GetMapAsync(IOnMapReadyCallback callback) { }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
    }

    public sealed class CameraUpdateFactory : Java.Lang.Object
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => null;
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Discards both arguments, so Latitude and Longitude read 0, unlike the Maps LatLng, which
        /// keeps them.
        /// </summary>
        public LatLng(double latitude, double longitude) { }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
    }

    public sealed class BitmapDescriptorFactory : Java.Lang.Object
    {
        public static BitmapDescriptor FromResource(int resourceId) => null;
    }

    public sealed class Marker : Java.Lang.Object
    {
        public LatLng Position { get; set; }
        public string Snippet { get; set; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions SetPosition(LatLng latlng) => this;
        public MarkerOptions SetTitle(string title) => this;
        public MarkerOptions SetSnippet(string snippet) => this;
        public MarkerOptions SetIcon(BitmapDescriptor icon) => this;
    }

    public sealed class Circle : Java.Lang.Object
    {
        public void Remove() { }
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        public CircleOptions InvokeCenter(LatLng center) => this;
        public CircleOptions InvokeRadius(double radius) => this;
        public CircleOptions InvokeFillColor(int color) => this;
        public CircleOptions InvokeStrokeColor(int color) => this;
        public CircleOptions InvokeStrokeWidth(float width) => this;
    }
}
