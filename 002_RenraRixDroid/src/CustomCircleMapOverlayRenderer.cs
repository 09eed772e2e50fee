/*
 * A Google Maps renderer for CustomCircleMapOverlay that draws the element's custom pins as
 * markers and one translucent circle. OnElementChanged caches the pins and circle from the new
 * element and requests the native map; OnMapReady then sets up the map, hooks marker events,
 * raises a "MapReady" property change that draws the pins, and adds the circle. The order matters:
 * pin drawing calls googleMap.Clear, which would also remove a circle added before it. Marker
 * clicks pass the marker's snippet, holding the pin Id, back to the element through SelectedPinId
 * and IsPinClicked.
 */
using System;
using System.Collections.ObjectModel;
using RenraRix.Droid;
using RenraRix.ViewModels.CustomMap;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Maps;
using Android.Gms.Maps;
using System.ComponentModel;
using RenraRix.Services;
using Android.Gms.Maps.Model;
using Android.Content;
using Android.OS;
using static Android.Gms.Maps.GoogleMap;
using Android.Content.Res;


[assembly: ExportRenderer(typeof(CustomCircleMapOverlay), typeof(CustomCircleMapOverlayRenderer))]
namespace RenraRix.Droid
{
    public class CustomCircleMapOverlayRenderer : MapRenderer, IOnMapReadyCallback
    {
        private GoogleMap googleMap;
        public static double PreviousDistance = 0;
        private ObservableCollection<CustomPin> customPins;
        private CustomCircleMapOverlay formsMap;
        private CustomCircle circle;
        private CircleOptions circleOptions = new CircleOptions();

        public CustomCircleMapOverlayRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                // The handler is detached from the old map so it no longer calls into this
                // renderer.
                googleMap.InfoWindowClick -= OnInfoWindowClick;
            }

            if (e.NewElement != null)
            {
                formsMap = (CustomCircleMapOverlay)e.NewElement;
                customPins = formsMap.CustomPins;
                circle = formsMap.Circle;
                // The map arrives later through the OnMapReady callback on this renderer.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            try
            {                
                base.OnMapReady(map);
                googleMap = map;
                googleMap.InfoWindowClick += OnInfoWindowClick;
                googleMap.MarkerClick += OnMarkerClick;
                googleMap.UiSettings.ZoomControlsEnabled = false;
                googleMap.UiSettings.CompassEnabled = false;
                googleMap.MyLocationEnabled = false;
                googleMap.UiSettings.MyLocationButtonEnabled = false;
                // Draws the pins through OnElementPropertyChanged before the circle is added,
                // since that handler clears the map.
                OnElementPropertyChanged(this, new PropertyChangedEventArgs("MapReady"));

                circleOptions = new CircleOptions();
                circleOptions.InvokeCenter(new LatLng(circle.Position.Latitude, circle.Position.Longitude)); //coordinate
                circleOptions.InvokeRadius(circle.Radius); //in meters
                // Alpha 128 of 255 makes the fill about half transparent; the stroke has the same
                // colour and zero width.
                circleOptions.InvokeFillColor(Android.Graphics.Color.Argb(128, 115, 156, 191));
                circleOptions.InvokeStrokeColor(Android.Graphics.Color.Argb(128, 115, 156, 191));
                circleOptions.InvokeStrokeWidth(0);
                NativeMap.AddCircle(circleOptions);
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
        }        

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only the "MapReady" name raised above redraws pins; other property changes go only
            // to the base renderer.
            if (googleMap != null && formsMap.CustomPins != null && e.PropertyName == "MapReady")
            {
                customPins = formsMap.CustomPins;
                // Clear removes every marker and shape on the map, not only the pins added here.
                googleMap.Clear();
                if (customPins != null && customPins.Count > 0)
                {
                    foreach (CustomPin pin in customPins)
                    {
                        var marker = new MarkerOptions();
                        marker.SetPosition(new LatLng(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude));
                        marker.SetTitle(pin.Pin.Label);
                        // The snippet carries the pin Id, which OnMarkerClick reads back as
                        // SelectedPinId.
                        marker.SetSnippet(pin.Id);

                        // The drawable name is the lowercased image name up to its first dot, so
                        // "Pin.PNG" gives "pin"; a name with no dot makes IndexOf return -1 and
                        // Substring throw.
                        string markerIconName = pin.PinImage.ToLower().Substring(0, pin.PinImage.ToLower().IndexOf('.'));
                        // GetIdentifier returns 0 when no drawable has that name.
                        int drawableIdentify = Resources.GetIdentifier(markerIconName, "drawable", Context.PackageName);
                        BitmapDescriptor iconBitmap = BitmapDescriptorFactory.FromResource(drawableIdentify);
                        marker.SetIcon(iconBitmap);
                        googleMap.AddMarker(marker);
                    }
                }
            }
        }

        void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var customPin = GetCustomPin(e.Marker);
            if (customPin == null)
            {
                return;
            }
        }

        /// <summary>
        /// Linear search that matches a marker to a pin by exact position equality; the first pin
        /// at that position wins, and null is returned when none match.
        /// </summary>
        CustomPin GetCustomPin(Marker annotation)
        {
            var position = new Position(annotation.Position.Latitude, annotation.Position.Longitude);
            foreach (var pin in customPins)
            {
                if (pin.Pin.Position == position)
                {
                    return pin;
                }
            }
            return null;
        }

        void OnMarkerClick(object sender, MarkerClickEventArgs ea)
        {
            var marker = ea.Marker;
            var customPin = GetCustomPin(marker);
            // The pin is identified by the marker's snippet, which OnElementPropertyChanged set to
            // the pin Id.
            formsMap.SelectedPinId = marker.Snippet;
            formsMap.IsPinClicked = true;
        }

        /// <summary>
        /// Used for standard Forms pins: the snippet is the address, not an Id, and every marker
        /// gets the same drawable.
        /// </summary>
        protected override MarkerOptions CreateMarker(Pin pin)
        {
            var marker = new MarkerOptions();
            marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            marker.SetTitle(pin.Label);
            marker.SetSnippet(pin.Address);
            marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.taped));
            return marker;
        }
    }
}
