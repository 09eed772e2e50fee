/*
 * Builds a profile-style banner in an AbsoluteLayout: a coloured strip and a cached banner image
 * share the top 70% of the height, and a rounded avatar frame is centred at the bottom. Callers
 * fill it through updateBannerImage and learn through the Success event when the banner picture
 * has loaded. RemoveResources purges both pictures from the FFImageLoading caches and clears their
 * sources. UpdateBannerBG hides the coloured strip.
 */
using System;
using FFImageLoading;
using FFImageLoading.Forms;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    public class NetworkBanner : ContentView
    {
        public CachedImage imgBanner;
        MyImage imgAvatar;
        AbsoluteLayout peakLayout;
        /// <summary>
        /// Raised with true each time imgBanner finishes loading a picture; ImgBanner_Success
        /// forwards the image's own Success event here.
        /// </summary>
        public event EventHandler<bool> Success;
        PancakeView frmAvatar;
        StackLayout slBanner;
        public NetworkBanner(bool isFromCommunityHome = false, string communityName = "")
        {
            try
            {
                imgBanner = new CachedImage()
                {
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 160,
                    MinimumHeightRequest = 160,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                imgAvatar = new MyImage()
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                peakLayout = new AbsoluteLayout
                {
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                frmAvatar = new PancakeView()
                {
                    Padding = 0,
                    Margin = 0,
                    BackgroundColor = CustomColors.CustomLightSkinColor,
                    IsClippedToBounds = true,
                };
                slBanner = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    HeightRequest = 160,
                    MinimumHeightRequest = 160,
                };
                // The avatar is sized from Settings.ContentWidth; when that setting is empty the
                // frame gets no explicit size and sizes to its content.
                if (string.IsNullOrEmpty(Settings.ContentWidth) == false)
                {
                    // The parsed double is truncated, so a stored "400.7" becomes 400.
                    var ContentWidth = (int)Convert.ToDouble(Settings.ContentWidth);
                    // Example: ContentWidth 401 gives 401 / 2.5 = 160.4 for both sides; (int)160.4
                    // / 2 is integer division and gives a corner radius of 80, half the side,
                    // which makes the frame round.
                    var cornerRectSize = (double)ContentWidth / 2.5;
                    frmAvatar.HeightRequest = frmAvatar.WidthRequest =
                                        frmAvatar.MinimumHeightRequest = frmAvatar.MinimumWidthRequest = cornerRectSize;
                    frmAvatar.CornerRadius = (int)cornerRectSize / 2;

                }
                frmAvatar.Content = imgAvatar;

                // slBanner spans the full width and the top 70% of the height, in proportional
                // units.
                AbsoluteLayout.SetLayoutFlags(slBanner, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(slBanner, new Rectangle(0, 0, 1, 0.7));
                peakLayout.Children.Add(slBanner);

                // imgBanner has the same bounds and is added after slBanner, so it draws on top;
                // the strip's colour shows only where the picture is missing or transparent.
                AbsoluteLayout.SetLayoutFlags(imgBanner, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(imgBanner, new Rectangle(0, 0, 1, 0.7));
                peakLayout.Children.Add(imgBanner);

                // Only the position is proportional: (0.5, 1) centres the avatar horizontally and
                // puts its bottom edge on the layout's bottom, while AutoSize keeps the size set
                // from ContentWidth.
                AbsoluteLayout.SetLayoutFlags(frmAvatar, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(frmAvatar, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                peakLayout.Children.Add(frmAvatar);

                this.Content = peakLayout;



                imgBanner.Success += ImgBanner_Success;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The IsNotNull check skips the call when nothing has subscribed to Success; any exception
        /// thrown by a subscriber is caught here.
        /// </summary>
        private void ImgBanner_Success(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            try
            {
                if (Success.IsNotNull())
                {
                    Success(this, true);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Pairs with updateBannerImage: drops both pictures from every FFImageLoading cache type
        /// and detaches them from the views.
        /// </summary>
        public void RemoveResources()
        {
            try
            {
                // The cached pictures are invalidated while the sources still name them, and only
                // then cleared.
                CachedImage.InvalidateCache(imgBanner.Source, FFImageLoading.Cache.CacheType.All, true);
                CachedImage.InvalidateCache(imgAvatar.Source, FFImageLoading.Cache.CacheType.All, true);
                imgBanner.Source = null;
                imgAvatar.Source = null;
            }
            catch (Exception ex)
            {

            }
        }


        public void updateSize(double tmpwidth)
        {
        }

        /// <summary>
        /// Each argument is applied only when it has a value, so a null or empty one keeps what is
        /// already shown. new Uri throws for relative or malformed URLs, and nothing here catches
        /// that.
        /// </summary>
        public void updateBannerImage(string bannerUrl, string AvatarUrl, string BGColor)
        {
            if (AvatarUrl.IsNotNullOrEmpty())
            {
                imgAvatar.Source = ImageSource.FromUri(new Uri(AvatarUrl));
            }
            if (bannerUrl.IsNotNullOrEmpty())
            {
                imgBanner.Source = ImageSource.FromUri(new Uri(bannerUrl));
            }

            // With a colour string such as "#3366CC", the strip and the avatar frame get the same
            // background, and the frame also gets a 2-unit border in the light skin colour.
            if (BGColor.IsNotNullAndEmpty())
            {
                slBanner.BackgroundColor = frmAvatar.BackgroundColor = Color.FromHex(BGColor);
                frmAvatar.Border = new Border
                {
                    Color = CustomColors.CustomLightSkinColor,
                    Thickness = 2,
                };
            }


        }

        /// <summary>
        /// Hides the coloured strip and leaves imgBanner and the avatar where they are.
        /// </summary>
        public void UpdateBannerBG()
        {
            slBanner.IsVisible = false;
        }


    }
}
