/*
 * Shows a card with a map marker's details, and a close cross below it. The constructor builds the
 * layout once: a logo beside name and address, a description row that starts empty, and an
 * optional "More detail" label, all inside a bordered frame. LodaData then fills the card from a
 * MapMarkerDetail and keeps that item as CurrentActivity. A tap on the frame passes the kept item
 * to ActivityDetailHandler, so LodaData must run first or subscribers get null. The cross clears
 * the logo and asks the current page to close its popup.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.WebViewRenderer;
using Unity;
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using RenraRix.ViewModels.PopupLayoutModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;
using Color = Xamarin.Forms.Color;
using Application = Xamarin.Forms.Application;

namespace RenraRix
{
    public class MapDetailsView : ContentView
    {
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Public so callers can reach the logo image directly. It is cleared on close, so a
        /// reopened card does not briefly show the previous picture.
        /// </summary>
        public Image activityLogo = new Image
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 90,
            HeightRequest = 90,
            Margin = 5
        };
        /// <summary>
        /// Wraps the logo so it can sit as one child in the horizontal name row beside detailSL.
        /// </summary>
        StackLayout activityLogoSL = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
            Padding = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        StackLayout acticityNameSL = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            Padding = 0
        };
        /// <summary>
        /// Starts with no children. LodaData adds descriptionLabel only when a description is
        /// present, so a card without one has no empty margin row.
        /// </summary>
        StackLayout acticityDesSL = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
            Padding = 0,
            VerticalOptions = LayoutOptions.Fill
        };
        /// <summary>
        /// Holds the name above the address, to the right of the logo.
        /// </summary>
        StackLayout detailSL = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Spacing = 5,
            Padding = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        MyLabel nameLabel = new MyLabel
        {
            Style = CustomStyles.MyHeaderLabelStyle,
            FontSize = CustomFonts.H5,
            VerticalOptions = LayoutOptions.Start,
            VerticalTextAlignment = TextAlignment.Start
        };
        MyLabelWithUnderLine moreDetailLabel = new MyLabelWithUnderLine
        {
            Text = "More detail",
            Style=CustomStyles.MyHeaderLabelStyle,
            HorizontalTextAlignment = TextAlignment.Center
        };
        MyLabel locationLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            VerticalTextAlignment = TextAlignment.Start,
            FontSize = CustomFonts.H6
        };
        MyLabel descriptionLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            VerticalTextAlignment = TextAlignment.Start,
            Margin = 5
        };
        MyImage locationImage = new MyImage
        {
            Source = CustomImages.LocationImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
            HorizontalOptions = LayoutOptions.Start
        };
        /// <summary>
        /// The size is tied to the search view height, minus 10, and the top margin spaces it out
        /// from the card above.
        /// </summary>
        MyImage closeImage = new MyImage
        {
            Source = CustomImages.BlackCrossImageSource,
            HeightRequest = CustomStyles.SearchViewHeight-10,
            WidthRequest = CustomStyles.SearchViewHeight-10,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Margin = new Thickness(0,20,0,0),
            TintColor = Color.Black
        };

        StackLayout locationSL = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 5,
            Padding = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        /// <summary>
        /// Raised with this view as the sender and the stored CurrentActivity as the argument. Any
        /// exception a subscriber throws is caught in ActivityDetailTGR_Tapped and not passed on.
        /// </summary>
        public EventHandler<MapMarkerDetail> ActivityDetailHandler { get; set; }
        /// <summary>
        /// Stays null until LodaData runs, and keeps the last loaded item across later calls.
        /// </summary>
        MapMarkerDetail CurrentActivity { get; set; }
        TorraDexTypeItem Model { get; set; }
        /// <summary>
        /// Kept as a field so the constructor can attach ActivityDetailTGR_Tapped before the
        /// recognizer is added to the frame.
        /// </summary>
        TapGestureRecognizer activityDetailTGR = new TapGestureRecognizer();
        FinderBase FinderSettings { get; set; }
        /// <summary>
        /// showMoredetail only hides or shows the "More detail" label. The whole frame still
        /// responds to taps in both cases.
        /// </summary>
        public MapDetailsView(bool showMoredetail = true)
        {
            try
            {
                activityDetailTGR.Tapped += ActivityDetailTGR_Tapped;
                activityLogoSL.Children.Add(activityLogo);
                moreDetailLabel.IsVisible = showMoredetail;

                var closeTGR = new TapGestureRecognizer();
                // Casts MainPage to NavigationPage and its CurrentPage to CustomContentPage. This
                // works only when the view is shown from such a page inside a navigation page.
                closeTGR.Tapped += (object sender, EventArgs e) =>
                {
                    activityLogo.Source = null;
                    (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ClosePopup();
                };

                detailSL.Children.Add(nameLabel);
                detailSL.Children.Add(locationLabel);

                acticityNameSL.Children.Add(activityLogoSL);
                acticityNameSL.Children.Add( detailSL);

                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Padding = 0,
                    Children = { acticityNameSL,acticityDesSL, moreDetailLabel }
                };

                // Holds the logo row, the description row and the "More detail" label. The tap
                // recognizer goes on this frame only.
                var mainFrame = new CustomFrameBorder
                {
                    Content = stackLayout,
                    Padding = 10,
                    BackgroundColor = Color.White,
                    BorderWidth = 1,
                    Radius = 5,
                    VerticalOptions = LayoutOptions.Fill
                };
                mainFrame.GestureRecognizers.Add(activityDetailTGR);

                // The cross sits outside mainFrame, as its sibling in MainInnerStackLayout.
                // Tapping it closes the card without raising ActivityDetailHandler.
                closeImage.GestureRecognizers.Add(closeTGR);
                var MainInnerStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Padding = 0,
                    Children = { mainFrame, closeImage },
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Transparent,
                    Margin = 0
                };
                // The transparent outer frame, aligned EndAndExpand, pushes the card and cross
                // toward the bottom of the space the popup gives them.
                var outerContentView = new ContentView
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 10,
                    Content = new Frame
                    {
                        Content = MainInnerStackLayout,
                        OutlineColor = Color.Transparent,
                        BackgroundColor = Color.Transparent,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        HasShadow = false,
                        Padding = 10
                    }
                };
                this.Content = outerContentView;

            }
            catch (Exception)
            {
                // If building the layout fails, the card clears its logo and closes the popup, in
                // the same way the cross does.
                activityLogo.Source = null;
                (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ClosePopup();

            }
        }
        /// <summary>
        /// A MapMarkerDetail without a PictureUrl keeps whatever logo was set before, since the
        /// source is only replaced, never cleared, here. A non-empty PictureUrl that is not an
        /// absolute URI makes new Uri throw, and this method does not catch it. The FinderSettings
        /// parameter is not used in the body.
        /// </summary>
        public void LodaData( MapMarkerDetail item, FinderBase FinderSettings)
        {
            CurrentActivity = item;
            this.nameLabel.Text = item.Name;
            this.locationLabel.Text = item.Address;
            if (item.PictureUrl.IsNotNullOrEmpty())
            {
                activityLogo.Source = Xamarin.Forms.ImageSource.FromUri(new Uri(item.PictureUrl));
            }
            descriptionLabel.Text = item.Description;
            // A call with a description adds descriptionLabel to the row only when it is not
            // already there, so repeated calls on the same card keep a single label.
            if (descriptionLabel.Text.IsNotNullOrEmpty() && !acticityDesSL.Children.Contains(descriptionLabel)) { acticityDesSL.Children.Add(descriptionLabel); }
        }

        private void ActivityDetailTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                ActivityDetailHandler?.Invoke(this, CurrentActivity);
            }
            catch (Exception)
            {
            }
        }
    }
}
