/*
 * Builds a page that lists the current community's leaderboards as tappable rows and lets the user
 * filter them by name. The constructor assembles the header, search bar, scrollable list and
 * footer. The first OnAppearing calls LoadData, which fetches the leaderboards from
 * LeaderboardsCategoryContainersService and builds one row per leaderboard. Each change to the
 * search text calls LoadData again in search mode, which filters the response already held in
 * LeaderboardsRes instead of fetching again. Tapping a row pushes a web view page for that
 * leaderboard, and the header's back button leaves either by opening the community detail page or
 * by popping the navigation stack.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Finder;
using RenraRix.Common.Models.Leaderboard;
using RenraRix.Common.Services;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.ActivityFinder;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.Views.Activities.Leaderboards
{
    /// <summary>
    /// The page is assembled in code rather than XAML, and its list area is rebuilt from scratch on
    /// every load or search.
    /// </summary>
    public class NewLeaderboardsList : CustomContentPage
    {
        /// <summary>
        /// Shown as a popup while LoadData runs and closed in its finally block, so it is dismissed
        /// even when loading throws.
        /// </summary>
        LoadingView ProgressLoadingView;

        HeaderView MyHeader;
        FooterView MyFooter;

        /// <summary>
        /// The Android and iOS header labels are both added to headerSL, but each is visible only
        /// on its own platform, so exactly one shows.
        /// </summary>
        MyLabel leaderboardsHeaderLabelAndroid;
        MyHelveticaLabel leaderboardsHeaderLabeliOS;
        StackLayout headerSL;
        /// <summary>
        /// Holds the generated leaderboard rows or a "No leaderboards found" message; LoadData
        /// clears it first, so rows never pile up across searches.
        /// </summary>
        StackLayout LeaderboardsCategoryListSL;
        Grid SearchView;
        MyEntry leaderboardsearchEntry;
        MyImage SearchButton;

        /// <summary>
        /// Set in the constructor and cleared on the first OnAppearing, so data is fetched once and
        /// returning to the page does not reload it.
        /// </summary>
        public bool IsFirstTime;

        /// <summary>
        /// When true, the first appearance removes a SynorexFinderAutoLoginWebViewPage sitting
        /// directly beneath this page on the navigation stack.
        /// </summary>
        public bool IsFromFinder;
        /// <summary>
        /// Keeps the last service response; search mode filters this object instead of calling the
        /// service again.
        /// </summary>
        LeaderboardsCategoryModel LeaderboardsRes { get; set; }
        List<Leaderboard> LeaderboardsCategoryDocuments { get; set; }
        /// <summary>
        /// isFromFinder is stored in IsFromFinder and only read in OnAppearing; nothing is loaded
        /// here, because loading waits for the page to appear.
        /// </summary>
        public NewLeaderboardsList(bool isFromFinder = false)
        {
            ProgressLoadingView = new LoadingView("Loading");

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
            MyFooter = new FooterView();

            leaderboardsHeaderLabelAndroid = new MyLabel()
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                IsVisible = DeviceInfo.Platform == DevicePlatform.Android,
                Text = "Leaderboards"
            };

            leaderboardsHeaderLabeliOS = new MyHelveticaLabel()
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                FontSize = CustomFonts.H1,
                Text = "Leaderboards"
            };

            headerSL = new StackLayout()
            {
                Padding = new Thickness(0),
                Spacing = 0
            };
            headerSL.Children.Add(leaderboardsHeaderLabelAndroid);
            headerSL.Children.Add(leaderboardsHeaderLabeliOS);

            LeaderboardsCategoryListSL = new StackLayout { Padding = new Thickness(0), Spacing = 10 };

            SearchView = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeight,
                HeightRequest = CustomStyles.SearchViewHeight
            };

            leaderboardsearchEntry = new MyEntry()
            {
                Placeholder = CustomStrings.SearchTextPlaceHolder,
                Style = CustomStyles.SearchEntryStyle,
                TextColor = CustomColors.GrayLabelColor,
                bgColor = Color.White,
                Radius = 0
            };
            SearchButton = new MyImage()
            {
                Style = CustomStyles.NewSearchButtonStyle,
                TintColor = CustomColors.GrayLabelColor,
                HeightRequest = CustomStyles.SearchViewHeight - 15,
                WidthRequest = CustomStyles.SearchViewHeight - 15,
                Margin = new Thickness(10, 0, 0, 0),
            };

            // The entry takes the star column and fills the remaining width, while the button sits
            // in the auto column sized to the icon.
            SearchView.Children.Add(leaderboardsearchEntry, 0, 0);
            SearchView.Children.Add(SearchButton, 1, 0);

            IsFirstTime = true;
            IsFromFinder = true;
            LeaderboardsRes = new LeaderboardsCategoryModel();
            LeaderboardsCategoryDocuments = new List<Leaderboard>();
            IsFromFinder = isFromFinder;


            MyHeader.BackButtonHandler += HeaderView_BackHandler;

            var NewsViewFrame = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = Color.White,
                BackgroundColor = Color.White,
                Margin = 10,
                IsClippedToBounds = true
            };

            var secondSL = new StackLayout()
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                Children = { NewsViewFrame }
            };

            // Every keystroke triggers a full rebuild of the list through
            // leaderboardsearchEntry_TextChanged.
            leaderboardsearchEntry.TextChanged += leaderboardsearchEntry_TextChanged;
            ScrollView leaderboardsScrollview = new ScrollView()
            {
                Content = new StackLayout
                {
                    Children = { headerSL, LeaderboardsCategoryListSL },
                    Spacing = 10,
                    BackgroundColor = Color.White
                },
                Padding = new Thickness(20, 20, 20, 30)
            };

            ContentView LeaderboardsScrollviewCOntentview = new ContentView {
                Content = leaderboardsScrollview,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };



            // Stack order is header, search bar, scrollable list, footer; only the list scrolls,
            // so the search bar stays fixed above it.
            StackLayout sl = new StackLayout()
            {
                Children = {MyHeader,secondSL, LeaderboardsScrollviewCOntentview, MyFooter },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            PageContent = sl;
            UpdateContent();
        }

        /// <summary>
        /// Any exception from navigation is swallowed, so a failed back navigation leaves the user
        /// on this page.
        /// </summary>
        private async void HeaderView_BackHandler(object sender, bool e)
        {
            try
            {
                // App.IsFromApp selects the route: when false, the community detail page is opened
                // for the current community id; when true, this page is simply popped.
                if (!App.IsFromApp)
                {
                    await MethodExtensions.OpenCommunityDetailPage(Settings.CurrentCommunityIdWithoutCollection, "");
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception) { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The load is started without awaiting, because LoadData is async void, so the code
            // below runs while the fetch is still in progress.
            if (IsFirstTime)
            {
                LoadData(false);
                IsFirstTime = false;

                if (IsFromFinder)
                {
                    // The stack count includes this page, so a count above 1 means at least one
                    // page lies beneath it.
                    int viewCount = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                    if (viewCount > 1)
                    {
                        // Index viewCount - 2 is the page directly below this one; with three
                        // pages on the stack it is index 1.
                        var lastPage = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[viewCount - 2];
                        // Types are compared by class name only; a match removes the auto-login
                        // web view so that going back skips it.
                        if (lastPage.GetType().Name == typeof(SynorexFinderAutoLoginWebViewPage).Name)
                        {
                            (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(lastPage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// isFromSearch false fetches fresh data and shows every leaderboard; true reuses
        /// LeaderboardsRes and keeps only names matching key. Exceptions are swallowed, so a failed
        /// fetch leaves the cleared list empty with no message.
        /// </summary>
        async void LoadData(bool isFromSearch, string key = "")
        {

            try
            {
                ShowPopup(ProgressLoadingView);

                LeaderboardsCategoryListSL.Children.Clear();

                // Search mode skips the service call, so searching before the first fetch
                // completes filters whatever LeaderboardsRes holds at that moment.
                if (!isFromSearch)
                {
                    LeaderboardsRes = await LeaderboardsCategoryContainersService.GetLeaderboardsCategoryContainers(new BaseCommunityInput()
                    {
                        Id = Settings.CurrentCommunityIdWithoutCollection,
                        UserId = Settings.CurrentCommunityCurrentMemberId,
                        Username = Settings.UserName,
                        Slug = Settings.CurrentCommunitySlug
                    });
                }

                if (LeaderboardsRes.IsNotNull())
                {
                    LeaderboardsCategoryDocuments = LeaderboardsRes.LeaderboardListsV2.leaderboards;

                    if (LeaderboardsCategoryDocuments.IsNotNullAndEmpty())
                    {
                        foreach (var item in LeaderboardsCategoryDocuments)
                        {
                            // A row is kept when not searching, when its name is null or empty, or
                            // when its lower-cased name contains the lower-cased key; key "run"
                            // keeps "Weekly Running", and an empty key keeps every row because
                            // Contains("") is true.
                            if (isFromSearch == false || item.Name.IsNullOrEmpty() || item.Name.ToLower().Contains(key.ToLower()))
                            {

                                // Each row, like the page header, carries an Android label and an
                                // iOS label with the same name, and only the one for the current
                                // platform is visible.
                                var leaderboardnameLblAndroid = new MyLabel()
                                {
                                    Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    TextColor = CustomColors.GrayLabelColor,
                                    IsVisible = DeviceInfo.Platform == DevicePlatform.Android,
                                    Text = item.Name,
                                    FontSize = CustomFonts.H4,
                                    VerticalOptions = LayoutOptions.CenterAndExpand
                                };

                                var leaderboardnameLbliOS = new MyHelveticaLabel()
                                {
                                    Style = CustomStyles.CreateCommunityLabelStyle,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    TextColor = CustomColors.GrayLabelColor,
                                    IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                                    FontSize = CustomFonts.H4,
                                    Text = item.Name
                                };

                                var leaderboardnameSL = new StackLayout()
                                {
                                    Padding = new Thickness(0),
                                    Spacing = 0,
                                };

                                leaderboardnameSL.Children.Add(leaderboardnameLblAndroid);
                                leaderboardnameSL.Children.Add(leaderboardnameLbliOS);

                                var goToImage = new MyImage()
                                {
                                    WidthRequest = 15,
                                    HeightRequest = 15,
                                    Source = CustomImages.UpImageSource,
                                    TintColor = CustomColors.GrayLabelColor,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                };

                                // The name takes an auto-width column and the arrow a fixed
                                // 20-unit column; the image requests only 15 units, so it is
                                // centred inside that column.
                                var innerGrid = new Grid
                                {
                                    ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                                },
                                    Padding = new Thickness(5, 5, 10, 5),
                                    ColumnSpacing = 10,
                                    RowDefinitions =
                                {
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                                },
                                    BackgroundColor = CustomColors.LightGrayColor
                                };

                                innerGrid.Children.Add(leaderboardnameSL, 0, 0);
                                innerGrid.Children.Add(goToImage, 1, 0);

                                // ClassId also holds the leaderboard id, but navigation reads the
                                // id from the gesture's CommandParameter.
                                var leaderboardContainerFrame = new CustomFrameBorder
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = 5,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Content = innerGrid,
                                    BorderWidth = 1,
                                    Radius = 12,
                                    BorderColor = CustomColors.LightGrayColor,
                                    BackgroundColor = CustomColors.LightGrayColor,
                                    ClassId = item.Id
                                };
                                // CommandParameter carries the leaderboard id, which arrives in
                                // LeaderboardsContainerDetailTGR_Tapped as
                                // TappedEventArgs.Parameter.
                                var leaderboardsContainerDetailTGR = new TapGestureRecognizer()
                                {
                                    CommandParameter = item.Id
                                };

                                leaderboardsContainerDetailTGR.Tapped += LeaderboardsContainerDetailTGR_Tapped;

                                leaderboardContainerFrame.GestureRecognizers.Add(leaderboardsContainerDetailTGR);

                                LeaderboardsCategoryListSL.Children.Add(leaderboardContainerFrame);
                            }
                        }


                        // Reached when leaderboards exist but the search filtered all of them out,
                        // so the user sees a message instead of a blank area.
                        if (LeaderboardsCategoryListSL.Children.Count == 0)
                        {
                            LeaderboardsCategoryListSL.Children.Add(new MessageInnerCell("No leaderboards found"));
                        }
                    }
                    else
                    {
                        // Covers a null or empty leaderboard list from the response; a null
                        // LeaderboardsRes skips both branches and leaves the list blank.
                        LeaderboardsCategoryListSL.Children.Add(new MessageInnerCell("No leaderboards found"));
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on success and on a swallowed exception alike, so the loading popup is
                // always dismissed and FavouriteActivityChanged is reset to false after every
                // load.
                ClosePopup();
                MethodExtensions.FavouriteActivityChanged = false;
            }
        }
        /// <summary>
        /// Exceptions, including a failed cast of the event arguments, are caught, so a bad tap
        /// does nothing.
        /// </summary>
        async void LeaderboardsContainerDetailTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var Id = (e as TappedEventArgs).Parameter as string;

                // The URL is ServerUrl, then the community slug, "/", the community id, and
                // "/leaderboard-displayleaderboard?innerId=" followed by the tapped id;
                // App.IsFromApp is passed through as the last argument.
                await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/leaderboard-displayleaderboard?innerId=" + Id, "", false, false, default(FinderWebViewEntryPoint), false, App.IsFromApp));
            }
            catch (Exception) { }
        }

        void leaderboardsearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The current entry text is used as the filter key, and each change starts a separate,
            // unawaited LoadData run over the cached response.
            LoadData(true, leaderboardsearchEntry.Text);
        }
    }
}
