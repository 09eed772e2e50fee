/*
 * Builds a list cell showing one reward as a card, whose content comes entirely from bindings to
 * the item's properties by name. The top part stacks a background image, a half-transparent black
 * layer and the title in an AbsoluteLayout. The bottom row holds a lock icon next to either an
 * "available" grid with a button or an unlock label with a progress bar, picked by the two
 * complementary availability bindings. Tapping anywhere on the card or on either button runs the
 * item's RewardTapped command. When Settings.ContentWidth is set, the card's sizes are worked out
 * from it.
 */
using System;
using System.Linq;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.Services;
using Xamarin.Forms;
using static Xamarin.Forms.VisualElement;
namespace RenraRix
{
    /// <summary>
    /// All child views are built once in the constructor and refreshed only through bindings when
    /// the cell's BindingContext changes.
    /// </summary>
    public class RewardViewCell : ViewCell
    {
         MyLabel lblHeader;
         MyLabel lblUnlockReward;
         MyLabel lblRewardAvailable;

        ProgressBar pbRewards;



        FFImageLoading.Forms.CachedImage imgBackground;
        StackLayout slBlackBG;
        StackLayout slSUDetail;
        StackLayout slRewardsDetail;
        /// <summary>
        /// Column 0 stretches for the status text and column 1 is fixed at 120 units for the
        /// button; it starts hidden until its binding decides.
        /// </summary>
        Grid gridRewardAvailableDetail;
        StackLayout slRewardUnLockDetail;
        MyImage imgLockUnlock;
        Button btnGoToReward;
        CustomShadowFrame frmGoToReward;

        Button btnGoToRewardGreen;
        CustomShadowFrame frmGoToRewardGreen;

        /// <summary>
        /// Attached to the cell's root view so a tap outside the buttons also opens the detail
        /// page.
        /// </summary>
        TapGestureRecognizer tgrRewardDetail;





        /// <summary>
        /// Builds, nests and binds the views in a fixed order; the bindings must refer to property
        /// names the item actually has.
        /// </summary>
        public RewardViewCell()
        {
            lblHeader = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = CustomFonts.H3
            }
            ;
            lblHeader.TextColor = Color.White;
            lblHeader.MaxLines = 3;
            lblHeader.HorizontalOptions = LayoutOptions.Center;
            lblUnlockReward = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontFamily = "Nunito-SemiBold"

            };
            lblUnlockReward.TextColor = CustomColors.IXVODEXLightGrayV19;

