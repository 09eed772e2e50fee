/*
 * Shows a community's events as cards in two groups, running and finished, chosen by a two-tab
 * control, with a search box that filters the events already loaded. The constructor builds a
 * fixed layout of header, search bar, tabs, a scrolling area with both list stacks, and footer.
 * OnAppearing calls LoadData, which fetches events from EventsServices on the first showing or
 * when the shared favourite-changed flag is set. LoadData rebuilds both stacks on every call and
 * places each card by its IsFinished value; the tab handler only toggles which stack is visible.
 * Typing filters the cached EventDocuments without a new fetch, and tapping a card opens the
 * detail page using the event id and favourite state stored on that card.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Community.SubView;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class EventsListPage : CustomContentPage
    {

        #region " variable "

        /// <summary>
        /// Loading overlay that LoadData shows before it starts and removes in its finally block.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        FooterView MyFooter = new FooterView();
        /// <summary>
        /// These constants are used both as the tab names and as the case labels in
        /// TabSection_SelectedIndexChanged, so a tab name that differs from them falls into the
        /// default case and switches nothing.
        /// </summary>
        const string RunningEventsString = "Running events";
        const string FinishedEventsString = "Finished events";

        /// <summary>
        /// Its text is replaced by the tab handler to describe the group that is currently
        /// selected.
        /// </summary>
        MyLabel eventsHeaderDesLabel = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Below is a list of all upcoming events.",
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            TextColor = CustomColors.GrayLabelColor,
            FontSize = CustomFonts.H7,
        };

        /// <summary>
        /// There are two header labels, one per platform, and IsVisible is fixed at construction so
        /// only the one for the running platform shows; LoadData builds each card title the same
        /// way.
        /// </summary>
        MyLabel eventsHeaderLabelAndroid = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "Events" };
        MyHelveticaLabel eventsHeaderLabeliOS = new MyHelveticaLabel
        {
            Style = CustomStyles.CreateCommunityLabelStyle,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HorizontalTextAlignment = TextAlignment.Start,
            TextColor = Color.Black,
            IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
            FontSize = CustomFonts.H1,
            Text = "Events",
        };


        private StackLayout headerSL = new StackLayout { Padding = 0, Spacing = 0 };
        private StackLayout runningEventsListSL = new StackLayout() { Padding = 0, Spacing = 10 };
        /// <summary>
        /// The finished stack starts hidden, so the running stack shows first and matches the
        /// description label's starting text.
        /// </summary>
        private StackLayout finishedEventsListSL = new StackLayout() { Padding = 0, Spacing = 10, IsVisible = false };

        /// <summary>
        /// The first column is star-sized so the entry takes the remaining width, and the second is
        /// auto-sized to fit the search icon.
        /// </summary>
        private Grid SearchView = new Grid
        {
            ColumnDefinitions ={
            new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)},
            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
            },
            Padding = 0,
            ColumnSpacing = 0,
            MinimumHeightRequest = CustomStyles.SearchViewHeight,
            HeightRequest = CustomStyles.SearchViewHeight,
        };

        private MyEntry eventSearchEntry = new MyEntry { Placeholder = CustomStrings.SearchTextPlaceHolder, Style = CustomStyles.SearchEntryStyle, bgColor = Color.White, TextColor = CustomColors.GrayLabelColor, Radius = 0 };
        /// <summary>
        /// The icon is 15 units smaller than the search row height in both directions, so it stays
        /// square inside the row.
        /// </summary>
        private MyImage SearchButton = new MyImage
        {
            Style = CustomStyles.NewSearchButtonStyle,
            TintColor = CustomColors.GrayLabelColor,
            HeightRequest = CustomStyles.SearchViewHeight - 15,
            WidthRequest = CustomStyles.SearchViewHeight - 15,
            Margin = new Thickness(10, 0, 0, 0),
        };
        /// <summary>
        /// OnAppearing sets this to false after the first load; after that, a new appearance
        /// reloads only when MethodExtensions.FavouriteActivityChanged is set.
        /// </summary>
        public bool IsFirstTime = true;

        /// <summary>
        /// One recognizer is shared by every event card; the handler tells the cards apart through
        /// its sender.
        /// </summary>
        TapGestureRecognizer eventDetailTGR = new TapGestureRecognizer();


        /// <summary>
        /// Cache of the last fetch. Search filters this list without calling the service again, so
        /// a search that runs before any fetch finds nothing.
        /// </summary>
        List<EventDocument> EventDocuments = new List<EventDocument>();

        private List<TabBindings> lsttabbinding = new List<TabBindings>();
        /// <summary>
        /// The tab row is 3 units taller than the search row.
        /// </summary>
        private readonly TabView TabSection = new TabView(true, false, true)
        {
            HeightRequest = CustomStyles.SearchViewHeight + 3,
            MinimumHeightRequest = CustomStyles.SearchViewHeight + 3,
        };

        #endregion

        public EventsListPage()
        {
            headerSL.Children.Add(eventsHeaderLabelAndroid);
            headerSL.Children.Add(eventsHeaderLabeliOS);
            headerSL.Children.Add(eventsHeaderDesLabel);

            SearchView.Children.Add(eventSearchEntry, 0, 0);
            SearchView.Children.Add(SearchButton, 1, 0);

            // The list is cleared before the two tabs are added in order, running first and
            // finished second, and handed to TabSection.
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings { TabName = RunningEventsString });
            lsttabbinding.Add(new TabBindings { TabName = FinishedEventsString });

            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");

            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;


            CustomFrameBorder frameMainView = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BackgroundColor = Color.White,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = Color.White,
                Margin = 10,
                IsClippedToBounds = true,
            };

            StackLayout SearchViewMainSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.BUCSLightSkinColor,
                Children = { frameMainView },
            };

            // One tap handler serves every card built later in LoadData, and each keystroke in the
            // search entry triggers a rebuild.
            eventDetailTGR.Tapped += EventDetailTGR_Tapped;
            eventSearchEntry.TextChanged += MemberSearchEntry_TextChanged;


            ScrollView ScrollViewMainLayout = new ScrollView
            {
                Content = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Spacing = 10,
                    Children =
                    {
                        headerSL,
                        runningEventsListSL,
                        finishedEventsListSL,
                    }
                },
                Padding = new Thickness(20, 20, 20, 30)
            };



            ContentView ActivitylistContentView = new ContentView
            {
                Content = ScrollViewMainLayout,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };


            StackLayout mainStackLayout = new StackLayout
            {
                Children = {
                        MyHeader,
                        SearchViewMainSL,
                        TabSection,
                        ActivitylistContentView,
                        MyFooter,
                },
                Spacing = 0,
                BackgroundColor = Color.White,
            };

            PageContent = mainStackLayout;
            UpdateContent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // FavouriteActivityChanged is shared static state that LoadData resets in its finally
            // block, so one reload uses it up.
            if (IsFirstTime || MethodExtensions.FavouriteActivityChanged)
            {
                // Passing false makes LoadData fetch from the service instead of filtering the
                // cache.
                LoadData(false);
                IsFirstTime = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page leaves the screen.
            GC.Collect();
        }

        /// <summary>
        /// isFromSearch true skips the service call and filters the cached list by key. Because the
        /// method is async void, callers get control back at the first await and cannot wait for
        /// the rebuild to finish.
        /// </summary>
        async void LoadData(bool isFromSearch, string key = "")
        {
            ShowPopup(ProgressLoadingView);
            try
            {
                // Both stacks are emptied before the fetch or filter, so each call rebuilds the
                // whole list rather than adding to it.
                runningEventsListSL.Children.Clear();
                finishedEventsListSL.Children.Clear();
                if (!isFromSearch)
                {

                    // The response replaces the cache, so later searches filter this result.
                    var response = await EventsServices.GetEvents(new BaseCommunityInput { Username = Settings.UserName, Id = Settings.CurrentCommunityIdWithoutCollection });
                    EventDocuments = response;
                }
                // The else branch puts the empty-list message into both stacks.
                if (EventDocuments.IsNotNullAndEmpty())
                {
                    foreach (var item in EventDocuments)
                    {
                        string Subname = string.Empty;
                        // Events with a date get " - " and the formatted date added to the title,
                        // and that date text is also searchable.
                        if (item.EventDate != null)
                        {
                            Subname += " - " + MethodExtensions.ConvertDateFormatWithYear(item.EventDate.Value);
                        }
                        // Outside search every event passes. In search an event passes when its
                        // name is null or empty, or when the lowercased name plus date contains
                        // the lowercased key; for example, key "PIC" matches a title starting
                        // "Picnic", and an empty key matches every event.
                        if (!isFromSearch || item.Name.IsNullOrEmpty() || (item.Name + Subname).ToLower().Contains(key.ToLower()))
                        {
                            MyLabel HeaderLabelOne = new MyLabel
                            {
                                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                                HorizontalTextAlignment = TextAlignment.Start,
                                TextColor = CustomColors.GrayLabelColor,
                                IsVisible = DeviceInfo.Platform == DevicePlatform.Android,
                                Text = item.Name + Subname,
                                FontSize = CustomFonts.H4,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            };

                            MyHelveticaLabel HeaderLabelTwo = new MyHelveticaLabel
                            {
                                Style = CustomStyles.CreateCommunityLabelStyle,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                HorizontalTextAlignment = TextAlignment.Start,
                                TextColor = CustomColors.GrayLabelColor,
                                IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                                FontSize = CustomFonts.H4,
                                Text = item.Name + Subname,
                            };
                            StackLayout s = new StackLayout
                            {
                                Padding = 0,
                                Spacing = 0,
                                Children = { HeaderLabelOne, HeaderLabelTwo }
                            };


                            // Arrow icon that sits in the fixed 20-unit third column of the card
                            // grid.
                            MyImage RightArrow = new MyImage
                            {
                                WidthRequest = 15,
                                HeightRequest = 15,
                                Source = CustomImages.UpImageSource,
                                TintColor = CustomColors.GrayLabelColor,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                            };
                            // The star control gets the community id with its collection name
                            // stripped, the event id, and the event's current favourite state,
                            // then is sized for list rows.
                            FavoriteSubView FavSubView = new FavoriteSubView();
                            var input = new ManuallyFavoriteInput
                            {
                                CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                                ActivityId = item.Id,
                                UserName = Settings.UserName,
                                ActivityType = ActivityType.Event_Activity,
                                IsFav = item.IsFavorite,
                            };
                            FavSubView.LoadData(input);
                            FavSubView.UpdateImageSize(CustomStyles.ActivityListStarHeight);


                            // Three columns: the star-sized first column holds the favourite star,
                            // the auto column holds the titles, and the 20-unit column holds the
                            // arrow.
                            Grid listGrid = new Grid
                            {
                                ColumnDefinitions ={
                                    new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star)},
                                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) },
                                    new ColumnDefinition { Width = new GridLength (20, GridUnitType.Absolute) },
                            },
                                Padding = new Thickness(5, 5, 10, 5),
                                ColumnSpacing = 10,
                                RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } },
                                BackgroundColor = CustomColors.LightGrayColor
                            };
                            listGrid.Children.Add(FavSubView, 0, 0);
                            listGrid.Children.Add(s, 1, 0);
                            listGrid.Children.Add(RightArrow, 2, 0);

                            // ClassId carries the event id and StyleId carries the favourite flag
                            // as text from bool.ToString; EventDetailTGR_Tapped reads both back to
                            // open the detail page.
                            CustomFrameBorder frameMainView = new CustomFrameBorder
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Padding = 5,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Content = listGrid,
                                BackgroundColor = CustomColors.LightGrayColor,
                                BorderWidth = 1,
                                Radius = 12,
                                BorderColor = CustomColors.LightGrayColor,
                                ClassId = item.Id,
                                StyleId = item.IsFavorite.ToString()
                            };
                            // The same recognizer instance is attached to every card.
                            frameMainView.GestureRecognizers.Add(eventDetailTGR);

                            // IsFinished decides the stack, so each card that passes the filter
                            // goes into exactly one of the two groups.
                            if (item.IsFinished)
                            {
                                finishedEventsListSL.Children.Add(frameMainView);

                            }
                            else
                            {
                                runningEventsListSL.Children.Add(frameMainView);

                            }
                        }

                    }
                    // A stack that received no card gets a message; for example, a search that
                    // matches only finished events leaves the running tab showing "No events
                    // found".
                    if (runningEventsListSL.Children.Count == 0)
                    {
                        runningEventsListSL.Children.Add(new MessageInnerCell("No events found"));

                    }
                    if (finishedEventsListSL.Children.Count == 0)
                    {
                        finishedEventsListSL.Children.Add(new MessageInnerCell("No events found"));

                    }
                }
                else
                {

                    runningEventsListSL.Children.Add(new MessageInnerCell("No events found"));

                    finishedEventsListSL.Children.Add(new MessageInnerCell("No events found"));

                }
            }
            catch (Exception ex)
            {
                // The error is logged and a general message is shown; any cards added before the
                // failure stay in the stacks.
                ExceptionHelper.CommanException(ex);
                await MethodExtensions.ErrorMessage(null);
            }
            finally
            {
                // Runs on success and on failure, so the overlay always closes and the favourite
                // flag is cleared. A failed load is therefore not repeated on the next appearance
                // unless something sets the flag again.
                ClosePopup();
                MethodExtensions.FavouriteActivityChanged = false;
            }
        }

        #region " event handler "
        /// <summary>
        /// e is the selected tab's name. It only changes the description text and the visibility of
        /// the two stacks, so switching tabs never reloads data.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            try
            {
                switch (e)
                {

                    case RunningEventsString:
                        eventsHeaderDesLabel.Text = "Below is a list of all upcoming events.";

                        runningEventsListSL.IsVisible = true;
                        finishedEventsListSL.IsVisible = false;
                        break;
                    case FinishedEventsString:
                        eventsHeaderDesLabel.Text = "Below is a list of all finished events.";

                        runningEventsListSL.IsVisible = false;
                        finishedEventsListSL.IsVisible = true;

                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }

        }

        private void MemberSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every change of text rebuilds both stacks from the cache using the entry's full
            // current text.
            LoadData(true, eventSearchEntry.Text);

        }

        private async void EventDetailTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Location is requested only when both cached coordinates are null, and this
                // happens before the navigation.
                if (MethodExtensions.Lat.IsNull() && MethodExtensions.Lng.IsNull())
                {
                    await MethodExtensions.GetLatLng();
                }
                // The sender is the card that was tapped, because the recognizer is attached to
                // each card frame.
                CustomFrameBorder tappedItem = sender as CustomFrameBorder;

                // The navigation task is discarded rather than awaited. The event id comes from
                // ClassId, and the favourite state comes from converting StyleId back to a bool.
                _ = Application.Current.MainPage.Navigation.PushAsync(new EventsDisplayPage(tappedItem.ClassId, 0, false, tappedItem.StyleId.ToBool(), false));
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }


}
