/*
 * Builds a white footer bar of three equal columns, each an icon wrapped in a tappable cell that
 * runs one navigation action. The home column overlays a badge showing the unread count from
 * Settings; updateNotification re-reads that value and is called once by the constructor. Nothing
 * here watches the setting, so it must be called again to show a later change. Navigation goes
 * through the page given to the constructor, or through the application's main page when none was
 * given. With the finder enabled, search replaces the main page instead of pushing onto it.
 */
using System;
using RenraRix.Common;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Bottom bar of the signed-in pages: Home opens the feed, Search opens the activity finder (or
    /// the community search when the finder is off) and the profile icon opens the menu. A page
    /// tints the icon of the section it belongs to; the home icon carries the unread count.
    /// </summary>
    public class FooterView : ContentView
    {
        public MyImage iconHome;
        public MyImage iconSearch;
        public MyImage iconProfile;

        readonly Page page;
        readonly MyLabel unreadLabel;
        readonly Frame unreadBadge;

        /// <summary>
        /// No page means navigation falls back to the main page, and width -1 leaves WidthRequest
        /// unset.
        /// </summary>
        public FooterView() : this(null, FooterNavigation.Common, -1)
        {
        }

        public FooterView(Page page, FooterNavigation navigation, double width)
        {
            this.page = page;
            iconHome = Icon(CustomImages.HomeIconImageSource);
            iconSearch = Icon(CustomImages.SearchIconImageSource);
            iconProfile = Icon("footer_setting.png");

            unreadLabel = new MyLabel
            {
                FontSize = CustomFonts.H9,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            unreadBadge = new Frame
            {
                Padding = new Thickness(4, 0),
                CornerRadius = 8,
                HasShadow = false,
                HeightRequest = 16,
                MinimumWidthRequest = 16,
                BackgroundColor = CustomColors.CustomRedHex,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Content = unreadLabel
            };

            // Three star columns split whatever width the footer gets into equal thirds.
            var grid = new Grid
            {
                HeightRequest = CustomStyles.FooterGridHeight,
                ColumnSpacing = 0,
                Padding = new Thickness(0, 8),
                BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            // Icon and badge share one 40-wide cell, so the badge's End/Start options place it
            // over the icon's top-right corner.
            var homeCell = new Grid { WidthRequest = 40, HorizontalOptions = LayoutOptions.Center };
            homeCell.Children.Add(iconHome);
            homeCell.Children.Add(unreadBadge);
            grid.Children.Add(Button(homeCell, OpenHome), 0, 0);
            grid.Children.Add(Button(iconSearch, OpenSearch), 1, 0);
            grid.Children.Add(Button(iconProfile, OpenMenu), 2, 0);

            // Only a positive width is applied; -1 or 0 leave the width to FillAndExpand.
            if (width > 0)
            {
                WidthRequest = width;
            }
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                Children = { new SeparatorView(), grid }
            };
            // Sets the badge from the current setting so it is correct on first display.
            updateNotification();
        }

        /// <summary>
        /// Shows the stored unread count on the home icon, or hides it at zero.
        /// </summary>
        public void updateNotification()
        {
            var count = Settings.UnReadNotification;
            // Example: 5 shows "5", 150 shows "99+"; the text is set even when the badge ends up
            // hidden.
            unreadLabel.Text = count > 99 ? "99+" : count.ToString();
            // Zero or a negative count hides the badge.
            unreadBadge.IsVisible = count > 0;
        }

        static MyImage Icon(ImageSource source)
        {
            return new MyImage
            {
                Source = source,
                Aspect = Aspect.AspectFit,
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        static View Button(View icon, Action action)
        {
            var cell = new ContentView { Content = icon, BackgroundColor = Color.Transparent };
            var tap = new TapGestureRecognizer();
            // The lambda runs the given action on every tap of the cell, whatever it holds.
            tap.Tapped += (sender, e) => action();
            cell.GestureRecognizers.Add(tap);
            return cell;
        }

        INavigation Navigation()
        {
            // A null page, as with the parameterless constructor, falls back to the main page's
            // navigation.
            return page?.Navigation ?? Application.Current.MainPage.Navigation;
        }

        void OpenHome()
        {
            MethodExtensions.OpenNetworkCommunityHome(true, "", null);
        }

        async void OpenSearch()
        {
            try
            {
                if (ApplicationConfiguration.ShowSynorexFinderApp)
                {
                    // This discards the current navigation stack and starts a new one rooted at
                    // the finder page.
                    Application.Current.MainPage = new NavigationPage(new BEActivityFinderHomePage())
                    {
                        BarTextColor = MethodExtensions.StatusBarTextColor
                    };
                }
                else
                {
                    // Otherwise the search page is pushed onto the existing stack, so Back returns
                    // to the current page.
                    await Navigation().PushAsync(new CommunitySearchListPage());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are caught here because async void methods have no caller to observe
                // them.
                ExceptionHelper.CommanException(ex);
            }
        }

        async void OpenMenu()
        {
            try
            {
                await Navigation().PushAsync(new MenuListPage());
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
