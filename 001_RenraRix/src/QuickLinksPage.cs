/*
 * Builds a page that lists the supplied quick links as tappable rows under a platform-specific
 * "Quick Links" title, with the shared header and a short divider line above a scroll view. The
 * constructor assembles the fixed layout, hands it to PageContent and calls UpdateContent.
 * LoadQuickLinks then fills the quickLinksSL stack, which already sits inside the scroll view.
 * Each row shows a link icon and the link text, and tapping it pushes a HyperinkURLView for that
 * link's Url onto the main page's navigation stack.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common.Models.Community;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class QuickLinksPage : CustomContentPage
    {
        HeaderView MyHeader;
        StackLayout quickLinksSL;
        /// <summary>
        /// Holds the caller's list itself, so the rows reflect its contents at the moment
        /// LoadQuickLinks runs; later changes to the list are not drawn.
        /// </summary>
        List<QuickLink> quickLinks;

        public QuickLinksPage(List<QuickLink> quickLinks)
        {
            MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
            quickLinksSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0
            };

            this.quickLinks = new List<QuickLink>();
            this.quickLinks = quickLinks;
            var lineBoxView = new BoxView
            {
                Margin = new Thickness(0, 25, 0, 10),
                BackgroundColor = CustomColors.NetworkQuickLinksHeaderLabelColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 3,
                WidthRequest = 60
            };

            // Only one of the two titles is visible: this one on Android, titleLabel1 on iOS; on
            // any other platform neither shows.
            var titleLabel = new MyLabel
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                Text = "Quick Links",
                TextColor = CustomColors.NetworkQuickLinksHeaderLabelColor,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 5, 0, 5),
                IsVisible = DeviceInfo.Platform == DevicePlatform.Android ? true : false
            };

            var titleLabel1 = new MyHelveticaLabel
            {
                Text = "Quick Links",
                Style = CustomStyles.CreateCommunityLabelStyle,
                TextColor = CustomColors.NetworkQuickLinksHeaderLabelColor,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 5, 0, 5),
                IsVisible = DeviceInfo.Platform == DevicePlatform.iOS ? true : false
            };

            // Only the title and the link rows scroll; the header and divider stay fixed above
            // them because they sit outside the scroll view in contentLayout.
            var scrollView = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children = { titleLabel, titleLabel1, this.quickLinksSL },
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.Fill
                },
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = CustomColors.NetworkBackgroundColor
            };

            var contentLayout = new StackLayout
            {
                Children = { MyHeader, lineBoxView, scrollView },
                Spacing = 0,
                BackgroundColor = CustomColors.NetworkBackgroundColor
            };

            this.PageContent = contentLayout;
            UpdateContent();

            // Runs after PageContent is set, so the rows are added to a stack already placed in
            // the page.
            LoadQuickLinks();
        }

        void LoadQuickLinks()
        {
            // When this check fails nothing is added, and the page shows only the title under the
            // header.
            if (quickLinks.IsNotNullAndEmpty())
            {
                foreach (QuickLink quickLink in quickLinks)
                {
                    // The icon column is fixed at 50 and the label takes the rest: on a 360-wide
                    // row, 360 − 40 padding − 50 − 20 spacing leaves 250 for the text.
                    Grid gridE = new Grid
                    {
                        ColumnDefinitions = {
                                                                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute)},
                                                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                                                    },
                        ColumnSpacing = 20,
                        Padding = new Thickness(20, 5, 20, 5)
                    };

                    var quickLinkImage = new MyImage
                    {
                        Source = CustomImages.Tra_LinkIconImageSource,
                        TintColor = CustomColors.NetworkQuickLinksHeaderLabelColor,
                        WidthRequest = 30,
                        HeightRequest = 30,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    };

                    var quickLinkLabel = new MyLabel
                    {
                        Style = CustomStyles.MyLabelStyle,
                        TextColor = CustomColors.NetworkQuickLinksLabelColor,
                        FontSize = CustomFonts.H3,
                        Text = quickLink.Text,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    var quickLinkTapGestureRecognizer = new TapGestureRecognizer();
                    // The foreach variable is a fresh variable on each iteration, so every handler
                    // opens its own row's Url. Any exception from the push is caught and
                    // discarded, leaving the page as it was.
                    quickLinkTapGestureRecognizer.Tapped += async (sender, e) =>
                    {
                        try
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(quickLink.Url, false, true, false));
                        }
                        catch (Exception)
                        {
                        }
                    };
                    quickLinkLabel.GestureRecognizers.Add(quickLinkTapGestureRecognizer);
                    gridE.Children.Add(quickLinkImage, 0, 0);
                    gridE.Children.Add(quickLinkLabel, 1, 0);
                    // The same recognizer is attached to the label and to the whole row grid, so
                    // both targets raise the one handler above.
                    gridE.GestureRecognizers.Add(quickLinkTapGestureRecognizer);

                    this.quickLinksSL.Children.Add(gridE);
                }
            }
        }
    }
}
