/*
 * Shows a white card holding a "no map" message above a map container, both hidden until an update
 * runs. The Address, ActivityName, Latitude and Longitude properties are set first, then one of
 * the update methods is called. UpdateMapView shows the message and raises NoLocationFound when
 * Address is empty. Otherwise it takes the given coordinates, or geocodes Address when both are 0,
 * then places one custom pin on a 5-mile region. UpdateMapWithLatLong uses the coordinates as
 * given with a 1.5-mile region and replaces the card's content with the bare map. Marker taps on
 * the map are re-raised as this view's PinClicked event.
 */
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.CustomMap;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RenraRix
{
    /// <summary>
    /// Designer of GroupTeamPlayMapView
    /// </summary>
    public class GroupTeamPlayMapView : ContentView
    {
        #region Public Variables
        /// <summary>
        /// Read by UpdateMapView: null or empty shows the message instead of a map; otherwise it
        /// becomes the pin's address and, when ActivityName is empty, its label.
        /// </summary>
        public string Address { get; set; } = null;
        public string ActivityName { get; set; } = null;
        /// <summary>
        /// Latitude and Longitude both at 0 tell UpdateMapView to geocode Address instead;
        /// UpdateMapWithLatLong uses them as they are, even at 0,0.
        /// </summary>
        public double Latitude { get; set; } = 0;
        public double Longitude { get; set; } = 0;
        #endregion
        #region Private Variables
        /// <summary>
        /// The google places API key
        /// </summary>
        private string GooglePlacesApiKey;

        /// <summary>
        /// The progress loading view
        /// </summary>
        LoadingView ProgressLoadingView;

        /// <summary>
        /// The map view
        /// </summary>
        CustomMap Map_View;

        /// <summary>
        /// The map view stack layout
        /// </summary>
        StackLayout Map_ViewSL;

        /// <summary>
        /// The MSG
        /// </summary>
        NoRecordMessageView msg;

        /// <summary>
        /// The pins
        /// </summary>
        ObservableCollection<CustomPin> Pins;
        #endregion
        #region Public Delegate

        /// <summary>
        /// Occurs when [pin clicked].
        /// </summary>
        public event EventHandler<Boolean> PinClicked;

        /// <summary>
        /// Occurs when [no location found].
        /// </summary>
        public event EventHandler<Boolean> NoLocationFound;

        #endregion

        #region default constructor.
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupTeamPlayMapView"/> class.
        /// </summary>
        public GroupTeamPlayMapView()
        {
            // The key is copied once at construction, so a later change to Settings.GoogleApiKey
            // does not reach this instance.
            GooglePlacesApiKey = Settings.GoogleApiKey;
            ProgressLoadingView = new LoadingView("Loading");
            // The map starts with a height request of 220, which UpdateMapHeight can replace, and
            // the user's own location is not drawn.
            Map_View = new CustomMap
            {
                IsShowingUser = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 220,

            };

            // The map sits in its own container so its visibility can be switched as a unit; it
            // starts hidden.
            Map_ViewSL = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                IsVisible = false
            };
            msg = new NoRecordMessageView("No map available for this location");
            msg.HorizontalOptions = LayoutOptions.CenterAndExpand;
            msg.VerticalOptions = LayoutOptions.CenterAndExpand;
            Pins = new ObservableCollection<CustomPin>();

            // With both the message and the map container hidden, the card shows nothing until an
            // update method runs.
            msg.IsVisible = false;
            Map_ViewSL.Children.Add(Map_View);

            // The message sits above the map container; the padding leaves no inset at the top.
            StackLayout stackLayout = new StackLayout();
            stackLayout.Children.Add(msg);
            stackLayout.Children.Add(Map_ViewSL);
            stackLayout.Spacing = 0;
            stackLayout.Padding = new Thickness(10, 0, 10, 10);
            stackLayout.BackgroundColor = Color.White;
            Content = stackLayout;
        }
        #endregion
        #region Events

        /// <summary>
        /// Updates the map view.
        /// </summary>
        public async void UpdateMapView()
        {
            // As async void, this cannot be awaited and returns to the caller at the first await.
            // Errors are caught here, and the finally block calls ClosePopup on the current page
            // on every path, including the early return.
            try
            {
                try
                {
                    // This removes markers that UpdateMapWithLatLong added to Map_View.Pins; a
                    // failure here is ignored so the update carries on.
                    if (Map_View.Pins.Count > 0)
                    {
                        Map_View.Pins.Clear();
                    }
                }
                catch (Exception ex) { }


                // With no address, the message takes the map's place and NoLocationFound is raised
                // with true.
                if (string.IsNullOrEmpty(Address))
                {
                    msg.IsVisible = true;
                    Map_ViewSL.IsVisible = false;
                    if (NoLocationFound.IsNotNull())
                        NoLocationFound(this, true);

                    return;
                }
                else
                {

                    Position position = new Position();
                    double latitude = Latitude, longitude = Longitude;

                    // Geocoding runs only when no coordinates were given; supplied coordinates
                    // skip the network lookup and the loading popup. Geocoded coordinates are
                    // kept out of Latitude and Longitude, so a later Address is geocoded again.
                    if (Latitude == 0 && Longitude == 0)
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);


                        #region location

                        msg.IsVisible = false;
                        Map_ViewSL.IsVisible = true;

                        // Only the first result is used; a null result list is handled the same
                        // way as an empty one.
                        var locations = await Geocoding.GetLocationsAsync(Address);
                        var location = locations?.FirstOrDefault();
                        // If geocoding returns no result, latitude and longitude stay 0 and the
                        // pin is placed at 0,0.
                        if (location != null)
                        {
                            latitude = location.Latitude;
                            longitude = location.Longitude;
                        }
                    }

                    // Example: with both properties at 0 and Address geocoded to 51.5, -0.12, the
                    // position becomes 51.5, -0.12, while Latitude and Longitude stay 0.
                    position = new Position(Convert.ToDouble(latitude), Convert.ToDouble(longitude));


                    #endregion

                    try
                    {
                        // The shared Pins collection holds one pin per update, and its Id is
                        // always "1".
                        Pins.Clear();
                        // The label falls back to Address when ActivityName is null or empty.
                        var pin = new Pin
                        {
                            Type = PinType.Place,
                            Position = new Position(latitude, longitude),
                            Address = Address,
                            Label = ActivityName.IsNullOrEmpty() ? Address : ActivityName
                        };
                        var pageCustomPin = new CustomPin
                        {
                            Pin = pin,
                            PinImage = (string)CustomImages.RedLocationPinBrownIconImageSource,
                            Id = "1"
                        };
                        Pins.Add(pageCustomPin);

                        // Only the custom map's Location and CustomPins are set here; unlike
                        // UpdateMapWithLatLong, the pin is not added to Map_View.Pins.
                        Map_View.Location = position;
                        Map_View.CustomPins = Pins;

                        // The visible region is centred on the pin with a 5-mile radius.
                        Map_View.MoveToRegion(MapSpan.FromCenterAndRadius(
                                                                            new Position(latitude, longitude), Distance.FromMiles(5)));
                        // Removing the handler before adding it means repeated updates attach it
                        // only once, so each marker tap raises PinClicked once.
                        Map_View.PinClicked -= Map_View_PinClicked;
                        Map_View.PinClicked += Map_View_PinClicked;
                    }
                    catch (Exception ex)
                    {

                    }

                    // The map container is shown and the "no map" message hidden.
                    msg.IsVisible = false;
                    Map_ViewSL.IsVisible = true;
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();


                }
            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            finally
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }
        /// <summary>
        /// Places a pin labelled "Challenge" at Latitude and Longitude without geocoding, and
        /// errors are swallowed without any popup handling.
        /// </summary>
        public async void UpdateMapWithLatLong()
        {
            try
            {
                Map_ViewSL.IsVisible = true;

                Position position = new Position();

                position = new Position(Convert.ToDouble(Latitude), Convert.ToDouble(Longitude));

                try
                {
                    Pins.Clear();
                    var pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(Convert.ToDouble(Latitude), Convert.ToDouble(Longitude)),
                        Address = "Challenge",
                        Label = "Challenge"
                    };
                    var pageCustomPin = new CustomPin
                    {
                        Pin = pin,
                        Id = "1",
                        PinImage = (string)CustomImages.RedLocationPinBrownIconImageSource
                    };
                    Pins.Add(pageCustomPin);

                    Map_View.Location = position;
                    Map_View.CustomPins = Pins;

                    // The pin is also added to the map's standard Pins collection, which
                    // UpdateMapView clears at its start.
                    Map_View.Pins.Add(pin);

                    // The region move is posted to the main thread and centred with a 1.5-mile
                    // radius.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Map_View.MoveToRegion(MapSpan.FromCenterAndRadius(
                                                                        new Position(Latitude, Longitude), Distance.FromMiles(1.5)));
                    });
                }
                catch (Exception ex)
                {

                }

                // This replaces the whole card layout with the bare map, so the message, the
                // container, the padding and the white background are no longer shown.
                Content = Map_View;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// This hides both the map container and the message, leaving the card empty, and raises
        /// NoLocationFound with true, as UpdateMapView does for an empty Address.
        /// </summary>
        public void HideMap()
        {
            Map_ViewSL.IsVisible = false;
            if (NoLocationFound.IsNotNull())
                NoLocationFound(this, true);
            msg.IsVisible = false;
        }
        /// <summary>
        /// Maps the view pin clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs{bool}"/> instance containing the event data.</param>
        private void Map_View_PinClicked(object sender, EventArgs<bool> e)
        {
            // A marker tap on the custom map is forwarded as this view's PinClicked with true; any
            // exception thrown by a subscriber is swallowed.
            try
            {
                if (PinClicked.IsNotNull())
                    PinClicked(this, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This changes only the map's height request, replacing the initial 220.
        /// </summary>
        public void UpdateMapHeight(double height)
        {
            try
            {
                Map_View.HeightRequest = height;
            }
            catch (Exception ex)
            {
                // Failures are passed to the CommanException extension.
                ex.CommanException();
            }
        }


    }

    #endregion
}
