/*
 * Builds an image-list popup in code: a themed title bar with a close image above a scrolling list
 * whose rows SetItemSource creates from ListData items. Tapping a row clears every highlight,
 * highlights that row and passes its item to PickerItemSelected; ClearSelection is the same reset
 * for callers. The close image only closes the popup on the page on top and reports nothing.
 */
using System;
using System.Collections.Generic;
using RenraRix.Helpers;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    /// <summary>
    /// Popup list of images for CustomImageListPicker. Each item's Title is the image shown in its
    /// row; tapping a row raises PickerItemSelected with that item.
    /// </summary>
    public class CustomImageListPickerView : ContentView
    {
        /// <summary>
        /// A public delegate field the caller assigns; a tap with none assigned only changes the
        /// highlight.
        /// </summary>
        public EventHandler<ListData> PickerItemSelected;
        public MyLabel TitleLable;

        readonly StackLayout itemsLayout;

        public CustomImageListPickerView()
        {
            TitleLable = new MyLabel { Style = CustomStyles.CustomPickerTitleLabelStyle };

            var closeImage = new Image { Style = CustomStyles.CustomPopUpCloseImageStyle };
            var closeTap = new TapGestureRecognizer();
            // The popup is closed on the current page of a NavigationPage, or on MainPage when it
            // is not one; any exception while closing is dropped.
            closeTap.Tapped += (sender, e) =>
            {
                try
                {
                    var main = Application.Current.MainPage;
                    var page = (main as NavigationPage)?.CurrentPage ?? main;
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
            };
            closeImage.GestureRecognizers.Add(closeTap);

            var headerGrid = new Grid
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

            // Filled only by SetItemSource and held in a ScrollView, so long lists scroll under
            // the fixed title bar.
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
            // Old rows go first, so each call replaces the list; a null list leaves it empty.
            itemsLayout.Children.Clear();
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                var row = new Grid { Style = CustomStyles.CustomPickerImageCellViewStyle };
                // The item's Title is the image source, so the row shows no text.
                row.Children.Add(new MyImage
                {
                    Source = item.Title,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Start
                });
                var tap = new TapGestureRecognizer();
                // Each tap handler keeps its own row and item, so a tap highlights and reports the
                // row that was tapped.
                tap.Tapped += (sender, e) =>
                {
                    ClearSelection();
                    row.BackgroundColor = CustomColors.IXVODEXLightBlue;
                    PickerItemSelected?.Invoke(this, item);
                };
                row.GestureRecognizers.Add(tap);
                itemsLayout.Children.Add(row);
                // A separator follows every row, so itemsLayout holds two children per item.
                itemsLayout.Children.Add(new SeparatorView());
            }
        }

        /// <summary>
        /// Only Grid children are reset, so rows turn transparent while the separators keep their
        /// look.
        /// </summary>
        public void ClearSelection()
        {
            foreach (var child in itemsLayout.Children)
            {
                if (child is Grid)
                {
                    child.BackgroundColor = Color.Transparent;
                }
            }
        }
    }
}
