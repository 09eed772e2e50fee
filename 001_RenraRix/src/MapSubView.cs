/*
 * Builds a popup view that shows a GroupTeamPlayMapView inside a bordered frame with a close cross
 * beneath it, and reacts when a map pin is clicked. The constructor creates and nests the
 * controls, wiring the cross's tap to ClosePopup on the current page and the map's PinClicked
 * event to a handler. The handler asks the user, through an action sheet on the current page, how
 * to open MapView.Address, then builds a maps URI from it and passes it to Device.OpenUri. Both
 * paths reach the page through Application.Current.MainPage, so they need it to be a
 * NavigationPage whose current page is a CustomContentPage.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using RenraRix.ViewModels;
namespace RenraRix
{
    public class MapSubView : ContentView
    {
        //*** controls ***
        public GroupTeamPlayMapView MapView;
        private MyImage closeImage;
        private StackLayout locationSL;

        public MapSubView()
        {

            // The cross is 10 units smaller than CustomStyles.SearchViewHeight on each side and
            // sits 20 units below the framed map.
            closeImage = new MyImage
            {
                Source = CustomImages.BlackCrossImageSource,
                HeightRequest = CustomStyles.SearchViewHeight - 10,
                WidthRequest = CustomStyles.SearchViewHeight - 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 20, 0, 0),
                TintColor = Color.Black,
            };

            locationSL = new StackLayout { Padding = 0, Spacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };

            MapView = new GroupTeamPlayMapView();
            // This subscription is the only link from the map to the location action sheet; the
            // handler reads MapView.Address at click time, not at construction.
            MapView.PinClicked += MapView_PinClicked;
            var tapCloseImage = new TapGestureRecognizer();
            tapCloseImage.Tapped += (sender, e) =>
            {
                // The cast throws if MainPage is not a NavigationPage or its current page is not a
                // CustomContentPage, and ClosePopup is then never reached.
                CustomContentPage importantNewsPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                importantNewsPage.ClosePopup();
            };
            var stackLayout = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Children = { MapView },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var customFrameBorder = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.BUCSLightGray,
                Padding = 10,
                Radius = 5,
                BorderWidth = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stackLayout
            };

            closeImage.GestureRecognizers.Add(tapCloseImage);
            // The order of Children sets the vertical layout, with the framed map first and the
            // close cross below it.
            var stack = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Children = { customFrameBorder, closeImage },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0)
            };

            var groupContentView = new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
                Content = new Frame { Content = stack, OutlineColor = Color.Transparent, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, HasShadow = false, Padding = 10 }
            };

            this.Content = groupContentView;
        }

        private async void MapView_PinClicked(object sender, Boolean e)
        {
            // The empty catch swallows any failure from the casts, the dependency lookup, a null
            // Address or the Uri constructor, so a pin click that cannot be served does nothing
            // visible.
            try
            {
                String choice = String.Empty;

                // The second option is offered only on iOS and only when the IDevice dependency
                // reports Google Maps installed, so Android always sees just "Open in Maps".
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS && DependencyService.Get<IDevice>().GoogleMapInstalled())
                {
                    choice = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayActionSheet("Get Venue Location", "Cancel", null, new string[] { "Open in Maps", "Open in Google Maps" });
                }
                else
                {
                    choice = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayActionSheet("Get Venue Location", "Cancel", null, new string[] { "Open in Maps" });
                }
                // Tapping Cancel returns "Cancel" and dismissing the sheet returns null; both fall
                // to the default case, so nothing opens.
                switch (choice)
                {
                    case "Open in Maps":
                        string uri;
                        switch (Device.RuntimePlatform)
                        {
                            case Device.Android:
                                uri = String.Format("http://maps.google.com/maps?q={0}", MapView.Address.Replace(' ', '+'));
                                break;
                            case Device.iOS:
                                uri = String.Format("http://maps.apple.com/maps?q={0}", MapView.Address.Replace(' ', '+'));
                                break;
                            default:
                                uri = String.Empty;
                                break;
                        }
                        Device.OpenUri(new Uri(uri));
                        break;
                    case "Open in Google Maps":
                        Device.OpenUri(new Uri(String.Format("comgooglemaps://?q={0}", MapView.Address.Replace(' ', '+'))));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
