/*
 * Builds one list row for a signup as a rounded frame holding an AbsoluteLayout. In that layout a
 * cached background image is dimmed by a half-transparent black layer, attending details sit
 * top-left, price, lock and community logo top-right, a favourite control bottom-right, and date,
 * title and location text bottom-left. Text, visibility and most images come from bindings on the
 * cell's BindingContext, so the constructor only builds the tree and wires the paths. A tap
 * anywhere on the row runs that context's SignupTapped command, and the row size follows
 * Settings.ContentWidth when it is set.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Converters;
using RenraRix.Views.Community.SubView;
using Xamarin.Forms;
using static Xamarin.Forms.VisualElement;

namespace RenraRix
{
    public class SignupSubViewCell : ViewCell
    {
        MyLabel lblAttendingHeader;
        MyLabel lblEmptyText;
        MyLabel lblRemainingSpot;
        MyLabel lblSessionDate;
        MyLabel lblDeadlineDate;
        MyLabel lblSUTitleHeader;
        MyLabel lblDistanceAndLocation;
        CachedImage imgSU;
        StackLayout slBlackBG;
        StackLayout slAttengingSpotDetail;
        Grid gridAttengingSpotDetail;
        StackLayout slSUDetail;
        MyImage imgUser;
        MyLabel lblPrice;
        MyImage imgLock;
        CircleImage imgCommunityLogo;
        Frame frmCommunityLogo;
        FavoriteSubView favoriteSubView;
        TapGestureRecognizer tgrSUDetail;
        public static readonly Color textColor = Color.White;
        SignUpNewSubView _model = new SignUpNewSubView();
        public SignupSubViewCell()
        {
            this.lblAttendingHeader = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontSize = CustomFonts.H7,
                TextColor = textColor
            };

            this.lblEmptyText = new MyLabel { Text = " ", Style = CustomStyles.MyLabelStyle, FontSize = CustomFonts.H8, TextColor = textColor };

            this.lblRemainingSpot = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H8,
                TextColor = textColor
            };

            this.lblSessionDate = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H5,
                TextColor = textColor,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontFamily = "Nunito-SemiBold"
            };

            this.lblDeadlineDate = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H5,
                TextColor = textColor,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines=5,
                FontFamily = "Nunito-SemiBold"
            };

            this.lblSUTitleHeader = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                TextColor = textColor,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = CustomFonts.H1
            };

            this.lblDistanceAndLocation = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H8,
                TextColor = textColor,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontFamily = "Nunito-SemiBold"
            };
            // Loads at most one row-sized bitmap thanks to DownsampleToViewSize, keeps it cached
            // for an hour, and retries a failed load three times with 500 ms between tries. Source
            // starts as a sample image, and the BackgroundImagesource binding further down also
            // targets SourceProperty.
            this.imgSU = new CachedImage
            {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromHours(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                Source = CustomImages.sample_signupImageSource
            };

            // Covers the whole image at 50% opacity so the white text drawn above it stays
            // readable on light pictures.
            this.slBlackBG = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };

            this.slAttengingSpotDetail = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // Two columns, a fixed 25-unit column for the user icon and a star column for the
            // attending text, in a single 30-unit row.
            this.gridAttengingSpotDetail = new Grid
            {
                ColumnDefinitions =
                {
                new ColumnDefinition { Width = new GridLength( 25 , GridUnitType.Absolute)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30,GridUnitType.Absolute)}
                },
                Padding = 0,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Items get 3 units of spacing on iOS and none on other platforms.
            this.slSUDetail = new StackLayout
            {
                Padding = 0,
                Spacing = Device.RuntimePlatform == Device.iOS ? 3 : 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

			this.imgUser = new MyImage
			{
                TintColor = textColor,
				Source = CustomImages.user_rightImgSource,
				VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
			};
            this.lblPrice = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H5,
                TextColor = textColor,
                FontFamily = "Nunito-SemiBold",
            };

            this.imgLock = new MyImage
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                Source = CustomImages.LockBlackImgSource,
                TintColor = textColor
            };

            imgCommunityLogo = new CircleImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                WidthRequest = 30,
            };
            // A 40x40 frame with corner radius 20 clips to a circle around the 30x30 logo. It
            // starts hidden, and the ShowCommunityLogo binding decides when it shows.
            frmCommunityLogo = new Frame
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 20,
                HasShadow = false,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 40,
                WidthRequest = 40,
                IsVisible = false,
                Content = imgCommunityLogo
            };
            favoriteSubView = new FavoriteSubView { HasWhiteTitnColor=true };
            tgrSUDetail = new TapGestureRecognizer();
            // The command is resolved by path on the row's BindingContext, so each row invokes its
            // own item's SignupTapped.
            tgrSUDetail.SetBinding(TapGestureRecognizer.CommandProperty, "SignupTapped");
            lblAttendingHeader.SetBinding(Label.TextProperty, new Binding("AttendingCount"));
            lblRemainingSpot.SetBinding(Label.TextProperty, new Binding("RemainingSport"));
            lblPrice.SetBinding(Label.TextProperty, new Binding("PriceWithCurrency"));
            lblSessionDate.SetBinding(Label.TextProperty, new Binding("GroupPlayDate"));
            lblDeadlineDate.SetBinding(Label.TextProperty, new Binding("DeadLineTime"));
            lblDeadlineDate.SetBinding(IsVisibleProperty, new Binding("DeadLineTimeVisibility"));
            lblSUTitleHeader.SetBinding(Label.TextProperty, new Binding("Title"));
            lblDistanceAndLocation.SetBinding(Label.TextProperty, new Binding("DistanceAndLocation"));
            imgSU.SetBinding(CachedImage.SourceProperty, new Binding("BackgroundImagesource"));
            slAttengingSpotDetail.Children.Add(lblAttendingHeader);
            // The remaining line shows only when IsRemainingSport is true, independent of the
            // attending header above it.
            lblRemainingSpot.SetBinding(IsVisibleProperty, new Binding("IsRemainingSport"));
            slAttengingSpotDetail.Children.Add(lblRemainingSpot);
            gridAttengingSpotDetail.Children.Add(imgUser, 0, 0);
            gridAttengingSpotDetail.Children.Add(slAttengingSpotDetail, 1, 0);
            // The icon and the text stack share the ShowAttending binding, so they are shown or
            // hidden together.
            imgUser.SetBinding(IsVisibleProperty, new Binding("ShowAttending"));
            slAttengingSpotDetail.SetBinding(IsVisibleProperty, new Binding("ShowAttending"));
            frmCommunityLogo.SetBinding(IsVisibleProperty, new Binding("ShowCommunityLogo"));
            this.imgCommunityLogo.SetBinding(Image.SourceProperty, new Binding("CommunityLogoURL"));

            slSUDetail.Children.Add(lblSessionDate);
            slSUDetail.Children.Add(lblDeadlineDate);
            slSUDetail.Children.Add(lblSUTitleHeader);
            slSUDetail.Children.Add(lblDistanceAndLocation);

            // HeightRequest 40 matches the logo frame's height, so the row keeps the same height
            // whether or not the logo is visible.
            var stkPrice = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    lblPrice, imgLock, frmCommunityLogo
                },
                HeightRequest=40
            };
            imgLock.SetBinding(IsVisibleProperty, new Binding("CanNotOpenItem"));
            // IsMembership is passed through InverseBoolConverter before it drives the favourite
            // control's visibility.
            favoriteSubView.SetBinding(IsVisibleProperty, "IsMembership", converter: new InverseBoolConverter());
            favoriteSubView.SetBinding(FavoriteSubView.ManuallyFavoriteInputProperty, "ManuallyFavoriteInput");
            favoriteSubView.SetBinding(FavoriteSubView.IsFavProperty, "IsFav");
            // Children added later are drawn on top of earlier ones, so the order below sets the
            // stacking: image, dark layer, favourite control, attending grid, price row, then
            // detail text.
            var absoluteLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // With AbsoluteLayoutFlags.All the bounds (0, 0, 1, 1) are fractions of the layout, so
            // the image fills it completely at any row size.
            AbsoluteLayout.SetLayoutFlags(this.imgSU,
                  AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this.imgSU,
                      new Rectangle(0, 0, 1, 1));
            absoluteLayout.Children.Add(this.imgSU);

            AbsoluteLayout.SetLayoutFlags(slBlackBG,
                  AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(slBlackBG,
                      new Rectangle(0, 0, 1, 1));
            absoluteLayout.Children.Add(this.slBlackBG);

            // With PositionProportional only x and y are fractions and the size is AutoSize. A
            // proportional x places the child at (layoutWidth - childWidth) * x. For a 366-wide
            // layout and a 40-wide control that is 326 * 0.98 = 319.48, which keeps it just inside
            // the right edge.
            AbsoluteLayout.SetLayoutFlags(this.favoriteSubView,
                  AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(this.favoriteSubView,
                      new Rectangle(0.98, 0.95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayout.Children.Add(favoriteSubView);


            // Proportional (0.1, 0.1) puts the attending grid near the top-left corner.
            AbsoluteLayout.SetLayoutFlags(gridAttengingSpotDetail,
                  AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(gridAttengingSpotDetail,
                      new Rectangle(0.1, 0.1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayout.Children.Add(this.gridAttengingSpotDetail);


            AbsoluteLayout.SetLayoutFlags(stkPrice,
                AbsoluteLayoutFlags.PositionProportional);
            // Proportional (0.95, 0.07) puts the price row near the top-right corner.
            AbsoluteLayout.SetLayoutBounds(stkPrice,
                      new Rectangle(0.95, 0.07, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayout.Children.Add(stkPrice);


            AbsoluteLayout.SetLayoutFlags(this.slSUDetail,
                      AbsoluteLayoutFlags.PositionProportional);
            // Width is a fixed 260 units while the height is AutoSize. The title, session and
            // location labels tail-truncate within that width, and the deadline label wraps up to
            // five lines before truncating.
            AbsoluteLayout.SetLayoutBounds(this.slSUDetail,
                new Rectangle(0.15, 0.9, Convert.ToDouble(260), AbsoluteLayout.AutoSize));
            absoluteLayout.Children.Add(this.slSUDetail);

            // The 17-unit bottom margin leaves the gap between consecutive rows inside the list.
            var Contents = new CustomFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 0,
                CornerRadius = 10f,
                Radius = 10,
                Margin = new Thickness(0, 0, 0, 17),
                Content = absoluteLayout
            };

            // Without a ContentWidth setting no size requests are made, and the frame falls back
            // to its fill options.
            if (RenraRix.Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
            {
                // Height is 45% of the content width. For ContentWidth 400 this gives 400 * 4.5 /
                // 10 = 180, and the next line gives a width of 400 - 34 = 366. Setting both the
                // request and the minimum keeps the row from shrinking below that size.
                Contents.HeightRequest = Contents.MinimumHeightRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) * 4.5 / 10;
                Contents.WidthRequest = Contents.MinimumWidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) - 34;
            }

            View = Contents;
            // The recognizer is attached to the outer frame, so taps on any part of the row,
            // including the image and the overlays, fire SignupTapped.
            View.GestureRecognizers.Add(tgrSUDetail);
        }

        /// <summary>
        /// Only calls the base implementation. All bindings are already set in the constructor and
        /// follow the new context on their own.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
