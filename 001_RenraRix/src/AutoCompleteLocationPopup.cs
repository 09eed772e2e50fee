/*
 * Shows a popup search box that queries the Places autocomplete web service on each keystroke and
 * lists each prediction's description. When the user picks a prediction, a second Places details
 * request fills the popup's single AddressModel with country, state, city, postal code and
 * coordinates. The filled model is then passed to the static SelectAddressEvent after the popup
 * closes. A constructor flag restricts predictions to Great Britain by adding a country component
 * filter to the autocomplete URL. Both requests return null on any failure, and the callers treat
 * null as "no result".
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using System.Net.Http;
using RenraRix.Common;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using RenraRix.Helpers;
using System.Threading.Tasks;

namespace RenraRix
{
    public class AutoCompleteLocationPopup : ContentView
    {
        /// <summary>
        /// SearchLimitToUKString is added to the autocomplete URL only when isSearchLimitToUK is
        /// true. The API key is read once, in the constructor.
        /// </summary>
        string GooglePlacesApiKey; bool isSearchLimitToUK; string SearchLimitToUKString;
        /// <summary>
        /// Static handler the caller assigns. It receives the popup as sender and the filled
        /// AddressModel once the popup has been asked to close.
        /// </summary>
        public static EventHandler<AddressModel> SelectAddressEvent;
        /// <summary>
        /// A single AddressModel is reused across selections in the same popup. Any field a later
        /// place does not overwrite keeps its earlier value, and that includes State, which an
        /// administrative_area_level_1 component fills only while it is still empty.
        /// </summary>
        AddressModel addressModel; AbsoluteLayout MainAbsoluteLayout;
        AbsoluteLayout peakLayout;
        StackLayout MainStack;
        AbsoluteLayout IndicatorLayout;
        ListView SearchList;
        MySearchBar SerchBar;
        ActivityIndicator Indicator;
        /// <summary>
        /// Builds the same layered tree as the activity finder: a transparent full-screen image for
        /// tap-to-close, under a centred white stack holding the search bar, an indicator and a
        /// list. The list starts hidden.
        /// </summary>
        public AutoCompleteLocationPopup(bool isSearchLimitToUK = false)
        {
            GooglePlacesApiKey = RenraRix.Helpers.Settings.GoogleApiKey;
            SearchLimitToUKString = "&components=country:GB";
            addressModel = new AddressModel();
            MainAbsoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            peakLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };

            MainStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
            };

            IndicatorLayout = new AbsoluteLayout();

            SearchList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                IsVisible = false,
                ItemTemplate = new DataTemplate(typeof(TextCell)),
                HeightRequest = 300
            };

            SerchBar = new MySearchBar
            {
                TextColor = Color.Black,
            };
            Indicator = new ActivityIndicator();
            // The flag is stored before any keystroke, because GetPlaces reads it on every
            // request.
            this.isSearchLimitToUK = isSearchLimitToUK;
            SerchBar.Focus();
            try
            {
                DependencyService.Get<IKeyboardHelper>().ShowKeyboard();
            }
            catch (Exception ex)
            {
            }

            MainStack.Children.Add(SerchBar);
            AbsoluteLayout.SetLayoutFlags(MainStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(MainStack, new Rectangle(0.5, 0.5, 1, 1));

            Indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            AbsoluteLayout.SetLayoutFlags(Indicator, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(Indicator, new Rectangle(0.5, 0.1, 50, 50));

            AbsoluteLayout.SetLayoutFlags(SearchList, AbsoluteLayoutFlags.SizeProportional);
            AbsoluteLayout.SetLayoutBounds(SearchList, new Rectangle(0, 0, 1, 1));

            IndicatorLayout.Children.Add(Indicator);
            IndicatorLayout.Children.Add(SearchList);

            MainStack.Children.Add(IndicatorLayout);

            var TransparentButton = new MyImage
            {
                Source = CustomImages.TransparentImageSource,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };

            AbsoluteLayout.SetLayoutFlags(TransparentButton, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(TransparentButton, new Rectangle(0, 0, 1, 1));

            MainAbsoluteLayout.Children.Add(TransparentButton);

            AbsoluteLayout.SetLayoutFlags(peakLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(peakLayout, new Rectangle(0.5, 0.5, 1, 1));

            peakLayout.Children.Add(MainStack);

            MainAbsoluteLayout.Children.Add(peakLayout);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Handle_Tapped;
            TransparentButton.GestureRecognizers.Add(tapGestureRecognizer);

            SerchBar.TextChanged += SearchBar_TxtChanged;

            // The binding is set on the DataTemplate, so each TextCell the list creates shows its
            // Prediction's description property.
            SearchList.ItemTemplate.SetBinding(TextCell.TextProperty, "description");

            SearchList.ItemSelected += Results_List_ItemSelected;

            var SearchScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = MainAbsoluteLayout
            };

            Content = SearchScroll;
        }

        #region

        /// <summary>
        /// async void: each keystroke starts its own request, and responses can finish out of
        /// order, so a response is ignored when the text has changed since it was requested.
        /// </summary>
        public async void SearchBar_TxtChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Throws if the sender is not a MySearchBar. The exception is caught below, so the
                // handler then does nothing.
                MySearchBar srcData = (MySearchBar)sender;


                if (!string.IsNullOrEmpty(e.NewTextValue))
                {
                    SearchList.IsVisible = false;
                    Indicator.IsVisible = true;
                    Indicator.IsRunning = true;
                }
                else
                {
                    SearchList.IsVisible = true;
                    Indicator.IsRunning = false;
                    Indicator.IsVisible = false;
                }

                // GetPlaces returns null on any failure; the spinner is then stopped.
                string requestedText = srcData.Text;
                List<RenraRix.Common.Prediction> filteredDataList = await GetPlaces(requestedText);
                if (srcData.Text != requestedText)
                    return;
                // With zero predictions the list stays hidden and the spinner is stopped.
                if (filteredDataList == null || filteredDataList.Count == 0)
                {
                    Indicator.IsRunning = false;
                    Indicator.IsVisible = false;
                }
                else
                {
                    SearchList.ItemsSource = filteredDataList;
                    Indicator.IsRunning = false;
                    Indicator.IsVisible = false;
                    if (filteredDataList != null && filteredDataList.Count > 0)
                    {
                        SearchList.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Builds the whole request URL as BaseAddress and POSTs to an empty relative URI, so the
        /// request goes to that URL itself with the body "data". The JSON reply is parsed and only
        /// its predictions list is returned. A network error, an unparsable body or a null parse
        /// result all end in the catch and return null.
        /// </summary>
        public async Task<List<Prediction>> GetPlaces(string input)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // A null input becomes an empty query, and spaces and reserved characters are
                    // percent-encoded. For example, "New York" is sent as "New%20York".
                    var escapedInput = Uri.EscapeDataString(input ?? string.Empty);
                    if (isSearchLimitToUK)
                    {
                        httpClient.BaseAddress = new Uri("https://maps.googleapis.com/maps/api/place/autocomplete/json?input=" + escapedInput + "&key=" + GooglePlacesApiKey + SearchLimitToUKString);
                    }
                    else
                    {
                        httpClient.BaseAddress = new Uri("https://maps.googleapis.com/maps/api/place/autocomplete/json?input=" + escapedInput + "&key=" + GooglePlacesApiKey);
                    }
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var content = new StringContent("data");
                    var response = await httpClient.PostAsync(string.Empty, content).ConfigureAwait(false);

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<GetAddressResponseModel>(responseString).predictions;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the place id to the details endpoint in the same POST-to-BaseAddress way and
        /// returns the whole parsed model. The caller checks its status, and any exception returns
        /// null.
        /// </summary>
        public async Task<GetPlaceDetailModel> GetPlaceDetails(string input)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri("https://maps.googleapis.com/maps/api/place/details/json?placeid=" + input + "&key=" + GooglePlacesApiKey);
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var content = new StringContent("data");
                    var response = await httpClient.PostAsync(string.Empty, content).ConfigureAwait(false);

                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<GetPlaceDetailModel>(responseString);
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        public void ClosePopup()
        {
            try
            {
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                    ((((NavigationPage)Application.Current.MainPage)).CurrentPage as RenraRix.ViewModels.CustomContentPage).ClosePopup();
                else
                    (Application.Current.MainPage as RenraRix.ViewModels.CustomContentPage).ClosePopup();
                DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles a tapped prediction. It looks up the place details, fills addressModel, closes
        /// the popup and raises SelectAddressEvent. If the details call fails or its status is not
        /// "OK", nothing happens and the popup stays open.
        /// </summary>
        async void Results_List_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            RenraRix.Common.Prediction state = (RenraRix.Common.Prediction)e.SelectedItem;
            // The selection is cleared so the same row can be picked again. Clearing raises
            // ItemSelected once more with a null item, which the check above ignores.
            SearchList.SelectedItem = null;

            var place = await GetPlaceDetails(state.place_id);

            if (place != null && place != null && place.status == "OK")
            {
                addressModel.Address = state.description;
                // Only the first type of each component is used. Country sets Country, postal_code
                // sets ZipCode, and level 2 becomes State in the United Kingdom and City
                // elsewhere. For example, a non-UK component list of [administrative_area_level_2
                // "Los Angeles County", administrative_area_level_1 "California"] gives City "Los
                // Angeles County" and State "California". In the UK a level-2 name placed before
                // level 1 takes State first, so the level-1 name is then skipped.
                foreach (var item in place.result.address_components)
                {
                    if (item.types.Count > 0)
                    {
                        if (item.types[0] == "country")
                            addressModel.Country = item.long_name;
                        if (item.types[0] == "administrative_area_level_1" && string.IsNullOrEmpty(addressModel.State))
                            addressModel.State = item.long_name;
                        if (item.types[0] == "administrative_area_level_2")
                        {
                            if (place.result.address_components.FirstOrDefault(x => x.types[0] == "country").long_name == "United Kingdom")
                            {
                                addressModel.State = item.long_name;
                            }
                            else
                            {
                                addressModel.City = item.long_name;
                            }
                        }
                        if (item.types[0] == "postal_code")
                            addressModel.ZipCode = item.long_name;
                    }
                }
                // The coordinates are converted to decimal for AddressModel. The popup is closed
                // before the event is raised, so the handler runs after the close request.
                addressModel.Latitude = Convert.ToDecimal(place.result.geometry.location.lat);
                addressModel.Longitude = Convert.ToDecimal(place.result.geometry.location.lng);
                ClosePopup();
                SelectAddressEvent(this, addressModel);
            }
        }
        #endregion
    }
}
