/*
 * Builds a popup multi-choice list with a check image per row, a search box, a Done button and a
 * transparent area behind the card that catches outside taps. SetItemSource stores the list, and
 * DrawRows rebuilds every row from it. Each tap goes through Toggle, which changes IsSelected and
 * SelectedImageName on the items and then redraws, so the items are the only state and the row
 * views are thrown away on every change. Done closes the popup and publishes the checked items.
 * The close image, outside taps and search only raise their events and leave the list as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Helpers;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Popup list with check marks for CustomMultiItemListPicker. Tapping a row toggles it; the
    /// "Select All" row toggles every row. Done publishes the checked items but "Select All" through
    /// MultiSelectListUpdated, the close image raises PopupClosed, a tap outside the list raises
    /// ClosePopupTapped and the search box raises ItemSearched.
    /// </summary>
    public class CustomMultiItemListPickerView : ContentView
    {
        /// <summary>
        /// The row whose Value equals this string works as a master toggle and is left out of the
        /// list that Done publishes.
        /// </summary>
        const string SelectAllValue = "Select All";

        public EventHandler<List<MultiSelectList>> MultiSelectListUpdated;
        public EventHandler<bool> PopupClosed;
        public EventHandler<string> ItemSearched;
        public EventHandler ClosePopupTapped;
        public MyLabel TitleLable;

        readonly Grid headerGrid;
        readonly MyButton doneButton;
        readonly StackLayout itemsLayout;
        /// <summary>
        /// Starts empty, so Done publishes an empty list if SetItemSource was never called.
        /// </summary>
        List<MultiSelectList> items = new List<MultiSelectList>();

        public CustomMultiItemListPickerView()
        {
            TitleLable = new MyLabel { Style = CustomStyles.CustomPickerTitleLabelStyle };

            var closeImage = new Image { Style = CustomStyles.CustomPopUpCloseImageStyle };
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += (sender, e) =>
            {
                ClosePagePopup();
                PopupClosed?.Invoke(this, true);
            };
            closeImage.GestureRecognizers.Add(closeTap);

            // Computed once and shared, so the title bar and Done start in the same colour.
            var themeColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex);
            headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.EntryHeight, GridUnitType.Absolute) }
                },
                Style = CustomStyles.CustomPopUpHeaderGridStyle,
                BackgroundColor = themeColor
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
            searchEntry.Completed += (sender, e) => ItemSearched?.Invoke(this, searchEntry.Text);

            itemsLayout = new StackLayout { Spacing = 0, Padding = 0, BackgroundColor = Color.White };

            doneButton = new MyButton
            {
                Text = "Done",
                TextColor = Color.White,
                FontSize = CustomFonts.H5,
                HeightRequest = CustomStyles.TimePickerEntrySize,
                BackgroundColor = themeColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            doneButton.Clicked += (sender, e) =>
            {
                ClosePagePopup();
                // The popup is closed first. The filter keeps checked items only and drops the
                // Select All row, e.g. Select All, A and B all checked publishes [A, B].
                MultiSelectListUpdated?.Invoke(this, items.Where(x => x.IsSelected && x.Value != SelectAllValue).ToList());
            };

            // Added to the grid first and so lies under the card; only taps in the 15-unit margin
            // around the card reach it. It raises ClosePopupTapped but closes nothing itself.
            var outside = new BoxView { Color = Color.Transparent };
            var outsideTap = new TapGestureRecognizer();
            outsideTap.Tapped += (sender, e) => ClosePopupTapped?.Invoke(this, EventArgs.Empty);
            outside.GestureRecognizers.Add(outsideTap);

            var card = new StackLayout
            {
                Margin = 15,
                Padding = 1,
                Spacing = 0,
                BackgroundColor = Color.Gray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    headerGrid,
                    new StackLayout { Padding = 5, BackgroundColor = Color.White, Children = { searchEntry } },
                    new ScrollView
                    {
                        BackgroundColor = Color.White,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = itemsLayout
                    },
                    new StackLayout { Padding = 10, BackgroundColor = Color.White, Children = { doneButton } }
                }
            };

            var root = new Grid();
            root.Children.Add(outside);
            root.Children.Add(card);
            Content = root;
        }

        public void SetItemSource(List<MultiSelectList> datalist)
        {
            // A null list is replaced by an empty one. Otherwise the list passed in is kept, not a
            // copy, so toggles change the caller's items.
            items = datalist ?? new List<MultiSelectList>();
            DrawRows();
        }

        public void ChildrenClear()
        {
            // Removes only the row views; items and their checks remain, so Done still publishes
            // what was checked.
            itemsLayout.Children.Clear();
        }

        /// <summary>
        /// Colours the title bar and Done with bgThemeColor and the title with textColor, both hex
        /// strings; an empty string keeps the current colour.
        /// </summary>
        public void ApplyTheme(string bgThemeColor, string textColor)
        {
            // One colour is used for both, so the title bar and Done stay matched after a theme
            // change.
            var background = CustomColors.GetColorFromString(bgThemeColor, headerGrid.BackgroundColor);
            headerGrid.BackgroundColor = background;
            doneButton.BackgroundColor = background;
            TitleLable.TextColor = CustomColors.GetColorFromString(textColor, TitleLable.TextColor);
        }

        void DrawRows()
        {
            itemsLayout.Children.Clear();
            // Every row is rebuilt, and its check image comes from SelectedImageName, so a null
            // name shows no check.
            foreach (var item in items)
            {
                var row = new Grid
                {
                    Style = CustomStyles.CustomPickerCellViewStyle,
                    Padding = new Thickness(10, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) }
                    }
                };
                row.Children.Add(new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, Text = item.Title }, 0, 0);
                row.Children.Add(new MyImage { Source = item.SelectedImageName, Aspect = Aspect.AspectFit }, 1, 0);
                var tap = new TapGestureRecognizer();
                // Each lambda captures its own item, so a tap toggles the row it was built for.
                tap.Tapped += (sender, e) => Toggle(item);
                row.GestureRecognizers.Add(tap);
                itemsLayout.Children.Add(row);
                itemsLayout.Children.Add(new SeparatorView());
            }
        }

        void Toggle(MultiSelectList item)
        {
            // The new state is the opposite of the tapped item's state. For Select All, that same
            // state is written to every item, itself included. E.g. with Select All unchecked and
            // A checked, a tap checks everything; a second tap clears everything. Toggling a
            // single row afterwards does not update the Select All row.
            var selected = !item.IsSelected;
            var changed = item.Value == SelectAllValue ? items : new List<MultiSelectList> { item };
            foreach (var entry in changed)
            {
                entry.IsSelected = selected;
                entry.SelectedImageName = selected ? (string)CustomImages.InactiveWizardImageSource : null;
            }
            // A full redraw is needed because the row views hold no bindings to the items.
            DrawRows();
        }

        void ClosePagePopup()
        {
            try
            {
                var main = Application.Current.MainPage;
                var page = (main as NavigationPage)?.CurrentPage ?? main;
                // Prefers ICustomContentPage and falls back to CustomContentPage. On any other
                // page nothing closes, and exceptions are swallowed, so Done still publishes.
                if (page is ICustomContentPage customPage)
                {
                    customPage.ClosePopup();
                }
                else
                {
                    (page as CustomContentPage)?.ClosePopup();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
