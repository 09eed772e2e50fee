/*
 * Builds a popup single-choice list: a themed title bar with a close image, a search box that
 * starts hidden, and a scrolling column of item rows. SetItemSource rebuilds the rows from a list
 * and keeps only the last tapped item, which it highlights again when the list is rebuilt, for
 * example after the owner filters it in answer to ItemSearched. A tap on an enabled row clears the
 * old highlight, marks the new row and raises PickerItemSelected. The close image closes the popup
 * on the current page and then raises PickerClosed with true. The view never filters items itself;
 * searching only passes the entered text out.
 */
using System;
using System.Collections.Generic;
using RenraRix.Helpers;
using RenraRix.ViewModels.CellViews;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Popup list for CustomListPicker: a title bar with a close image, an optional search box and
    /// one row per item. Tapping an enabled row raises PickerItemSelected; the search box raises
    /// ItemSearched when its search is submitted.
    /// </summary>
    public class CustomListPickerView : ContentView
    {
        public EventHandler<ListData> PickerItemSelected;
        public EventHandler<bool> PickerClosed;
        public EventHandler<string> ItemSearched;
        public MyLabel TitleLable;
        /// <summary>
        /// Public and built with IsVisible false, so the owner must make it visible to offer
        /// searching.
        /// </summary>
        public StackLayout slSearch;

        /// <summary>
        /// Set once by the constructor and read only by ClosePagePopup.
        /// </summary>
        readonly bool isFromVC;
        readonly Grid headerGrid;
        readonly StackLayout itemsLayout;
        /// <summary>
        /// The item last tapped, or null after ClearSelection; it survives SetItemSource, so the
        /// same item stays highlighted in a rebuilt list.
        /// </summary>
        ListData selectedItem;

        public CustomListPickerView(bool isFromVC = false)
        {
            this.isFromVC = isFromVC;
            TitleLable = new MyLabel { Style = CustomStyles.CustomPickerTitleLabelStyle };

            var closeImage = new Image { Style = CustomStyles.CustomPopUpCloseImageStyle };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += (sender, e) =>
            {
                // The popup is closed before PickerClosed is raised, so handlers run with it
                // already gone.
                ClosePagePopup();
                PickerClosed?.Invoke(this, true);
            };
            closeImage.GestureRecognizers.Add(closeTap);

            headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.EntryHeight, GridUnitType.Absolute) }
                },
                Style = CustomStyles.CustomPopUpHeaderGridStyle,
                BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };
            headerGrid.Children.Add(TitleLable, 0, 0);
            headerGrid.Children.Add(closeImage, 1, 0);

            var searchEntry = new MyEntry
            {
                Style = CustomStyles.SearchEntryStyle,
                Placeholder = CustomStrings.SearchTextPlaceHolder,
                ReturnType = ReturnType.Search,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Completed fires on the keyboard's search key, not on each keystroke; the text goes
            // out as it is, which may be empty.
            searchEntry.Completed += (sender, e) => ItemSearched?.Invoke(this, searchEntry.Text);
            slSearch = new StackLayout
            {
                Padding = 5,
                BackgroundColor = Color.White,
                IsVisible = false,
                Children = { searchEntry }
            };

            itemsLayout = new StackLayout { Spacing = 0, Padding = 0, BackgroundColor = Color.White };

            Content = new ContentView
            {
                Padding = 15,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Padding = 1,
                    Spacing = 0,
                    BackgroundColor = Color.Gray,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        headerGrid,
                        slSearch,
                        new ScrollView
                        {
                            BackgroundColor = Color.White,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Content = itemsLayout
                        }
                    }
                }
            };
        }

        public void SetItemSource(List<ListData> items)
        {
            itemsLayout.Children.Clear();
            // A null list leaves the popup empty rather than throwing.
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                // Disabled items are drawn at half opacity and get no tap recognizer below, so
                // they can't be chosen.
                var row = new CustomPickerCellView(item) { Opacity = item.Disable ? 0.5 : 1 };
                // The match uses ==, so a rebuilt list highlights a row only when its item equals
                // the one last tapped.
                if (item == selectedItem)
                {
                    row.BackgroundColor = CustomColors.IXVODEXLightBlue;
                }
                if (!item.Disable)
                {
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) =>
                    {
                        // Clearing first means at most one row is highlighted. selectedItem is set
                        // before the event, so a handler that calls SetItemSource sees the new
                        // choice highlighted.
                        ClearSelection();
                        row.BackgroundColor = CustomColors.IXVODEXLightBlue;
                        selectedItem = item;
                        PickerItemSelected?.Invoke(this, item);
                    };
                    row.GestureRecognizers.Add(tap);
                }
                itemsLayout.Children.Add(row);
                // Each item adds two children, the row and then a separator, so n items give 2n
                // views.
                itemsLayout.Children.Add(new SeparatorView());
            }
        }

        public void ClearSelection()
        {
            selectedItem = null;
            foreach (var child in itemsLayout.Children)
            {
                // Only cell rows are reset; separators keep their own colour.
                if (child is CustomPickerCellView)
                {
                    child.BackgroundColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Colours the title bar with bgThemeColor and the title with textColor, both hex strings;
        /// an empty string keeps the current colour.
        /// </summary>
        public void ApplyTheme(string bgThemeColor, string textColor)
        {
            headerGrid.BackgroundColor = CustomColors.GetColorFromString(bgThemeColor, headerGrid.BackgroundColor);
            TitleLable.TextColor = CustomColors.GetColorFromString(textColor, TitleLable.TextColor);
        }

        /// <summary>
        /// Closes the popup on the current page: through ICustomContentPage when the picker is
        /// hosted by such a page (isFromVC), else through CustomContentPage.
        /// </summary>
        void ClosePagePopup()
        {
            // Any exception while finding or closing the page is swallowed, so the close tap still
            // goes on to raise PickerClosed.
            try
            {
                var main = Application.Current.MainPage;
                var page = (main as NavigationPage)?.CurrentPage ?? main;
                // When isFromVC is true, the page is cast to ICustomContentPage even if the type
                // test fails; a failed cast lands in the empty catch.
                if (isFromVC || page is ICustomContentPage)
                {
                    ((ICustomContentPage)page).ClosePopup();
                }
                else
                {
                    ((CustomContentPage)page).ClosePopup();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
