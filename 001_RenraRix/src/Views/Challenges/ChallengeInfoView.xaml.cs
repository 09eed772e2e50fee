/*
 * Builds a date picker and a rounded, framed map in code, then listens on the messaging center for
 * three messages. Date lists fill the picker the first time and reselect the chosen entry.
 * Challenge start coordinates place a single pin and center the map on it. A boolean from the
 * leaderboard view model shows or hides the join button on the bound view model. Choosing a date
 * reloads challenge details for the text after its first slash, and tapping the pin opens the
 * device map app at the last loaded position.
 */
using RenraRix.Common;
using RenraRix.Services;
using RenraRix.ViewModels.Challenges;
using RenraRix.ViewModels.CustomMap;
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Location = Xamarin.Essentials.Location;
using Map = Xamarin.Essentials.Map;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeInfoView : ContentView
    {
        /// <summary>
        /// Entry marked Selected in a date list; it is reapplied on every later date message, even
        /// when the picker was not refilled.
        /// </summary>
        private ListData defaultValue;
        private CustomListPicker ChallengeDatePicker;
        private const int listSpacing = 0;

        /// <summary>
        /// Position of the current pin, read by the pin tap handler; it stays at latitude 0,
        /// longitude 0 until LoadMap receives both coordinates.
        /// </summary>
        Position location;
        CustomCircleMapOverlay MapView;
        ChallengeInfoPageViewModel ViewModel
        {
            get => BindingContext as ChallengeInfoPageViewModel;
        }
        public ChallengeInfoView()
        {
            // The map is built before the XAML loads and is added to mapStack later, inside a
            // frame with rounded corners.
            MapView = new CustomCircleMapOverlay()
            {
                IsShowingUser = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 250,
                MinimumHeightRequest = 250
            };
            InitializeComponent();

            MethodExtensions.ChallengeSelectedDateDataSubscribed = true;
            // Removing any earlier registration of this instance first means the handler runs at
            // most once per message.
            MessagingCenter.Instance.Unsubscribe<ChallengeInfoView, List<SelectListItemWithDate>>(this, "ChallengeSelectedDateData");
            MessagingCenter.Instance.Subscribe<ChallengeInfoView, List<SelectListItemWithDate>>(this, "ChallengeSelectedDateData",
               (sender, arg) =>
               {
                   try
                   {
                       // The picker is filled only while it is empty, so later lists change
                       // nothing but the reselection below; for example, a first list of three
                       // items with the second selected gives three entries with the second
                       // chosen.
                       if (arg.IsNotNullAndEmpty() && ChallengeDatePicker.Items.IsNullOrEmpty())
                       {
                           // If no item is marked Selected, defaultValue keeps its earlier value,
                           // which may be null.
                           SelectListItemWithDate listData = arg.FirstOrDefault(x => x.Selected);
                           if (listData.IsNotNull())
                           {
                               defaultValue = new ListData { Title = listData.Text, Value = listData.Value };
                           }

                           List<ListData> items = new List<ListData>();

                           foreach (SelectListItemWithDate item in arg)
                           {
                               items.Add(new ListData { Title = item.Text, Value = item.Value });
                           }

                           ChallengeDatePicker.ItemSource(items);
                       }

                       if (defaultValue.IsNotNull())
                       {
                           ChallengeDatePicker.SetItemValue(defaultValue);
                       }
                   }
                   catch (Exception)
                   {
                   }
               });

            MessagingCenter.Instance.Unsubscribe<ChallengeInfoView, Api.Models.Challenges.ChallengeEventInfoModel>(this, "UpdateMapData");
            MessagingCenter.Instance.Subscribe<ChallengeInfoView, Api.Models.Challenges.ChallengeEventInfoModel>(this, "UpdateMapData",
                (sender, arg) =>
                {
                    try
                    {
                        // Both coordinates must be present; LoadMap repeats this check, so a
                        // partial message leaves the map unchanged.
                        if (arg != null && arg.StartLatitude.IsNotNull() && arg.StartLongitude.IsNotNull())
                        {
                            LoadMap(lat: arg.StartLatitude, lng: arg.StartLongitude);
                        }
                    }
                    catch (Exception)
                    {
                    }
                });

            ChallengeDatePicker = new CustomListPicker("Date", null, Color.Black);
            // Every selection, including one made through SetItemValue, can trigger a details
            // reload through this handler.
            ChallengeDatePicker.ItemSelected += ChallengeDatePicker_SelectedIndexChanged;
            pickerStack.Children.Add(ChallengeDatePicker);

            var map = new CustomFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = new Thickness(0, 0, 0, 0),
                CornerRadius = 10,
                Radius = 10,
                Content = MapView,
            };

            mapStack.Children.Add(map);

            MessagingCenter.Instance.Unsubscribe<ChallengeLeaderboardPageViewModel, bool>(this, "RefreshJoinButton");
            // A true value hides the join button and false shows it; nothing changes while the
            // binding context is not the expected view model.
            MessagingCenter.Instance.Subscribe<ChallengeLeaderboardPageViewModel, bool>(this, "RefreshJoinButton", (sender, arg) =>
            {
                try
                {
                    if (ViewModel.IsNotNull())
                    {
                        ViewModel.ShowChallengeJoin = !arg;
                    }
                }
                catch (Exception)
                {
                }
            });

            // Detaching before attaching keeps a single pin-click handler.
            MapView.PinClicked -= MapView_PinClicked;
            MapView.PinClicked += MapView_PinClicked;
        }

        private async void MapView_PinClicked(object sender, EventArgs<bool> e)
        {
            try
            {
                // Uses the stored field rather than the pin itself, so it opens wherever LoadMap
                // last centered the map.
                var location = new Location(
                    this.location.Latitude,
                    this.location.Longitude);

                var options = new MapLaunchOptions { Name = ViewModel?.Name };

                await Map.OpenAsync(location, options);

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Does nothing unless both values are present; otherwise it replaces all pins with one
        /// labelled by the view model name and centers a 1000 m radius on it.
        /// </summary>
        public void LoadMap(double? lat = null, double? lng = null)
        {
            if (lat.IsNotNull() && lng.IsNotNull())
            {
                location = new Position(lat.Value, lng.Value);

                var customPins = new ObservableCollection<CustomPin>();

                customPins.Add(new CustomPin
                {
                    Pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = new Position(location.Latitude, location.Longitude),
                        Label = ViewModel?.Name,
                        Address = ViewModel?.Name
                    },
                    PinImage = CustomImages.RedLocationPinBrownIconImageSource,
                    Id = "0",
                    ActivityDetails = new MapMarkerDetail()
                });
                // The whole collection is swapped, so any earlier pin is dropped.
                MapView.CustomPins = customPins;
                MapView.Location = location;
                MapView.MoveToRegion(MapSpan.FromCenterAndRadius(location, Distance.FromMeters(1000)));
            }
        }

        private void ChallengeDatePicker_SelectedIndexChanged(object sender, ListData e)
        {
            try
            {
                if (ViewModel.IsNotNull() && e.Value != null)
                {
                    // For "A/B" the year is "B"; without a slash IndexOf returns -1, so the whole
                    // value is used.
                    var year = e.Value.Substring(e.Value.IndexOf("/") + 1);
                    ViewModel.LoadChallengeInfoDetails(year, false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private async void JoinEnterResultsButton_Clicked(object sender, EventArgs e)
        {
            // Sign-up navigation is left entirely to the view model.
            await ViewModel.NavigateToChallengeSignUpAsync();
        }
    }
}
