/*
 * Shows the current community's event categories as a scrollable list of tappable cells, with a
 * search box above it. LoadData fetches the categories from EventCategoryContainersService into a
 * cached list. It does this when the page first appears or after the favourites flag has been set.
 * Each search keystroke rebuilds the cells from that cache without another fetch. Each cell
 * carries a favourite star, a title with an optional start date, and an arrow. A tap pushes a web
 * view page for that category's item id. The back button either opens the community detail page or
 * pops the navigation stack, depending on App.IsFromApp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using RenraRix.Common;
using RenraRix.Common.Services;
using RenraRix.Common.Models.Events;
using RenraRix.Views.ActivityFinder;
using RenraRix.Common.Models.Finder;
using RenraRix.Views.Community.SubView;
using RenraRix.Common.Models.Users;
using RenraRix.Views.StartupPages;
using RenraRix.Helpers;
using RenraRix.Common.Models;
using Newtonsoft.Json;
using Prism.Navigation;

namespace RenraRix.Views.Activities.Events
{
    public class EventContainerListPage : CustomContentPage
    {
        LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        FooterView MyFooter;

        /// <summary>
        /// Only one of these two header labels is visible, chosen by DeviceInfo.Platform: the
        /// MyLabel on Android and the MyHelveticaLabel on iOS.
        /// </summary>
        MyLabel eventsHeaderLabelAndroid;
        MyHelveticaLabel eventsHeaderLabeliOS;
        StackLayout headerSL;

        /// <summary>
        /// Holds the generated category cells; LoadData clears it and refills it on every load or
        /// search.
        /// </summary>
        StackLayout EventCategoryListSL;

        Grid SearchView;
        MyEntry eventSearchEntry;
        MyImage SearchButton;

        /// <summary>
        /// Makes OnAppearing load once on the first appearance; later appearances reload only when
        /// MethodExtensions.FavouriteActivityChanged is set.
        /// </summary>
        public bool IsFirstTime;
        /// <summary>
        /// When true, OnAppearing removes a SynorexFinderAutoLoginWebViewPage sitting directly
        /// below this page on the navigation stack.
        /// </summary>
        public bool IsFromFinder;
        public EventContainerListPage(bool isFromFinder = false)
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();

            // Neither label is visible on platforms other than Android and iOS, because both
            // visibility tests would be false.
            eventsHeaderLabelAndroid = new MyLabel() { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start, TextColor = Xamarin.Forms.Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "Events" };
            eventsHeaderLabeliOS = new MyHelveticaLabel() { Style = CustomStyles.CreateCommunityLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start, TextColor = Xamarin.Forms.Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H1, Text = "Events" };
            headerSL = new StackLayout() { Padding = 0, Spacing = 0 };
            headerSL.Children.Add(eventsHeaderLabelAndroid);
            headerSL.Children.Add(eventsHeaderLabeliOS);

            EventCategoryListSL = new StackLayout() { Padding = 0, Spacing = 10 };

            SearchView = new Grid()
            {
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = 0,
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeight,
                HeightRequest = CustomStyles.SearchViewHeight,
            };
            eventSearchEntry = new MyEntry() { Placeholder = CustomStrings.SearchTextPlaceHolder, Style = CustomStyles.SearchEntryStyle, bgColor = Xamarin.Forms.Color.White, TextColor = CustomColors.GrayLabelColor, Radius = 0 };
            SearchButton = new MyImage() { Style = CustomStyles.NewSearchButtonStyle, TintColor = CustomColors.GrayLabelColor, HeightRequest = CustomStyles.SearchViewHeight - 15, WidthRequest = CustomStyles.SearchViewHeight - 15, Margin = new Thickness(10, 0, 0, 0) };

            IsFirstTime = true;
            IsFromFinder = true;

            IsFromFinder = isFromFinder;
            // The entry goes in column 0 and the button in column 1, so the button is on the right
            // in the fixed-width column and the entry takes the star column.
            SearchView.Children.Add(eventSearchEntry, 0, 0);
            SearchView.Children.Add(SearchButton, 1, 0);
            MyHeader.BackButtonHandler += HeaderView_BackHandler;
            // The search grid sits inside a white rounded frame with 10 units of right padding, so
            // the search button does not touch the frame edge.
            StackLayout SearchViewMainSL = new StackLayout() { Padding = 0, Spacing = 0, BackgroundColor = CustomColors.IXVODEXLightSkinColor, Children = { new CustomFrameBorder() { BackgroundColor = Xamarin.Forms.Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 0, 10, 0), VerticalOptions = LayoutOptions.FillAndExpand, Content = SearchView, BorderWidth = 1, Radius = 12, Margin = 10, BorderColor = Xamarin.Forms.Color.White, IsClippedToBounds = true } } };
            // Every text change, including clearing the entry, runs a search pass over the cached
            // categories.
            eventSearchEntry.TextChanged += EventSearchEntry_TextChanged;

            ScrollView EventCategoryListSV = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Spacing = 10,
                    BackgroundColor = Xamarin.Forms.Color.White,
                    Children =
                    {
                       headerSL,
                       EventCategoryListSL
                    }
                },
                Padding = new Thickness(20, 20, 20, 30)
            };
            ContentView ContentSV = new ContentView() { Content = EventCategoryListSV, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            // The page stacks, top to bottom, the header, the search bar, the scrolling list and
            // the footer, and the list is the only part that scrolls.
            this.PageContent = new StackLayout() { Spacing = 0, Padding = 0, BackgroundColor = Xamarin.Forms.Color.White, Children = { MyHeader, SearchViewMainSL, ContentSV, MyFooter } };
            this.UpdateContent();

        }

        /// <summary>
        /// Any exception from either navigation path is caught and ignored, so a failed back
        /// navigation leaves the user on this page.
        /// </summary>
        private async void HeaderView_BackHandler(object sender, bool e)
        {
            try
            {
                if (!App.IsFromApp)
                    await MethodExtensions.OpenCommunityDetailPage(Settings.CurrentCommunityIdWithoutCollection);
                else
                    await App.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadData resets FavouriteActivityChanged in its finally block, so a change made on
            // another page triggers exactly one reload here.
            if (IsFirstTime || MethodExtensions.FavouriteActivityChanged)
            {
                LoadData(false);
                IsFirstTime = false;
                // Example: with a stack of [Home, WebView, this], Size is 3 and index 1 is
                // checked; removing the web view makes back go straight to Home.
                if (IsFromFinder)
                {
                    int Size = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                    if (Size > 1)
                    {
                        Page IndexPage = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[Size - 2];
                        // Pages are matched by type name rather than by reference, so any instance
                        // of that web view type directly below this page is removed.
                        if (IndexPage.GetType().Name == typeof(SynorexFinderAutoLoginWebViewPage).Name)
                        {
                            ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(IndexPage);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cached result of the last service fetch; search passes filter this list and never call
        /// the service.
        /// </summary>
        List<EventCategoryModel> EventCategoryDocuments = new List<EventCategoryModel>();
        /// <summary>
        /// Both callers are event handlers, and this method is async void, so every failure must be
        /// handled inside it. With isFromSearch false, it refetches and shows every category. With
        /// isFromSearch true, it reuses the cache and keeps only the entries that match key.
        /// </summary>
        async void LoadData(bool isFromSearch, string key = "")
        {
            try
            {
                // The loading popup is closed in finally, so it cannot stay open after a failure.
                ShowPopup(ProgressLoadingView, true);
                EventCategoryListSL.Children.Clear();
                if (!isFromSearch)
                {
                    EventCategoryDocuments = await EventCategoryContainersService.GetEventCategoryContainers(new BaseCommunityInput() { Id = Settings.CurrentCommunityIdWithoutCollection, UserId = Settings.CurrentCommunityCurrentMemberId, Username = Settings.UserName });
                }
                if (EventCategoryDocuments.IsNotNullAndEmpty())
                {
                    foreach (var cat in EventCategoryDocuments)
                    {
                        // The date suffix is part of both the visible title and the text that
                        // search matches against, so typing part of the date also finds a
                        // category.
                        string DateString = string.Empty;
                        if (cat.EventDate.StartDate.HasValue)
                        {
                            DateString += " - " + MethodExtensions.ConvertDateFormatWithYear(cat.EventDate.StartDate.Value);
                        }
                        // In a search pass, categories with an empty name always stay. Otherwise
                        // the match is a case-insensitive substring test: key "con" keeps "Concert
                        // - …", because "concert - …" contains "con".
                        if (!isFromSearch || (cat.ItemName.IsNullOrEmpty() || (cat.ItemName + DateString).ToLower().Contains(key.ToLower())))
                        {
                            MyLabel titleLabelA = new MyLabel() { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start, TextColor = CustomColors.GrayLabelColor, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = cat.ItemName + DateString, FontSize = CustomFonts.H4, VerticalOptions = LayoutOptions.CenterAndExpand };
                            MyHelveticaLabel titleLabeli = new MyHelveticaLabel() { Style = CustomStyles.CreateCommunityLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start, TextColor = CustomColors.GrayLabelColor, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H4, Text = cat.ItemName + DateString };
                            StackLayout titleLabelSL = new StackLayout() { Padding = 0, Spacing = 0, Children = { titleLabelA, titleLabeli } };
                            MyImage arrowMI = new MyImage() { WidthRequest = 15, HeightRequest = 15, Source = CustomImages.UpImageSource, TintColor = CustomColors.GrayLabelColor, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };

                            FavoriteSubView favoriteSubView = new FavoriteSubView();
                            // The star starts from the category's FavouriteState. Only
                            // FavouriteState.Favourite counts as favourite; every other state
                            // shows as not favourite.
                            ManuallyFavoriteInput manuallyFavoriteInput = new ManuallyFavoriteInput()
                            {
                                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                                ActivityId = cat.ItemID,
                                UserName = Settings.UserName,
                                ActivityType = ActivityType.Event,
                                IsFav = cat.FavouriteState == FavouriteState.Favourite
                            };
                            favoriteSubView.LoadData(manuallyFavoriteInput);
                            favoriteSubView.UpdateImageSize(CustomStyles.ActivityListStarHeight);
                            // Column 0 (star) for the favourite view, column 1 (auto) sizing to
                            // the title, column 2 fixed at 20 for the arrow icon.
                            Grid titleBarview = new Grid()
                            {
                                Padding = new Thickness(5, 5, 10, 5),
                                ColumnSpacing = 10,
                                BackgroundColor = CustomColors.LightGrayColor,
                                ColumnDefinitions = {
                                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
                                    new ColumnDefinition() { Width = new GridLength(20) },
                                },
                                RowDefinitions =
                                {
                                        new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                                    }
                            };
                            titleBarview.Children.Add(favoriteSubView, 0, 0);
                            titleBarview.Children.Add(titleLabelSL, 1, 0);
                            titleBarview.Children.Add(arrowMI, 2, 0);
                            // ClassId carries the item id on the cell itself.
                            var EventCategoryCell = new CustomFrameBorder() { ClassId = cat.ItemID, BackgroundColor = CustomColors.LightGrayColor, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 5, VerticalOptions = LayoutOptions.FillAndExpand, Content = titleBarview, BorderWidth = 1, Radius = 12, BorderColor = CustomColors.LightGrayColor };
                            var EventContainerDetailTGR = new TapGestureRecognizer();
                            // The tap handler reads the item id back from
                            // TappedEventArgs.Parameter, so this value decides which item the web
                            // view opens.
                            EventContainerDetailTGR.CommandParameter = cat.ItemID;
                            EventContainerDetailTGR.Tapped += EventContainerDetailTGR_Tapped;
                            EventCategoryCell.GestureRecognizers.Add(EventContainerDetailTGR);

                            EventCategoryListSL.Children.Add(EventCategoryCell);
                        }
                    }

                    // A search can filter out every category, leaving the list empty, so the empty
                    // message is added here too, not only when nothing was fetched.
                    if(EventCategoryListSL.Children.Count == 0)
                        EventCategoryListSL.Children.Add(new MessageInnerCell("No events found"));
                }
                else
                {
                    // Reached when the fetched or cached list is null or empty.
                    EventCategoryListSL.Children.Add(new MessageInnerCell("No events found"));
                }


            }
            catch (Exception)
            {
                // Clearing first removes any cells built before the failure, so the error message
                // appears alone.
                EventCategoryListSL.Children.Clear();
                EventCategoryListSL.Children.Add(new MessageInnerCell("Unable to load events"));
            }
            finally
            {
                ClosePopup();
                // The flag is reset even after a failed load, so a later appearance does not retry
                // until another favourite change sets it again.
                MethodExtensions.FavouriteActivityChanged = false;
            }
        }

        async void EventContainerDetailTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var ID = (e as TappedEventArgs).Parameter as string;
                // Example: slug "club", community id "42" and item "abc" give ServerUrl +
                // "club/42/event-displaycontainer?innerId=abc". App.IsFromApp is passed through to
                // the web view page.
                await App.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/event-displaycontainer?innerId=" + ID, "", false, false, FinderWebViewEntryPoint.ActivityFeed, false, App.IsFromApp));
            }
            catch (Exception)
            {

            }
        }

        void EventSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Passes the entry's current text as the key and rebuilds the cells from the cached
            // categories.
            LoadData(true, eventSearchEntry.Text);
        }
    }
}