            lblRewardAvailable = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontFamily = "Nunito-SemiBold"

            };
            lblRewardAvailable.TextColor = CustomColors.IXVODEXLightGrayV19;


            // Its Progress is bound to RewardProgress, and the control's displayed range is 0 to
            // 1.
            pbRewards = new ProgressBar
            {
              ProgressColor = CustomColors.PrimaryColorHex,
              HorizontalOptions=LayoutOptions.FillAndExpand

         

            };

            // Image is scaled down to its view size, cached for one hour and retried up to 3 times
            // 500 ms apart; AspectFit keeps the whole picture visible on black.
            imgBackground = new FFImageLoading.Forms.CachedImage
            {
                
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                CacheDuration = TimeSpan.FromHours(1),
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                BackgroundColor = Color.Black

            };

            // Laid over the image at half opacity so the white title stays readable on light
            // pictures.
            slBlackBG = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Opacity = .5

            };


            // Holds only the title, with 10 units of side margin, and is laid over the image and
            // the dark layer.
            slSUDetail = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Margin = new Thickness(10, 0, 10, 0)

            };
            slSUDetail.Children.Add(lblHeader);

            slRewardsDetail = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 5,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };




            gridRewardAvailableDetail = new Grid
            {

                ColumnDefinitions ={
                    new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star) },
                    new ColumnDefinition {Width = new GridLength(120) }
                },
                RowDefinitions = {
                    new RowDefinition {Height = new GridLength(1,GridUnitType.Auto) }
                },
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 10,
                IsVisible=false,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                VerticalOptions=LayoutOptions.CenterAndExpand
                            
            };

          

            // Spacing is 0 on Android and 5 elsewhere; visibility is bound below to
            // ShowUnLockRewardAvailability.
            slRewardUnLockDetail = new StackLayout
            {
                Padding=0,
              IsVisible=false,
               Spacing = Device.RuntimePlatform == Device.Android ? 0: 5,
                VerticalOptions=LayoutOptions.Center    
            };

            slRewardUnLockDetail.Children.Add(lblUnlockReward);
            slRewardUnLockDetail.Children.Add(pbRewards);

          

            // 23 by 23 icon whose file name comes from LockUnlockImage.
            imgLockUnlock = new MyImage
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 23,
                WidthRequest=23

            };





            // Primary-colour button, shown through its frame when IsAllReward is true.
            btnGoToReward = new Button
            {
                Text = "Go to reward",
                Style = CustomStyles.SaveButtonStyle,
               TextColor=Color.White,
                BackgroundColor=CustomColors.PrimaryColorHex,
                BorderColor=CustomColors.PrimaryColorHex,
                HeightRequest = CustomStyles.SaveButtonHeight-15,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight-15,
                WidthRequest= CustomStyles.SaveButtonWidth,
                MinimumWidthRequest= CustomStyles.SaveButtonWidth,
                FontSize= CustomFonts.H7,
                Margin=0,
                CornerRadius=4,
                VerticalOptions=LayoutOptions.EndAndExpand
            };

             frmGoToReward = new CustomShadowFrame
            {
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                HasShadow = false,
               
                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                cornerRadius = 0,
              
                ShadowRadius = 3,
                ShadowOpacity = 0.3f,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                VerticalOptions=LayoutOptions.EndAndExpand,
                Padding=0,
                Margin=0,
                CornerRadius=0
            };
         



            // Green button, shown through its frame when IsReedemedReward is true; both frames sit
            // in the same grid cell, so visibility decides which one appears.
            btnGoToRewardGreen = new Button

            {
                Text = "Go to reward",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXGreenColorHex,
                BorderColor = CustomColors.IXVODEXGreenColorHex,
                HeightRequest = CustomStyles.SaveButtonHeight-15,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight-15,
                WidthRequest = CustomStyles.SaveButtonWidth,
                MinimumWidthRequest = CustomStyles.SaveButtonWidth,
                FontSize = CustomFonts.H7,
                Margin = 0,
                CornerRadius = 4,
                VerticalOptions=LayoutOptions.EndAndExpand
            };

            frmGoToRewardGreen = new CustomShadowFrame
            {
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                HasShadow = false,

                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                cornerRadius = 0,

                ShadowRadius = 3,
                ShadowOpacity = 0.3f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = 0,
                Margin = 0,
                CornerRadius = 0
            };


            // The buttons are wrapped in shadow frames, and the frames, not the buttons, carry the
            // visibility bindings.
            frmGoToReward.Content = btnGoToReward;
            frmGoToRewardGreen.Content = btnGoToRewardGreen;
            // Column 0 holds the status text and column 1 stacks both button frames in the same
            // spot.
            gridRewardAvailableDetail.Children.Add(lblRewardAvailable, 0, 0);
            gridRewardAvailableDetail.Children.Add(frmGoToReward, 1, 0);
            gridRewardAvailableDetail.Children.Add(frmGoToRewardGreen, 1, 0);


            // Icon first, then the two panels; the bindings keep one of them hidden.
            slRewardsDetail.Children.Add(imgLockUnlock);
            slRewardsDetail.Children.Add(gridRewardAvailableDetail);
            slRewardsDetail.Children.Add(slRewardUnLockDetail);

            tgrRewardDetail = new TapGestureRecognizer();
            // Command is resolved from the cell's BindingContext, so each card's tap opens its own
            // item.
            tgrRewardDetail.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RewardTapped"));

            // Both buttons run the same RewardTapped command as the card tap.
            btnGoToReward.SetBinding(Button.CommandProperty, new Binding("RewardTapped"));
            btnGoToRewardGreen.SetBinding(Button.CommandProperty, new Binding("RewardTapped"));

            lblHeader.SetBinding(Label.TextProperty, new Binding("Title"));
      
            imgBackground.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("PhotoUrl"));
            lblUnlockReward.SetBinding(Label.TextProperty, new Binding("UnlockRewardText"));
            lblRewardAvailable.SetBinding(Label.TextProperty, new Binding("RewardAvailableText"));

            // These two bindings read complementary properties, so exactly one panel is visible at
            // a time.
            slRewardUnLockDetail.SetBinding(IsVisibleProperty, new Binding("ShowUnLockRewardAvailability"));
            gridRewardAvailableDetail.SetBinding(IsVisibleProperty, new Binding("ShowRewardAvailability"));

            imgLockUnlock.SetBinding(Image.SourceProperty, new Binding("LockUnlockImage"));
            pbRewards.SetBinding(ProgressBar.ProgressProperty, new Binding("RewardProgress"));


            // The frames are toggled instead of the buttons, so a hidden button's shadow frame is
            // hidden too.
            frmGoToReward.SetBinding(IsVisibleProperty, new Binding("IsAllReward"));
            frmGoToRewardGreen.SetBinding(IsVisibleProperty, new Binding("IsReedemedReward"));

            // Children added later are drawn on top, so the order is image, then dark layer, then
            // title.
            AbsoluteLayout alBackground = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Proportional flags with bounds (0,0,1,1) stretch each child over the whole layout.
            AbsoluteLayout.SetLayoutFlags(imgBackground, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(imgBackground, new Rectangle(0, 0, 1, 1));
            alBackground.Children.Add(imgBackground);
            AbsoluteLayout.SetLayoutFlags(slBlackBG, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(slBlackBG, new Rectangle(0, 0, 1, 1));
            alBackground.Children.Add(slBlackBG);
            AbsoluteLayout.SetLayoutFlags(slSUDetail, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(slSUDetail, new Rectangle(0, 0, 1, 1));
            alBackground.Children.Add(slSUDetail);

            // Shadow frame wrapping the image area, stacked above the detail row inside
            // frmBGDetail.
            CustomShadowFrame frmBG = new CustomShadowFrame
            {
                Content = alBackground,
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                HasShadow = false,
                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                cornerRadius = 0,
                ShadowRadius = 3,
                ShadowOpacity = 0.3f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0,
                CornerRadius = 0
            
            };


             // Clips the image area and the detail row together inside a rounded, transparent
             // frame.
             CustomFrame frmBGDetail = new CustomFrame
             {
                 Content = new StackLayout 
                 {
                     Children = {
                           frmBG,
                           slRewardsDetail
                     },
                     Padding=0,
                     Spacing=0
                 }   ,
                 Padding=0,
                 Radius = 7,
                 CornerRadius=0,
                  BackgroundColor = Color.Transparent,
                  HasBorder = false,
                  IsClippedToBounds = true,
                  HasShadow = false,
                  BorderColor=Color.Transparent,

             };

            // Outer frame with a 2-unit margin on Android only.
            CustomShadowFrame frmShadowDetail = new CustomShadowFrame
            {
                Content = frmBGDetail,
                BackgroundColor = Color.White,
                Padding = 0,
                Margin = Device.RuntimePlatform == Device.Android ? 2 : 0,
                CornerRadius = 10,
                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                cornerRadius = 7,
                ShadowRadius = 6,
                ShadowOpacity = 0.6f,
                IsClippedToBounds = true,
                HasShadow = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Root view with 15 units of side margin, 10 on top and 5 at the bottom, around the
            // card.
            StackLayout slDetails = new StackLayout
            {
                Children = {
                    frmShadowDetail
                },
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin=new Thickness(15,10,15,5)
            };

            // Sizes are only fixed when a content width is stored; otherwise the layouts size
            // themselves.
            if (!String.IsNullOrEmpty(Settings.ContentWidth))
            {

                // Height is half the width, e.g. a width of 400 gives 200 high and 400 minus 34,
                // that is 366, wide.
                alBackground.HeightRequest = alBackground.MinimumHeightRequest = Convert.ToDouble(Settings.ContentWidth) * 2 / 4;
                alBackground.WidthRequest = alBackground.MinimumWidthRequest = Convert.ToDouble(Settings.ContentWidth) - 34;

                // With a width of 400 the bar gets 366 minus 70, that is 296, and the card 200
                // plus 70, that is 270 high, leaving room for the detail row.
                pbRewards.WidthRequest = alBackground.WidthRequest - 70;
                frmShadowDetail.HeightRequest = frmShadowDetail.MinimumHeightRequest = alBackground.HeightRequest + 70;
            }



            // The tap recognizer is added to this root, so it covers the whole card.
            this.View = slDetails;
            this.View.GestureRecognizers.Add(tgrRewardDetail);
            // Binds visibility of the whole card to SetVisibility.
            View.SetBinding(VisualElement.IsVisibleProperty, new Binding("SetVisibility"));
        }
    }
}
