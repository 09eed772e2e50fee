/*
 * Makes a bottom sheet. A transparent box fills the grid, and the white card of title and rows
 * sits over it at the bottom. A page fills DataBindings, then calls BindTitle and Bind, and
 * listens to ItemSlected. Closing goes through the current page's ClosePopup, found from the
 * application's main page.
 */
using System;
using System.Collections.Generic;
using RenraRix.ViewModels;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Action list shown over the whole page: an optional title and one row per item of
    /// DataBindings. Bind draws the rows; tapping one raises ItemSlected with its ItemTitle, and
    /// tapping outside the list closes the popup.
    /// </summary>
    public class UtilityPopup : ContentView
    {
        /// <summary>
        /// A public list; edits to it show only after the next call to Bind.
        /// </summary>
        public List<UtilityPopupViewModel> DataBindings = new List<UtilityPopupViewModel>();
        /// <summary>
        /// Gets only the row's ItemTitle, so two rows with the same title cannot be told apart by
        /// the listener.
        /// </summary>
        public EventHandler<string> ItemSlected;

        readonly MyLabel titleLabel;
        readonly StackLayout itemsLayout;

        public UtilityPopup()
        {
            // Hidden until BindTitle gets a non-empty title.
            titleLabel = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Margin = new Thickness(15, 10),
                IsVisible = false
            };
            itemsLayout = new StackLayout { Spacing = 0, Padding = 0 };

            // Added to the grid first, so it lies under the card and catches only the taps that
            // miss the card.
            var outside = new BoxView { Color = Color.Transparent };
            var outsideTap = new TapGestureRecognizer();
            outsideTap.Tapped += (sender, e) =>
            {
                var main = Application.Current.MainPage;
                // With a NavigationPage the popup's host is its CurrentPage; otherwise it is the
                // main page itself.
                var page = (main as NavigationPage)?.CurrentPage ?? main;
                // The ICustomContentPage check comes first and CustomContentPage second; a page
                // that is neither is left open.
                if (page is ICustomContentPage customPage)
                {
                    customPage.ClosePopup();
                }
                else
                {
                    (page as CustomContentPage)?.ClosePopup();
                }
            };
            outside.GestureRecognizers.Add(outsideTap);

            var card = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 10),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { titleLabel, itemsLayout }
            };

            var root = new Grid();
            root.Children.Add(outside);
            root.Children.Add(card);
            Content = root;
        }

        public void BindTitle(string title)
        {
            titleLabel.Text = title;
            titleLabel.IsVisible = !string.IsNullOrEmpty(title);
        }

        /// <summary>
        /// Redraws the rows from DataBindings.
        /// </summary>
        public void Bind()
        {
            // Cleared first so that calling Bind again replaces the rows instead of adding to
            // them; a null list leaves no rows.
            itemsLayout.Children.Clear();
            if (DataBindings == null)
            {
                return;
            }
            foreach (var item in DataBindings)
            {
                var row = new Grid
                {
                    Padding = new Thickness(15, 0),
                    HeightRequest = CustomStyles.EntryHeight,
                    ColumnSpacing = 15,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                row.Children.Add(new MyImage { Source = item.ItemIcon, Aspect = Aspect.AspectFit, HeightRequest = CustomStyles.MyGridIconSize }, 0, 0);
                row.Children.Add(new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, Text = item.ItemTitle }, 1, 0);
                // Copied into a local so each row's handler reports its own title.
                var title = item.ItemTitle;
                var tap = new TapGestureRecognizer();
                // The row tap only raises ItemSlected; it does not close the popup itself.
                tap.Tapped += (sender, e) => ItemSlected?.Invoke(this, title);
                row.GestureRecognizers.Add(tap);
                itemsLayout.Children.Add(row);
                // Each row, the last one included, is followed by a divider.
                itemsLayout.Children.Add(new SeparatorView());
            }
        }
    }
}
