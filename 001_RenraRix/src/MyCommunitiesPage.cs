/*
 * Builds and drives a page that lists the signed-in user's communities as a vertical list and
 * their network communities as a horizontal strip, and fills both from CommunityServices calls.
 * The constructor lays out the header, the network strip, a search box, the scrolling community
 * list, a find-community button and the footer, then calls LoadData for the first page. LoadData
 * is the single loader. Its flags choose between a full reload, a search, or appending the next
 * page of either list, and the rows it builds carry ids that the tap handlers use to open details.
 * The page numbers, the accumulated MyCommunities list and the last response in Model are fields
 * shared across these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.AppCenter.Analytics;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Helpers;
using RenraRix.ViewModels.Community;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using RenraRix.ViewModels;
namespace RenraRix
{
    /// <summary>
    /// Page whose content is set through PageContent and UpdateContent, and whose loading popup is
    /// shown with ShowPopup and ClosePopup.
    /// </summary>
    public class MyCommunitiesPage : CustomContentPage
    {
        HeaderView MyHeader;
        LoadingView ProgressLoadingView;
        FooterView MyFooter;
        TapGestureRecognizer NetworkTGR;
        Grid SearchView;
        MyEntry communitySearchEntry;
        MyImage searchImage;
        /// <summary>
        /// communityListSL holds the vertical community rows, networkCommunityListSL the horizontal
        /// network cards, and searchSL wraps the search frame so it can be hidden when there are no
        /// communities.
        /// </summary>
        StackLayout communityListSL, networkCommunityListSL, searchSL;
        /// <summary>
        /// Each list has its own load-more button, appended at the end of its stack only when the
        /// last response returned a full page of 10.
        /// </summary>
        MyButton loadMoreButton, loadMoreButtonForNetwork;
        /// <summary>
        /// Separate page counters for the two lists, so paging one does not advance the other; each
        /// starts at 1 and is incremented before its load-more request.
        /// </summary>
        int PageNo, NetworkPageNo;
        TapGestureRecognizer searchTGR, communityTGR;

        /// <summary>
        /// Holds the most recent service response; every LoadData branch overwrites it before rows
        /// are built.
        /// </summary>
        MyCommunitiesWithNetworksForApp Model;

        /// <summary>
        /// Accumulates every community row added since the last reset, so a tapped row's ClassId
        /// can be matched back to its detail object; full reloads and searches clear it, while
        /// load-more appends to it.
        /// </summary>
        List<MyCommunityDetailForApp> MyCommunities;
        CommunityServices cs;
        ColoredSeparatorView coloredSeparatorView;
        /// <summary>
        /// Wrapper around the horizontal scroll view; LoadData hides it, together with the
        /// separator, when the network strip is empty.
        /// </summary>
        StackLayout stknetworkCommunityListScrollView;
        public MyCommunitiesPage()
        {
            MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "My Communities");

            ProgressLoadingView = new LoadingView("Loading");
            MyFooter = new FooterView();

            NetworkTGR = new TapGestureRecognizer();

            // The search bar grid: the entry takes the remaining width and the search/clear icon
            // sizes to its content.
            SearchView = new Grid()
            {
                ColumnDefinitions = {
                    new ColumnDefinition
                    {
                        Width = new GridLength(1,GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1,GridUnitType.Auto)
                    }
                },
                Padding = 0,
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeightV2,
                HeightRequest = CustomStyles.SearchViewHeightV2
            };
            communitySearchEntry = new MyEntry()
            {
                Placeholder = "Search my communities",
                Style = CustomStyles.SearchEntryStyle,
                bgColor = CustomColors.BUCSLightSkinColor,
                TextColor = CustomColors.GrayLabelColor,
                Radius = 0,
                Margin = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS ? 0 : new Thickness(10, 0, 0, 0),
                ReturnType = ReturnType.Search
            };
            searchImage = new MyImage()
            {
                Style = CustomStyles.NewSearchButtonStyle,
                TintColor = CustomColors.GrayLabelColor,
                HeightRequest = CustomStyles.SearchViewHeight - 15,
                WidthRequest = CustomStyles.SearchViewHeight - 15,
                Margin = new Thickness(10, 0, 0, 0)
            };
            communityListSL = new StackLayout()
            {
                Padding = 0,
                Spacing = 0
            };
            networkCommunityListSL = new StackLayout()
            {
                Padding = new Thickness(20, 0, 20, 0),
                Spacing = 15,
                Orientation = StackOrientation.Horizontal
            };
            searchSL = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Color.White
            };
            loadMoreButton = new MyButton()
            {
                Text = "Load more",
                Style = CustomStyles.LoadMoreButtonStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 10)
            };
            loadMoreButtonForNetwork = new MyButton()
            {
                Text = "Load more",
                Style = CustomStyles.LoadMoreButtonStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Paging is 1-based; LoadMore handlers pre-increment, so the first extra request asks
            // for page 2.
            PageNo = 1;
            NetworkPageNo = 1;
            searchTGR = new TapGestureRecognizer();
            communityTGR = new TapGestureRecognizer();
            MyCommunities = new List<MyCommunityDetailForApp>();
            cs = new CommunityServices();
            coloredSeparatorView = new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5);
            // Pressing the keyboard's search key runs the same path as tapping the search icon,
            // through Searched.
            communitySearchEntry.ReturnCommand = _searchCommand;
            searchTGR.Tapped += SearchTGR_Tapped;
            communityTGR.Tapped += MyCommunityTGR_Tapped;
            loadMoreButton.Clicked += LoadMoreButton_Clicked;
            loadMoreButtonForNetwork.Clicked += loadMoreButtonForNetwork_Clicked;
            communitySearchEntry.TextChanged += CommunitySearchEntry_TextChanged;
            NetworkTGR.Tapped += NetworkTGR_Tapped;
            SearchView.Children.Add(communitySearchEntry, 0, 0);
            SearchView.Children.Add(searchImage, 1, 0);
            // Only the icon is tappable; its Source doubles as the state flag for whether the next
            // tap searches or clears.
            searchImage.GestureRecognizers.Add(searchTGR);

            var SearchViewFrame = new CustomFrameBorder()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 10,
                BackgroundColor = CustomColors.BUCSLightSkinColor,
                BorderColor = CustomColors.BUCSLightSkinColor,
                Margin = 10,
                IsClippedToBounds = true
            };
            var createCommunityButton = new MyButton()
            {
                Style = CustomStyles.AdminButtonStyle,
                Text = CustomStrings.FindNewCommunityTxt
            };
            createCommunityButton.Clicked += FindCommunityButton_Clicked;
            var createCommunityButtonSL = new StackLayout()
            {
                Padding = new Thickness(20, 5, 20, 5),
                Spacing = 0,
                Children = {
                    createCommunityButton
                }
            };
            // Network communities scroll sideways inside a fixed 80-unit-high band with vertical
            // padding.
            var networkCommunityListScrollView = new ScrollView
            {
                Content = networkCommunityListSL,
                Orientation = ScrollOrientation.Horizontal
            };
            stknetworkCommunityListScrollView = new StackLayout
            {
                Children = {
                    networkCommunityListScrollView
                },
                HeightRequest = 80,
                MinimumHeightRequest = 80,
                Padding = new Thickness(0, 10, 0, 10)
            };
            // The community list scrolls vertically, with 10 units of horizontal inset.
            var communityListScrollView = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children = {
                        communityListSL
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White
                },
                Padding = new Thickness(10, 0, 10, 0)
            };
            searchSL.Children.Add(SearchViewFrame);
            ContentView contentView = new ContentView
            {
                Content = communityListScrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Back is routed through HeaderView_BackHandler, which may open a different home page
            // instead of popping.
            MyHeader.BackButtonHandler += HeaderView_BackHandler;

            // Vertical order from top to bottom: header, network strip, separator, search bar,
            // community list, find-community button, footer.
            var layout = new StackLayout
            {
                Children = { MyHeader, stknetworkCommunityListScrollView, coloredSeparatorView, searchSL, contentView, createCommunityButtonSL, MyFooter },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            PageContent = layout;
            UpdateContent();

            // The flag is cleared before the first load so OnAppearing does not immediately
            // trigger a second reload of page 1.
            MethodExtensions.RefreshMyCommunities = false;

            // isFromLoaddata marks a full load: it rebuilds the network strip and recomputes which
            // sections are visible.
            LoadData(PageNo, isFromLoaddata: true);

            // Keeps the load-more button as wide as the page content whenever the content is
            // resized.
            this.Content.SizeChanged += (sender, e) =>
            {
                loadMoreButton.WidthRequest = this.Content.Width;
                loadMoreButton.MinimumWidthRequest = this.Content.Width;
            };

        }

        /// <summary>
        /// Opens the detail page for a tapped network card, using the ClassId and StyleId that
        /// LoadData stored on the card's outer StackLayout.
        /// </summary>
        private void NetworkTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var stack = sender as StackLayout;
                // StyleId was built as name|textColor|backgroundColor|avatarUrl, so the four split
                // parts are passed in that order; any failure is handed to ExceptionHelper.
                var styleID = stack.StyleId.Split('|');
                MethodExtensions.OpenCommunityDetailPage(stack.ClassId, styleID[0], styleID[1], styleID[2], styleID[3], false);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// When App.IsFromApp is false, back opens the network community home and sets the flag to
        /// true; otherwise it pops the current navigation stack.
        /// </summary>
        async void HeaderView_BackHandler(object sender, bool e)
        {
            try
            {
                if (App.IsFromApp == false)
                {
                    MethodExtensions.OpenNetworkCommunityHome(true);
                    App.IsFromApp = true;
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex){}
        }

        /// <summary>
        /// On each reappearance, reloads the first page only if some other code has set
        /// MethodExtensions.RefreshMyCommunities, and clears that flag so the reload happens once.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (MethodExtensions.RefreshMyCommunities)
            {
                MethodExtensions.RefreshMyCommunities = false;
                LoadData(1, isFromLoaddata: true);
            }
            // Runs on every appearance, whether or not a reload happened.
            MethodExtensions.ResetRefreshData();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Leaving the page always sets App.IsFromApp, so a later back press from this page
            // pops rather than opening the network home.
            App.IsFromApp = true;

            // Requests a full garbage collection each time the page disappears.
            GC.Collect();
        }

        /// <summary>
        /// Pushes the community search page onto the current navigation stack.
        /// </summary>
        async void FindCommunityButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new CommunitySearchListPage());
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Single loader for both lists. IsFromLoadMore appends the next page of one list,
        /// IsFromSearch replaces the community list with search results, and otherwise a full reset
        /// reloads both lists. isFromLoaddata additionally rebuilds the network strip and
        /// recomputes section visibility.
        /// </summary>
        async void LoadData(int pageNo, bool IsForNetwork = false, bool IsFromLoadMore = false, bool IsFromSearch = false, bool isFromLoaddata = false)
        {
            try
            {
                // Load-more keeps existing rows and removes only the list's load-more button,
                // which is re-added after the new rows if the new page is full.
                if (IsFromLoadMore)
                {
                    if (IsForNetwork)
                    {
                        if (this.networkCommunityListSL.Children.Contains(loadMoreButtonForNetwork))
                        {
                            this.networkCommunityListSL.Children.Remove(loadMoreButtonForNetwork);
                        }
                    }
                    else
                    {
                        if (this.communityListSL.Children.Contains(loadMoreButton))
                        {
                            this.communityListSL.Children.Remove(loadMoreButton);
                        }
                    }

                    // The same request type serves both lists; IsForNetwork tells the service
                    // which list's page to return.
                    var param1 = new MyCommunitiesAndNetworksLoadMoreSearchInput()
                    {
                        Username = Settings.UserName,
                        AppName = ServiceHelper.AppName,
                        PageNumber = pageNo,
                        IsForNetwork = IsForNetwork,
                        AppCurrentLocation = Settings.SelectedCountry
                    };
                    ShowPopup(ProgressLoadingView);
                    Model = await cs.NewGetMyCommunitiesDetail(param1);
                    ClosePopup();
                }
                else if (IsFromSearch)
                {
                    this.communityListSL.Children.Clear();
                    // Search requests page 0 with the entry's text as the term, and search results
                    // never get a load-more button.
                    var param1 = new MyCommunitiesAndNetworksLoadMoreSearchInput()
                    {
                        Username = Settings.UserName,
                        AppName = ServiceHelper.AppName,
                        PageNumber = 0,
                        IsForNetwork = IsForNetwork,
                        SearchTerm = communitySearchEntry.Text,
                        AppCurrentLocation = Settings.SelectedCountry
                    };
                    ShowPopup(ProgressLoadingView);
                    Model = await cs.NewGetMyCommunitiesDetail(param1);
                    ClosePopup();
                }
                else
                {
                    this.communityListSL.Children.Clear();
                    this.MyCommunities.Clear();
                    this.PageNo = 1;
                    // This request type has no IsForNetwork, and the response is read for both the
                    // community and network lists below.
                    var param1 = new BaseCommunityInput()
                    {
                        Username = Settings.UserName,
                        AppName = ServiceHelper.AppName,
                        PageNumber = pageNo,
                        AppCurrentLocation = Settings.SelectedCountry
                    };
                    ShowPopup(ProgressLoadingView);
                    Model = await cs.NewMyCommunitiesWithNetworkDetail(param1);
                    ClosePopup();
                }
                // Community rows are built only when the response has a non-empty list, so an
                // empty result leaves the cleared list empty for the "No community found" checks
                // at the end.
                if (Model.IsNotNull() && Model.MyCommunities.IsNotNullAndEmpty())
                {
                    // Reached only when the list is non-empty, so this always sets HasCommunity to
                    // true.
                    App.HasCommunity = Model.MyCommunities.Count() > 0;
                    if (this.communityListSL.Children.Contains(loadMoreButton))
                    {
                        this.communityListSL.Children.Remove(loadMoreButton);
                    }
                    // Rows are recorded here so MyCommunityTGR_Tapped can find the item whose Id
                    // equals a tapped grid's ClassId.
                    this.MyCommunities.AddRange(Model.MyCommunities);
                    foreach (var item in Model.MyCommunities)
                    {
                        // Avatar circle background defaults to the light skin colour and is
                        // replaced by the item's hex BackgroundColor when present; community label
                        // text stays black.
                        var avatarMaskImage = CustomColors.CustomLightSkinColor;
                        var avatarMaskTxtImage = Color.Black;

                        if (item.BackgroundColor.IsNotNullAndEmpty())
                        {
                            avatarMaskImage = Color.FromHex(item.BackgroundColor);
                        }
                        var communityLabel = new MyLabel() { Style = CustomStyles.NetworkCommunityHeaderLabelBoldStyle, Text = item.Name.Trim(), TextColor = avatarMaskTxtImage };
                        var communityLabelSL = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children = {
                            communityLabel
                        }
                        };
                        var arrowImg = new MyImage() { Style = CustomStyles.NewSearchButtonStyle, Source = "right_arrow.png", TintColor = Color.Black, HeightRequest = 10, WidthRequest = 10, Margin = new Thickness(10, 0, 0, 0) };
                        var avatatImage = new CircleImage()
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            HeightRequest = 55,
                            MinimumHeightRequest = 55,
                            MinimumWidthRequest = 55,
                            WidthRequest = 55,
                            Aspect = Aspect.AspectFill
                        };

                        var avatarMainImageView = new PancakeView
                        {
                            Padding = 0,
                            IsClippedToBounds = true,
                            CornerRadius = 30,
                            BackgroundColor = avatarMaskImage,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HeightRequest = 60,
                            WidthRequest = 60,
                            Content = avatatImage
                        };
                        AbsoluteLayout absMain = new AbsoluteLayout
                        {
                            Padding = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };
                        var webau = new AbsoluteLayout();
                        var loader = new ActivityIndicator { Color = new Color(0.5) };
                        // The spinner runs while the avatar image's IsLoading is true, because its
                        // BindingContext is set to that image.
                        loader.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
                        var stackLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0 };
                        loader.BindingContext = avatatImage;
                        stackLayout.Children.Add(avatarMainImageView);
                        // Flags All with bounds (0,0,1,1) make the avatar stack fill the whole
                        // absolute layout; the loader is then centred on top at its natural size.
                        AbsoluteLayout.SetLayoutFlags(stackLayout, AbsoluteLayoutFlags.All);
                        AbsoluteLayout.SetLayoutBounds(stackLayout, new Rectangle(0, 0, 1, 1));
                        absMain.Children.Add(stackLayout);
                        AbsoluteLayout.SetLayoutFlags(loader, AbsoluteLayoutFlags.PositionProportional);
                        AbsoluteLayout.SetLayoutBounds(loader, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                        absMain.Children.Add(loader);

                        // With no avatar URL the image has no Source, and only the coloured circle
                        // shows.
                        if (item.CommunityAvtarImageUrl.IsNotNullOrEmpty())
                        {
                            avatatImage.Source = ImageSource.FromUri(new Uri(item.CommunityAvtarImageUrl));
                        }

                        // Row layout: a fixed 60-unit avatar column, a star column for the name
                        // and an auto column for the arrow; ClassId carries the community id for
                        // the tap handler.
                        var grid = new Grid
                        {
                            Padding = new Thickness(10, 5),
                            ColumnSpacing = 20,
                            ColumnDefinitions = {
                                new ColumnDefinition(){Width = new GridLength(60, GridUnitType.Absolute) },
                                new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Auto) },
                            },
                            RowDefinitions = {
                                new RowDefinition(){Height = new GridLength(1, GridUnitType.Auto)
                                }
                            },
                            BackgroundColor = Color.White,
                            ClassId = item.Id,
                        };
                        grid.Children.Add(absMain, 0, 0);
                        grid.Children.Add(communityLabelSL, 1, 0);
                        grid.Children.Add(arrowImg, 2, 0);
                        // All community rows share one tap recognizer; the handler tells rows
                        // apart by the sender grid's ClassId.
                        grid.GestureRecognizers.Add(communityTGR);
                        this.communityListSL.Children.Add(grid);

                    }

                    // A page of exactly 10 is taken to mean more may exist. For example, 10 items
                    // add the Load more button, while 7 items end the list.
                    if (Model.MyCommunities.Count() == 10 && !IsFromSearch)
                    {
                        this.communityListSL.Children.Add(loadMoreButton);
                    }
                }

                // The network strip is filled only when it is empty, on load-more, or on a full
                // load. A search with a strip already present leaves it untouched.
                if (Model.IsNotNull() && Model.MyNetworkCommunities.IsNotNullAndEmpty()
                    && (this.networkCommunityListSL.Children.Count == 0 || IsFromLoadMore || isFromLoaddata is true))
                {
                    // A full load rebuilds the strip from scratch, while load-more appends after
                    // the existing cards.
                    if (isFromLoaddata)
                        this.networkCommunityListSL.Children.Clear();

                    if (this.networkCommunityListSL.Children.Contains(loadMoreButtonForNetwork))
                    {
                        this.networkCommunityListSL.Children.Remove(loadMoreButtonForNetwork);
                    }

                    foreach (var item in Model.MyNetworkCommunities)
                    {
                        // Card colours start at the light skin colour with black text, and are
                        // replaced by the item's hex BackgroundColor and TextColor when present.
                        var avatarMaskImage = CustomColors.BUCSLightSkinColor;
                        var avatarMaskTxtImage = Color.Black;
                        var avatarMaskBdrImage = CustomColors.BUCSLightSkinColor;

                        if (item.BackgroundColor.IsNotNullAndEmpty())
                        {
                            avatarMaskBdrImage = avatarMaskImage = Color.FromHex(item.BackgroundColor);
                        }
                        if (item.TextColor.IsNotNullAndEmpty())
                        {
                            avatarMaskTxtImage = Color.FromHex(item.TextColor);
                        }
                        // A white background would leave no visible border, so the border falls
                        // back to the light skin colour.
                        if (avatarMaskBdrImage == Color.White)
                        {
                            avatarMaskBdrImage = CustomColors.BUCSLightSkinColor;

                        }
                        // When the text colour equals the background it would be unreadable, so it
                        // is forced to black. For example, a white background with white text
                        // gives black text.
                        if (avatarMaskImage == avatarMaskTxtImage)
                        {
                            avatarMaskTxtImage = Color.Black;

                        }

                        var communityLabel = new MyLabel() { Style = CustomStyles.NetworkCommunityHeaderLabelBoldStyle, Text = item.Name.Trim(), TextColor = avatarMaskTxtImage };
                        var communityLabelSL = new StackLayout()
                        {
                            Padding = 0,
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children = {
                            communityLabel
                        }
                        };
                        var avatatImage = new CircleImage()
                        {
                            Style = CustomStyles.SliderUserImageStyle,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            BorderThickness = 0,
                            HeightRequest = 60,
                            WidthRequest = 60,
                            Margin = 0,
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFill
                        };

                        var avatarMainImageView = new PancakeView
                        {
                            WidthRequest = 60,
                            HeightRequest = 60,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = 0,
                            IsClippedToBounds = true,
                            CornerRadius = 30,
                            Content = avatatImage
                        };
                        var absoluteMain = new AbsoluteLayout
                        {
                            Padding = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };
                        // The loader is bound to the avatar's IsLoading as in the community rows,
                        // although the avatar itself is placed in comView below.
                        var webau = new AbsoluteLayout();
                        var loader = new ActivityIndicator { Color = new Color(0.5) };
                        loader.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
                        loader.BindingContext = avatatImage;
                        absoluteMain.Children.Add(avatarMainImageView);
                        AbsoluteLayout.SetLayoutFlags(avatarMainImageView, AbsoluteLayoutFlags.All);
                        AbsoluteLayout.SetLayoutBounds(avatarMainImageView, new Rectangle(0, 0, 1, 1));

                        absoluteMain.Children.Add(loader);
                        AbsoluteLayout.SetLayoutFlags(loader, AbsoluteLayoutFlags.PositionProportional);
                        AbsoluteLayout.SetLayoutBounds(loader, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                        if (item.CommunityAvtarImageUrl.IsNotNullOrEmpty())
                        {
                            avatatImage.Source = ImageSource.FromUri(new Uri(item.CommunityAvtarImageUrl));
                        }
                        // The avatar image and name sit side by side inside a fixed 250 by 80
                        // bordered card.
                        var comView = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Center,
                            Spacing = 10,
                            Padding = new Thickness(10, 0, 10, 0),
                            Orientation = StackOrientation.Horizontal,
                            Children = { avatatImage, communityLabelSL }
                        };
                        var comListRow = new CustomFrameBorder()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(0, 0, 10, 0),
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BorderWidth = 1,
                            Radius = 10,
                            BorderColor = avatarMaskBdrImage,
                            BackgroundColor = avatarMaskImage,
                            HeightRequest = 80,
                            MinimumHeightRequest = 80,
                            Content = comView,
                            WidthRequest = 250,
                            IsClippedToBounds = true
                        };
                        // The card's ClassId and pipe-joined StyleId carry everything
                        // NetworkTGR_Tapped needs to open the detail page without another lookup.
                        var cmlFinal = new StackLayout
                        {
                            Children = {
                                comListRow
                            },
                            ClassId = item.Id,
                            StyleId = item.Name + "|" + item.TextColor + "|" + item.BackgroundColor + "|" + item.CommunityAvtarImageUrl,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        };
                        cmlFinal.GestureRecognizers.Add(NetworkTGR);
                        this.networkCommunityListSL.Children.Add(cmlFinal);
                    }

                    // Same full-page rule as the community list, using the network page size of
                    // 10.
                    if (Model.MyNetworkCommunities.Count == 10 && !IsFromSearch)
                    {
                        this.networkCommunityListSL.Children.Add(loadMoreButtonForNetwork);
                    }
                }
                // Visibility is recomputed only on full loads. The strip and separator hide when
                // the strip has no cards, and the search bar hides when the community list has no
                // rows.
                if (isFromLoaddata)
                {
                    this.stknetworkCommunityListScrollView.IsVisible = this.coloredSeparatorView.IsVisible = this.networkCommunityListSL.Children.Count != 0;
                    // This check runs before the placeholder is added below, so an empty list
                    // hides the search bar.
                    this.searchSL.IsVisible = this.communityListSL.Children.Count != 0;
                    if (this.communityListSL.Children.Count == 0)
                    {
                        // The placeholder is added after the visibility check, so it does not
                        // count as a community row.
                        this.communityListSL.Children.Add(new MessageInnerCell("No community found"));
                    }
                }
                // After a search with no results, shows the same placeholder in the list area.
                if (IsFromSearch && this.communityListSL.Children.Count == 0)
                {
                    this.communityListSL.Children.Add(new MessageInnerCell("No community found"));
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Closes the loading popup even when a request or row build throws; on success it
                // is called again after the await.
                ClosePopup();
            }

        }
        /// <summary>
        /// Handles taps on community rows. ClassId is first compared against fixed strings for a
        /// create-community page and two finder pages; otherwise it is looked up in MyCommunities
        /// to open the linked data set page.
        /// </summary>
        void MyCommunityTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var grid = sender as Grid;
                try
                {
                    if (grid.ClassId.Equals(CustomStrings.CreateCommunityButtonText))
                    {
                        try
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new ManageCommunity(false));
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    else if (grid.ClassId.Equals(CustomStrings.TorraDexText) || grid.ClassId.Equals(CustomStrings.AWFinderText))
                    {
						// Replaces the application's MainPage, discarding the current navigation
						// stack rather than pushing onto it.
						Application.Current.MainPage = new NavigationPage(new BEActivityFinderHomePage())
                            {
                                BarTextColor = MethodExtensions.StatusBarTextColor
                            };
                        // On iOS the status bar is made transparent after the new root page is
                        // set.
                        if (Device.RuntimePlatform == "iOS")
                            DependencyService.Get<IDevice>().TransparentStatusBarColor();
                    }
                    else
                    {
                        // Single throws when no row or more than one row has this id. The
                        // surrounding catch absorbs the exception, so the tap then does nothing.
                        var Model = MyCommunities.Single(x => x.Id == grid.ClassId);
                        if (MethodExtensions.IsNull(Model))
                        {
                            return;
                        }

                        CommunityDetailPageViewModel.GoToLinkedDataSetPage(Model);

                    }
                }
                catch (Exception ex) { }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Toggles between searching and clearing. While the search icon shows, or when called from
        /// the keyboard with a null sender, it runs a search and switches the icon to a cross.
        /// Otherwise it resets the icon, empties the entry and reloads page 1.
        /// </summary>
        void SearchTGR_Tapped(object sender, EventArgs e)
        {
            // Cleared before both paths, so the lookup list holds only the rows about to be
            // loaded.
            this.MyCommunities.Clear();
            if (searchImage.Source == CustomImages.SearchIconImageSource || sender.IsNull())
            {
                LoadData(1, false, false, true);
                searchImage.Source = CustomImages.CrossImageSource;
            }
            else
            {
                searchImage.Source = CustomImages.SearchIconImageSource;
                communitySearchEntry.Text = string.Empty;
                // This load is neither a full load nor a search, so the network strip is not
                // rebuilt (unless empty) and section visibility is not recomputed.
                LoadData(1);
            }
        }

        /// <summary>
        /// A new Command is created on each read; the constructor reads it once when wiring the
        /// entry's ReturnCommand.
        /// </summary>
        ICommand _searchCommand => new Command(Searched);
        public void Searched()
        {
            SearchTGR_Tapped(null, null);
        }
        /// <summary>
        /// Typing after a search turns the cross back into the search icon, so the next icon tap
        /// runs a new search instead of clearing.
        /// </summary>
        private void CommunitySearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (searchImage.Source == CustomImages.CrossImageSource)
            {
                searchImage.Source = CustomImages.SearchIconImageSource;
            }
        }
        /// <summary>
        /// Advances the community page counter and appends that page below the existing rows.
        /// </summary>
        void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            this.PageNo++;
            LoadData(PageNo, IsFromLoadMore: true);
        }
        /// <summary>
        /// Advances the network page counter independently and appends that page of cards to the
        /// strip.
        /// </summary>
        void loadMoreButtonForNetwork_Clicked(object sender, EventArgs e)
        {
            this.NetworkPageNo++;
            LoadData(NetworkPageNo, IsForNetwork: true, IsFromLoadMore: true);
        }
    }
}
