/*
 * Android renderer for the custom map control: it draws the control's pins as icon markers, adds a
 * circle at the control's location and reports marker taps back to the shared control. When the
 * element is attached, the renderer stores the control and its pin list and asks for the native
 * map. The ready callback then wires the map events, turns off the built-in controls, draws the
 * markers, adds the circle and animates the camera to the location. Map-type changes redraw the
 * circle in colors that suit the new base map.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Android.Content;
using Android.Gms.Maps.Model;
using Android.Runtime;
using RenraRix.Droid;
using RenraRix.ViewModels.CustomMap;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using Android.Content.Res;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomMap), typeof(CustomMapRenderer))]
namespace RenraRix.Droid
{
    public class CustomMapRenderer : MapRenderer, Android.Gms.Maps.IOnMapReadyCallback
    {
        /// <summary>
        /// Set only in OnMapReady; the property-change handler checks it for null because property
        /// changes can arrive before the native map is ready.
        /// </summary>
        Android.Gms.Maps.GoogleMap map;
        public static double PreviousDistance;
        ObservableCollection<CustomPin> customPins;
        CustomMap formsMap;
        private Android.Gms.Maps.Model.Circle circle;
        /// <summary>
        /// Kept for the renderer's lifetime so a map-type change can reuse the same center and
        /// stroke width and only swap the colors before adding a new circle.
        /// </summary>
        private Android.Gms.Maps.Model.CircleOptions circleOptions;
        public CustomMapRenderer(Context context) : base(context)
        {
            circleOptions = new Android.Gms.Maps.Model.CircleOptions();
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                map.InfoWindowClick -= OnInfoWindowClick;
                
            }

            if (e.NewElement != null)
            {
                formsMap = (CustomMap)e.NewElement;
                customPins = formsMap.CustomPins;
                // The map is delivered asynchronously, so all drawing waits until OnMapReady is
                // called back on this renderer.
                Control.GetMapAsync(this);
               

            }
        }

        public void OnMapReady(Android.Gms.Maps.GoogleMap googleMap)
        {
            try
            {
                map = googleMap;
                map.InfoWindowClick += OnInfoWindowClick;


                map.MarkerClick += OnMarkerClick;

                map.UiSettings.ZoomControlsEnabled = false;
                map.UiSettings.CompassEnabled = false;
                map.MyLocationEnabled = false;

                map.UiSettings.MyLocationButtonEnabled = false;

                // Marker drawing runs here, before the circle is added, because the drawing path
                // calls map.Clear(), which would also remove the circle if it were already on the
                // map.
                OnElementPropertyChanged(this, new PropertyChangedEventArgs("MapReady"));

                // The circle and camera are centered on the control's Location, so it must be set
                // before the map becomes ready.
                var position = new Position(formsMap.Location.Latitude, formsMap.Location.Longitude);
                circleOptions.InvokeCenter(new LatLng(position.Latitude, position.Longitude));
                circleOptions.InvokeFillColor(Android.Graphics.Color.ParseColor("#0DFF0000"));
                circleOptions.InvokeStrokeColor(Android.Graphics.Color.ParseColor("#FF0000")
);
                circleOptions.InvokeStrokeWidth(2);

                // The returned circle is kept so a map-type change can remove this exact circle
                // before adding a recolored one.
                circle = map.AddCircle(circleOptions);


                // Moves the camera to a fixed zoom level centered on the same point as the circle.
                map.AnimateCamera(Android.Gms.Maps.CameraUpdateFactory.NewLatLngZoom(
                                 new LatLng(position.Latitude, position.Longitude), 7.7f));

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            try   
            {
                if (map != null && formsMap.CustomPins != null)
                {

                    if (e.PropertyName == "MapReady")
                    {
                        customPins = formsMap.CustomPins;

                        // Clearing first means a repeated MapReady notification replaces the
                        // markers instead of stacking duplicates.
                        map.Clear();
                        if (customPins != null && customPins.Count > 0)
                        {
                            foreach (var pin in customPins)
                            {
                                var marker = new MarkerOptions();
                                marker.SetPosition(new LatLng(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude));
                                marker.SetTitle(pin.Pin.Label);
                                // The snippet carries the pin's Id; OnMarkerClick reads it back
                                // from the tapped marker as the selected pin id.
                                marker.SetSnippet(pin.Id);
                                // Strips the extension to get a drawable resource name, for
                                // example "Home.PNG" becomes "home". A name without a dot makes
                                // Substring throw, which the outer catch handles, and any
                                // remaining pins are not drawn.
                                string pinImagePath = pin.PinImage.ToLower().Substring(0, pin.PinImage.ToLower().IndexOf('.'));

                                // GetIdentifier returns 0 when no drawable has that name.
                                int resourceId = this.Resources.GetIdentifier(pinImagePath, "drawable", this.Context.PackageName);
                                BitmapDescriptor smallmarker = BitmapDescriptorFactory.FromResource(resourceId);
                                marker.SetIcon(smallmarker);
                                map.AddMarker(marker);
                            }
                        }
                    }
                }

                if (map != null && e.PropertyName == "MapType")
                {
                    if (formsMap.MapType == MapType.Street)
                    {
                        map.MapType = Android.Gms.Maps.GoogleMap.MapTypeNormal;

                        // An existing circle cannot be recolored through the options, so it is
                        // removed and a new one is added from the updated circleOptions; this
                        // relies on OnMapReady having created it.
                        circle.Remove();
                        circleOptions.InvokeFillColor(Android.Graphics.Color.ParseColor("#0DFF0000"));
                        circleOptions.InvokeStrokeColor(Android.Graphics.Color.ParseColor("#FF0000"));
                        circle = map.AddCircle(circleOptions);

                    }
                    else if (formsMap.MapType == MapType.Hybrid)
                    {
                        map.MapType = Android.Gms.Maps.GoogleMap.MapTypeHybrid;

                        circle.Remove();
                        // Hybrid imagery is dark, so the circle switches to a white stroke with a
                        // faint white fill.
                        circleOptions.InvokeFillColor(Android.Graphics.Color.ParseColor("#0DFFFFFF"));
                        circleOptions.InvokeStrokeColor(Android.Graphics.Color.White);
                        circle = map.AddCircle(circleOptions);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        void OnInfoWindowClick(object sender, Android.Gms.Maps.GoogleMap.InfoWindowClickEventArgs e)
        {
           
            var customPin = GetCustomPin(e.Marker);
            if (customPin == null)
            {
                return;
            }
        }

        /// <summary>
        /// Finds the first pin whose position exactly equals the marker's position. Pins that share
        /// a position always resolve to the earliest one, and an unmatched marker yields null.
        /// </summary>
        CustomPin GetCustomPin(Android.Gms.Maps.Model.Marker annotation)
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

        private void OnMarkerClick(object sender, Android.Gms.Maps.GoogleMap.MarkerClickEventArgs ea)
        {
            var marker = ea.Marker;
            var customPin = GetCustomPin(marker);
            if (customPin == null)
            {
                return;
            }

            // The marker snippet is used rather than customPin.Id, so the value is the one set
            // when the marker was created.
            formsMap.SelectedPinId = marker.Snippet;
            formsMap.IsPinClicked = true;
        }
    }
}
