/*
 * Shows a searchable, paged list of sign-up activities near the user, built entirely in code. The
 * constructor lays out the header, a search row, the list area and the footer, and the first
 * appearance calls LoadData for page one. LoadData looks up coordinates once, caches them in
 * MethodExtensions.Lat and Lng, and asks GroupPlayServices for one page. It appends a new
 * non-scrolling list for that page to slSUList and adds a Load more button when the page came back
 * full. The search, Load more and resume paths share PageNo: page one or a search clears the list
 * and restarts at one, while Load more increments it and appends.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;


namespace RenraRix
{
    public class MyActivityPage : CustomContentPage
    {
        /// <summary>
        /// One loading view is shared by every ShowPopup call on this page.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");

        private HeaderView MyHeader;
        private FooterView MyFooter;
        /// <summary>
        /// Set only when the user is sent to device settings from the location prompt. LoadData
        /// reads it to decide whether an app resume should reload, and clears it each time it
        /// starts a new location lookup.
        /// </summary>
        private bool isFromEnableLocation;
        /// <summary>
        /// Lets only the first OnAppearing load data, so coming back to this page keeps the list
        /// and the page it had reached.
        /// </summary>
        private bool isFirstTiem = true;

        private Grid SearchView;
        private MyEntry memberSearchEntry;
        private MyImage searchImage;


        private StackLayout serachSL;
        /// <summary>
        /// Holds one list view per loaded page, followed by the Load more button or the empty
        /// message; LoadData clears it whenever page one is loaded.
        /// </summary>
        StackLayout slSUList;
        MyButton loadMoreButton;

        private TapGestureRecognizer memberTGR = new TapGestureRecognizer();
        private TapGestureRecognizer searchTGR = new TapGestureRecognizer();

        /// <summary>
        /// Expression-bodied, so each read builds a new Command that calls Searched; it is read
        /// once, in the constructor.
        /// </summary>
        private ICommand _searchCommand => new Command(Searched);


        RenraRix.Common.CommunityServices cs = new Common.CommunityServices();

        /// <summary>
        /// Page number sent with each request. It starts at 1, is reset to 1 by a search or a
        /// page-one load, and is raised only by Load more.
        /// </summary>
        int PageNo;
        /// <summary>
        /// Stays at the default Position, with latitude and longitude 0, until a location result is
        /// stored; the zero checks in LoadData treat that default as no location.
        /// </summary>
        Position UserCurrentLocation;

        string strSelectedDisplayOrder = string.Empty;

        public MyActivityPage()
        {
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "My Activities");
            MyFooter = new FooterView();

            searchTGR.Tapped += SearchTGR_Tapped;
            PageNo = 1;
            // The entry column is star-sized and takes all spare width, while the icon column is
            // auto-sized to what the icon needs.
            SearchView = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Auto)
                    }
                },
                Padding = 0,
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeight,
                HeightRequest = CustomStyles.SearchViewHeight
            };
            // The left margin is 0 on iOS and 10 on other platforms. The Search return key runs
            // _searchCommand, which is wired below.
            memberSearchEntry = new MyEntry
            {
                Placeholder = CustomStrings.SearchTextMyActivity,
                Style = CustomStyles.SearchEntryStyle,
                bgColor = CustomColors.IXVODEXLightSkinColor,
                TextColor = CustomColors.GrayLabelColor,
                Radius = 0.0f,
                Margin = DeviceInfo.Platform == DevicePlatform.iOS
                    ? new Thickness(0, 0, 0, 0)
                    : new Thickness(10, 0, 0, 0),
                ReturnType = ReturnType.Search
            };
            // The icon is 15 smaller than the search row in both directions so it fits inside the
            // row. Its Source also records the search state: the search icon means no search is
            // applied, and the cross means one is.
            searchImage = new MyImage()
            {
                 Style = CustomStyles.NewSearchButtonStyle,
                 TintColor = CustomColors.GrayLabelColor,
                 Source = CustomImages.NewSearchIconImageSource,
                 HeightRequest = CustomStyles.SearchViewHeight - 15,
                 WidthRequest = CustomStyles.SearchViewHeight - 15,
                 Margin = new Thickness (10,0,0,0)
            };

            serachSL = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Color.White
            };

            slSUList = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 17),
                Spacing = 10
            };

            // Created once and moved in and out of slSUList. LoadData removes it before loading
            // and adds it back at the end only when another page may exist.
            loadMoreButton = new MyButton
            {
                Text = "Load more",
                Style = CustomStyles.LoadMoreButtonStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 10),
            };

            loadMoreButton.Clicked += LoadMoreButton_Clicked;

            // Typing after a search turns the cross back into the search icon; see
            // MemberSearchEntry_TextChanged.
            memberSearchEntry.TextChanged += MemberSearchEntry_TextChanged;
            SearchView.Children.Add(memberSearchEntry, 0, 0);
            SearchView.Children.Add(searchImage, 1, 0);
            searchImage.GestureRecognizers.Add(searchTGR);
            memberSearchEntry.ReturnCommand = _searchCommand;

            var newFrame = new CustomFrameBorder()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = CustomColors.IXVODEXLightSkinColor,
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                Margin = 10,
                IsClippedToBounds = true
            };
            serachSL.Children.Add(newFrame);
            // tgrCategory is a field initialiser declared further down; initialisers run before
            // the constructor body, so it already exists here.
            tgrCategory.Tapped += TgrCategory_Tapped;
            // The whole list area scrolls as one. The per-page list views have their own scrolling
            // turned off, so this ScrollView moves all of them.
            ScrollView d = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        serachSL,
                        slSUList
                    },
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                },
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ContentView CVTeams = new ContentView()
            {
                Content = d,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    CVTeams,
                    MyFooter
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            // Keeps the Load more button as wide as the page content each time the content is
            // resized.
            Content.SizeChanged += (sender, e) =>
            {
                loadMoreButton.WidthRequest = this.Content.Width;
                loadMoreButton.MinimumWidthRequest = Content.Width;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadData is not awaited here; it catches its own exceptions and closes its own
            // popup.
            if (isFirstTiem)
            {
                isFirstTiem = false;
                LoadData(false, PageNo);
            }
            // Unsubscribing first leaves a single handler from this page attached, however many
            // times the page appears.
            App.AppOnResume -= App_AppOnResume;
            App.AppOnResume += App_AppOnResume;
        }
        
        private void App_AppOnResume()
        {
            try
            {
                // Passing isFromAppResume as true makes LoadData return at once unless the user
                // went to location settings; in that case page one is reloaded so the location
                // lookup is retried.
                LoadData(true, 1);
            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }

        /// <summary>
        /// Loads one page of activities into slSUList. The pageNo argument only decides whether the
        /// list is cleared; the request always uses the PageNo field. For example, Load more with
        /// PageNo 2 calls LoadData(false, 2), so the list is kept and page 2 is appended below page
        /// 1. A search calls LoadData(false, 1, true), so the list is cleared and page 1 is
        /// fetched.
        /// </summary>
        public async Task LoadData(bool isFromAppResume = false, int pageNo = 1, bool isSearch = false)
        {
            try
            {
                // A resume continues only when the user was sent to location settings, so the
                // location lookup can be retried; otherwise the shown list is left as it is.
                if (isFromAppResume && !isFromEnableLocation)
                {
                    return;
                }

                if (isSearch)
                {
                    PageNo = 1;
                }

                if (pageNo == 1)
                {
                    PageNo = 1;
                    slSUList.Children.Clear();
                }

                // The button is removed first so that, if it is added back, it ends up below the
                // newest list.
                if (slSUList.Children.Contains(loadMoreButton))
                {
                    slSUList.Children.Remove(loadMoreButton);
                }

                // Location is looked up only while both shared coordinates are unset; once a
                // request has stored them, later loads reuse them.
                if (MethodExtensions.Lat.IsNull() && MethodExtensions.Lng.IsNull())
                {
                    // Cleared before each lookup, so a resume reloads only if this lookup sends
                    // the user to settings.
                    isFromEnableLocation = false;
                    ShowPopup(ProgressLoadingView, true);
                    if (await MethodExtensions.AskLocationPermission())
                    {
                        try
                        {
                            GeolocationRequest request = new GeolocationRequest();
                            // Android asks for best accuracy with the default timeout; other
                            // platforms also ask for best accuracy but stop waiting after 3
                            // seconds.
                            if (Device.RuntimePlatform == "Android")
                            {
                                request = new GeolocationRequest(GeolocationAccuracy.Best);
                            }
                            else
                            {
                                request = new GeolocationRequest(GeolocationAccuracy.Best, new TimeSpan(0, 0, 3));
                            }

                            var location = await Geolocation.GetLocationAsync(request);

                            // A null result leaves UserCurrentLocation at its default, which the
                            // zero check further down ignores.
                            if (location != null)
                            {
                                Position currentPosition = new Position
                                    (location.Latitude, location.Longitude);
                                UserCurrentLocation = currentPosition;
                            }
                        }
                        catch (FeatureNotSupportedException)
                        {
                        }
                        catch (FeatureNotEnabledException er) // Handle not enabled on device exception
                        {
                            // The loading popup is closed so that the prompt shown next is not
                            // covered by it.
                            ClosePopup();
                            if (Device.RuntimePlatform == "Android")
                            {
                                var action = await Application.Current.MainPage.DisplayAlert(null,
                                    "To continue, turn on device location, which uses Google's location service",
                                    "Ok", "Cancel");
                                // Accepting opens device settings and ends this load, and the flag
                                // lets the next app resume call LoadData to retry. Cancelling
                                // falls through, and the list is loaded without coordinates.
                                if (action)
                                {
                                    isFromEnableLocation = true;
                                    DependencyService.Get<ILocSettings>().OpenSettings();
                                    return;
                                }
                            }
                            else
                            {
                                var action = await Application.Current.MainPage.DisplayAlert(
                                    "Set location access to While usign the app",
                                    "1) Tap on iOS Settings \n2) Tap Location \n3) Tap While Usign the App",
                                    "Settings", "Cancel");
                                if (action)
                                {
                                    isFromEnableLocation = true;
                                    DependencyService.Get<ILocSettings>().OpenSettings();
                                    return;
                                }
                            }
                        }
                        catch (PermissionException)
                        {
                            // Missing permission shows a message, and the list is then still
                            // loaded without coordinates.
                            var message = "Please give location permission";
                            MethodExtensions.ErrorMessage(null, message);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }


                var sl = new Common.GroupPlayServices();
                // The popup is shown again because the location branch may have closed it; it is
                // closed once the response has been handled.
                ShowPopup(ProgressLoadingView, true);
                Common.BaseCommunityInput c = new Common.BaseCommunityInput();
                c.Username = RenraRix.Helpers.Settings.UserName;
                c.SearchTerm = memberSearchEntry.Text;
                c.PageNumber = PageNo;
                c.AppName = Common.ServiceHelper.AppName;
                // Coordinates come first from a newly obtained position, which is also written to
                // the shared MethodExtensions values for later loads. Otherwise the shared values
                // are used if both are non-zero; if not, the request carries no coordinates.
                if (UserCurrentLocation.IsNotNull() && UserCurrentLocation.Latitude != 0 &&
                    UserCurrentLocation.Longitude != 0)
                {
                    c.Lat = MethodExtensions.Lat = UserCurrentLocation.Latitude;
                    c.Lng = MethodExtensions.Lng = UserCurrentLocation.Longitude;
                }
                else if (MethodExtensions.Lat != 0 && MethodExtensions.Lng != 0)
                {
                    c.Lat = MethodExtensions.Lat;
                    c.Lng = MethodExtensions.Lng;
                }


                // A null response adds nothing to the list, and the popup is still closed below.
                var b = await sl.GetNewCommunityWiseSignupList(c);
                if (b != null)
                {
                    try
                    {
                        if (b.SignupItems != null && b.SignupItems.Count > 0)
                        {
                            ObservableCollection<SignUpNewSubView> CList =
                                new ObservableCollection<SignUpNewSubView>();
                            // Each page gets its own list view, appended below earlier pages, so
                            // Load more adds rows without rebuilding the ones already shown.
                            CustomListView listView = new CustomListView
                            {
                                ItemTemplate = new DataTemplate(typeof(SignupSubViewCell)),
                                GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader))
                            };
                            listView.VerticalOptions = LayoutOptions.FillAndExpand;
                            listView.HorizontalOptions = LayoutOptions.FillAndExpand;
                            listView.SeparatorVisibility = SeparatorVisibility.None;
                            listView.HasUnevenRows = true;
                            listView.IsEnableScroll = false;
                            listView.IsEnableVerticalScrollIndicator = false;
                            slSUList.Children.Add(listView);
                            foreach (var item in b.SignupItems)
                            {
                                bool canNotOpenItem = false;
                                if (b.HasUpgradedFeature || (b.FreeInstanceIds.IsNotNull() &&
                                                             b.FreeInstanceIds.Contains(item.GroupPlayManagerId
                                                                 .StripCollectionName())))
                                {
                                    canNotOpenItem = false;
                                }

                                // Each row carries a ManuallyFavoriteInput built from the same
                                // item's community id, manager id and IsFavourite flag, the
                                // current user and the Signup activity type.
                                CList.Add(new SignUpNewSubView()
                                {
                                    Title = item.Name,
                                    AttendingCount = item.AttendingCount,
                                    RemainingSport = item.RemainingSpot,
                                    Price = item.Price,
                                    DeadLineTime = item.Deadline,
                                    Location = item.Location,
                                    Category = item.Category,
                                    Distance = item.Distance,
                                    BackgroundImagesource = item.ImageUrl,
                                    GroupPlayId = item.GroupPlayId,
                                    GroupPlayManagerId = item.GroupPlayManagerId,
                                    Date = item.Date,
                                    GroupPlayDate = item.GroupPlayDate,
                                    CurrencySymbol = item.CurrencySymbol,
                                    CanNotOpenItem = canNotOpenItem,
                                    CommunityLogoURL = item.CommunityLogo,
                                    CommunityId = item.CommunityId,
                                    ManuallyFavoriteInput = new ManuallyFavoriteInput()
                                    {
                                        CommunityId = item.CommunityId,
                                        ActivityId = item.GroupPlayManagerId,
                                        UserName = Settings.UserName,
                                        ActivityType = Common.ActivityType.Signup,
                                        IsFav = item.IsFavourite,
                                    }
                                });
                            }

                            listView.ItemsSource = CList;
                            if (Settings.ContentWidth.IsNotNullOrEmpty())
                            {
                                // Row height is 45% of the stored content width plus 17,
                                // multiplied by the row count, and the cast truncates the width
                                // before scaling. For example, ContentWidth "400.8" becomes 400,
                                // so each row is 400 * 4.5 / 10 + 17 = 197, and 5 rows give 985.
                                // Without a stored width the height is left unset.
                                listView.HeightRequest = listView.MinimumHeightRequest =
                                    ((int)Convert.ToDouble(Settings.ContentWidth) * 4.5 / 10 + 17) * CList.Count;
                            }

                            // A full page, meaning a count of at least PageSize, may have more
                            // after it, so Load more is offered. Search results never offer it, so
                            // a search shows only its first page.
                            if (b.SignupItems.Count >= b.PageSize && isSearch == false)
                            {
                                slSUList.Children.Add(loadMoreButton);
                            }
                        }
                        else if (b.IsNull() || slSUList.Children.Count == 0)
                        {
                            // An empty page shows this message only when nothing is on screen, so
                            // an empty later page leaves the earlier pages in place without a
                            // message.
                            slSUList.Children.Add(new MessageInnerCell("No activity found"));
                        }
                    }
                    catch (Exception er)
                    {
                        ExceptionHelper.CommanException(er);
                    }
                }

                ClosePopup();
            }
            catch (Exception e)
            {
                // The popup is closed on failure as well, so a failed load does not leave it
                // covering the page.
                ClosePopup();

                ExceptionHelper.CommanException(e);
            }
        }

        /// <summary>
        /// Declared here but subscribed in the constructor, before any tap can arrive.
        /// </summary>
        TapGestureRecognizer tgrCategory = new TapGestureRecognizer();

        /// <summary>
        /// Toggles the child whose ClassId is "list" followed by the tapped StackLayout's ClassId;
        /// for example, a sender with ClassId "3" shows or hides the child "list3". If no child
        /// matches, nothing changes, and a sender that is not a StackLayout throws and is logged.
        /// </summary>
        private void TgrCategory_Tapped(object sender, EventArgs e)
        {
            try
            {
                var myLabel = sender as StackLayout;
                var view = slSUList.Children.FirstOrDefault(x =>
                    x.ClassId.IsNotNullOrEmpty() && x.ClassId.Equals("list" + myLabel.ClassId));
                if (view.IsNotNull())
                {
                    view.IsVisible = !view.IsVisible;
                }
            }
            catch (Exception er)
            {
                ExceptionHelper.CommanException(er);
            }
        }

        /// <summary>
        /// The icon works as a toggle keyed on its current Source. A null sender comes from
        /// Searched, the keyboard's Search key, and always runs a search, even while the cross is
        /// showing. Tapping the cross clears the text and reloads page one without a search term.
        /// </summary>
        private void SearchTGR_Tapped(object sender, EventArgs e)
        {
            if (searchImage.Source == CustomImages.NewSearchIconImageSource || sender.IsNull())
            {
                searchImage.Source = CustomImages.CrossImageSource;
                LoadData(false, 1, true);
            }
            else
            {
                searchImage.Source = CustomImages.NewSearchIconImageSource;
                memberSearchEntry.Text = string.Empty;
                LoadData();
            }
        }

        public void Searched()
        {
            SearchTGR_Tapped(null, null);
        }

        /// <summary>
        /// Any edit after a search turns the cross back into the search icon, so the next tap runs
        /// a new search with the edited text instead of clearing it.
        /// </summary>
        private void MemberSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (searchImage.Source == CustomImages.CrossImageSource)
            {
                searchImage.Source = CustomImages.NewSearchIconImageSource;
            }
        }

        /// <summary>
        /// PageNo is raised before the call, so LoadData requests the next page; because it is
        /// above 1, the loaded pages stay and the new one is appended.
        /// </summary>
        private void LoadMoreButton_Clicked(object sender, System.EventArgs e)
        {
            PageNo++;
            LoadData(false, PageNo);
        }

        /// <summary>
        /// Opens the hub page of the team whose id is the tapped Grid's ClassId, within the current
        /// community. Any failure, including a null sender, is swallowed. The finally block closes
        /// the loading popup on every path, including the early return when no detail comes back.
        /// The page push is not awaited.
        /// </summary>
        async void MemberTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Grid selectedItem = sender as Grid;

                Common.FilterTeamListInputForSingleTeam inputData = new Common.FilterTeamListInputForSingleTeam();
                inputData.TeamId = selectedItem.ClassId;
                inputData.Id = MethodExtensions.StripCollectionName(Settings.CurrentCommunityId);
                inputData.Username = Settings.UserName;

                ShowPopup(ProgressLoadingView, true);

                Common.TeamHubView teamDetail =
                    await Common.TeamServices.GetTeamDetailWithFixtureDates(inputData);

                if (teamDetail.IsNull())
                    return;

                Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(teamDetail, false));

            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Sizes the Load more button to the page content width, the same way as the SizeChanged
        /// handler set up in the constructor.
        /// </summary>
        void bvo(object sender, EventArgs e)
        {
            loadMoreButton.WidthRequest = this.Content.Width;
            loadMoreButton.MinimumWidthRequest = Content.Width;
        }
    }
}
