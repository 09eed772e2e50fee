using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    public class RoundCommunityCellView : ContentView
    {
        #region Layout Variables
        public CircleImage IconImage;
        public MyImage iconAdd;
        public CircleImage imageFinder;
        public PancakeView frmAvatar;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the whole view tree once: the avatar image sits inside a round frame, which is
        /// stacked with the add icon and the finder image; an activity indicator is overlaid on
        /// that stack in an absolute layout, and all of it is wrapped in a clipping stack.
        /// </summary>
        public RoundCommunityCellView()
        {
            IconImage = new CircleImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                                Source = CustomImages.DefaultUserImageSource,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Transparent,
                BorderThickness = 0,
                HeightRequest = 75,
                WidthRequest = 75,
                Margin = 0,
                Aspect = Aspect.AspectFit
            };
            // The margins pad the 40x40 icon to 64 wide and 75 tall (17.5 + 40 + 17.5), which
            // matches the 75-unit height of the avatar frame. The icon starts hidden.
            iconAdd = new MyImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                WidthRequest = 40,
                Margin = new Thickness(12, 17.5, 12, 17.5),
                Aspect = Aspect.AspectFit,
                TintColor = CustomColors.BUCSLightGreenColorHex,
                Source = CustomImages.AddButtonImageSource,
                IsVisible = false
            };
            // Starts hidden, so at first only the avatar frame shows in the stack.
            imageFinder = new CircleImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                Source = "whitefindactivity.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 75,
                WidthRequest = 75,
                Margin = 0,
                Aspect = Aspect.AspectFit,
                IsVisible = false
            };
            // CornerRadius is 75 / 2d = 37.5, half the 75-unit size, so the frame is drawn as a
            // circle. The d suffix keeps the division in double; 75 / 2 would give integer 37.
            // IsClippedToBounds crops the child image to that circle.
            frmAvatar = new PancakeView()
            {
                Padding = 0,
                Margin = 0,
                BackgroundColor = Color.White,
                HeightRequest = 75,
                WidthRequest = 75,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                CornerRadius = 75 / 2d,
                IsClippedToBounds = true,
                Border = new Border { Color = CustomColors.LightGrayColor, Thickness = 2 }
            };
            AbsoluteLayout layout = new AbsoluteLayout
            {
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ActivityIndicator indicator = new ActivityIndicator()
            {
                Color = new Color(.5),
            };
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

            // Stacks the avatar frame, add icon and finder image vertically with no spacing, so
            // visible items sit edge to edge.
            StackLayout stackLayout = new StackLayout()
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };
            indicator.BindingContext = IconImage;
            frmAvatar.Content = IconImage;
            stackLayout.Children.Add(frmAvatar);
            stackLayout.Children.Add(iconAdd);
            stackLayout.Children.Add(imageFinder);
            // With the All flag, the bounds (0, 0, 1, 1) are proportions, so the stack fills the
            // whole absolute layout.
            AbsoluteLayout.SetLayoutFlags(stackLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stackLayout, new Rectangle(0, 0, 1, 1));
            layout.Children.Add(stackLayout);
            // Only the position is proportional here: (.5, .5) centres the indicator over the
            // stack, and AutoSize lets it keep its own size.
            AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(indicator, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            // The indicator is added after the stack, so it is drawn on top of the images.
            layout.Children.Add(indicator);
            StackLayout resultLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children =
                {
                    layout
                },
                IsClippedToBounds = true
            };

            Content = resultLayout;
        }
        #endregion 

        #region Methods
        /// <summary>
        /// Drops every cached copy of the current avatar source from FFImageLoading, including
        /// similar entries because the last argument is true. It then clears Source so the view
        /// stops referring to the image.
        /// </summary>
        public void RemoveResources()
        {
            try
            {
                CachedImage.InvalidateCache(IconImage.Source, FFImageLoading.Cache.CacheType.All, true);
                IconImage.Source = null;
            }
            catch (Exception e)
            {
            }
        }
        #endregion 
    }
}
