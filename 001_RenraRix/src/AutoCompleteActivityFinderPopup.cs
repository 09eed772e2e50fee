/*
 * Shows a popup with a search box over a full-screen transparent image, and filters a static list
 * of items as the user types. Each keystroke matches the typed text against the static ItemSource
 * and fills the list with the matches. Tapping the image closes the popup. Picking a row closes
 * the popup and then passes that row's Title to the static SelectActivityEvent. ItemSource must be
 * assigned before the user types; otherwise typing only switches the list and spinner on and off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class AutoCompleteActivityFinderPopup : ContentView
    {
        AbsoluteLayout MainAbsoluteLayout;
        AbsoluteLayout peakLayout;
        StackLayout MainStack;
        AbsoluteLayout IndicatorLayout;
        ListView SearchList;
        MySearchBar SerchBar;
        /// <summary>
        /// Static, so every instance of the popup filters the same list, and it is re-read on each
        /// keystroke. While it is null no filtering happens.
        /// </summary>
        public static new List<RenraRix.ViewModels.Pickers.ListData> ItemSource { get; set; }
        /// <summary>
        /// Static handler the caller assigns. It is invoked with the popup as sender and the chosen
        /// item's Title, after the popup has already been asked to close.
        /// </summary>
        public static EventHandler<string> SelectActivityEvent;
        ActivityIndicator Indicator;
        /// <summary>
        /// Builds the tree ScrollView → MainAbsoluteLayout → (transparent image, peakLayout →
        /// MainStack → (search bar, IndicatorLayout → (indicator, list))). The list starts hidden
        /// and is shown only by the text handler.
        /// </summary>
        public AutoCompleteActivityFinderPopup()
        {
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
                ItemTemplate = new DataTemplate(typeof(CustomPickerCell)),
                HeightRequest = 300
            };

            SerchBar = new MySearchBar
            {
                TextColor = Color.Black,
            };
            Indicator = new ActivityIndicator();
            SerchBar.Focus();
            try
            {
                // The keyboard is opened through a platform implementation. Any exception is
                // swallowed so that building the view still finishes.
                DependencyService.Get<IKeyboardHelper>().ShowKeyboard();
            }
            catch (Exception ex)
            {
            }

            MainStack.Children.Add(SerchBar);
            // With AbsoluteLayoutFlags.All every bound is a fraction of the parent. (0.5, 0.5, 1,
            // 1) centres the stack and makes it the parent's full size.
            AbsoluteLayout.SetLayoutFlags(MainStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(MainStack, new Rectangle(0.5, 0.5, 1, 1));

            Indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            // PositionProportional already covers X and Y, so the indicator sits horizontally
            // centred and 10% down, with an absolute 50×50 size.
            AbsoluteLayout.SetLayoutFlags(Indicator, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(Indicator, new Rectangle(0.5, 0.1, 50, 50));

            // Only the size is proportional: the list starts at absolute (0, 0) and fills
            // IndicatorLayout. It is added after the indicator, so it is drawn over it.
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

            // peakLayout is added after the transparent image, so it is drawn above it. The image
            // stays underneath as the tap-to-close backdrop.
            AbsoluteLayout.SetLayoutFlags(peakLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(peakLayout, new Rectangle(0.5, 0.5, 1, 1));

            peakLayout.Children.Add(MainStack);

            MainAbsoluteLayout.Children.Add(peakLayout);

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Handle_Tapped;
            TransparentButton.GestureRecognizers.Add(tapGestureRecognizer);

            SerchBar.TextChanged += SearchBar_TxtChanged;

            SearchList.ItemSelected += DataListView_IteamSelected;

            var SearchScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = MainAbsoluteLayout
            };

            Content = SearchScroll;
        }

        #region

        /// <summary>
        /// Switches visibility first, then refilters. Filtering happens only for non-empty text
        /// when ItemSource is set. Any exception, including a sender that is not a MySearchBar, is
        /// swallowed.
        /// </summary>
        public void SearchBar_TxtChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                MySearchBar srcData = (MySearchBar)sender;
                if (!string.IsNullOrEmpty(e.NewTextValue))
                {
                    // Non-empty text hides the list and shows the spinner until matches arrive.
                    // Empty text shows the list with whatever items it already holds and hides the
                    // spinner.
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
                if (!string.IsNullOrEmpty(e.NewTextValue) && ItemSource != null)
                {
                    // The match is case-insensitive and by substring, and a null Title counts as
                    // empty. For example, typing "RUN" matches "Morning run" but not "Cycling".
                    List<RenraRix.ViewModels.Pickers.ListData> filteredDataList = ItemSource.Where<RenraRix.ViewModels.Pickers.ListData>(X => (X.Title == null ? "" : X.Title).
                          ToLower().Contains(e.NewTextValue.ToLower())).ToList();
                    // With zero matches nothing below runs. The list keeps its earlier items and
                    // stays hidden, and the spinner stays as set above.
                    if (filteredDataList.Count > 0)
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
            }
            catch (Exception ex)
            {
            }
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Finds the current page, either the NavigationPage's CurrentPage or MainPage itself, and
        /// asks it as a CustomContentPage to close the popup. Then it hides the keyboard.
        /// Exceptions are swallowed.
        /// </summary>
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
        /// A null selection is ignored. Otherwise the popup is closed before the Title is sent
        /// through SelectActivityEvent.
        /// </summary>
        private void DataListView_IteamSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    ClosePopup();
                    var srcData = (RenraRix.ViewModels.Pickers.ListData)e.SelectedItem;
                    SelectActivityEvent(this, srcData.Title);
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
