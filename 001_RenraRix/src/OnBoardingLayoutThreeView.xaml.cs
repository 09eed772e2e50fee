/*
 * Builds another onboarding carousel page in code with the same structure as the other layouts: a
 * full-size background image bound to ImageUrl, a logo near the top, and a header and subheader
 * bound to the CarouselModel in the inherited BindingContext. Here the header stack sits at a
 * fixed proportional Y of 0.29 on every platform and idiom. The subheader uses a medium label
 * style at a smaller font size. Binding-context changes cache the model, and size allocation keeps
 * the root layout's requested width equal to the allocated width.
 */
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix
{
    public class OnBoardingLayoutThreeView : ContentView
    {
        /// <summary>
        /// Holds the BindingContext cast to CarouselModel; it is null when the context is absent or
        /// of another type.
        /// </summary>
        CarouselModel context = null;
        public AbsoluteLayout View;
        Image LogoImage;

        public OnBoardingLayoutThreeView()
        {
            View = new AbsoluteLayout();

            LogoImage = new Image() { Source = CustomImages.RALRINORLogoBlackImageSource, HorizontalOptions = LayoutOptions.Start, HeightRequest = CustomStyles.RALRINORLogoImageSize, WidthRequest = CustomStyles.RALRINORLogoImageSize };
            var OnBoardImage = new Image() { Style = CustomStyles.IntroductionImageStyle };
            // The path is a plain string, so a mismatch with the model's property name leaves the
            // image empty and raises no error.
            OnBoardImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));

            // On iOS the top padding is 15 when the device service reports a notch and 25
            // otherwise, and it is always 25 elsewhere. The left padding of 20 aligns the logo
            // with the header stack.
            var LogoImageGrid = new Grid()
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(CustomStyles.HeaderButtonGridWidth, GridUnitType.Absolute) },
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                    },
                Style = CustomStyles.HeaderBarGridStyle,
                BackgroundColor = Color.Transparent,
                Padding = Device.RuntimePlatform == "iOS"
                    ?
                    (DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(20, 15, 0, 0) : new Thickness(20, 25, 0, 0))
                    :
                    new Thickness(20, 25, 0, 0),
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            LogoImageGrid.Children.Add(LogoImage, 0, 0);

            // Both labels take their text color from FgColor, so the header and subheader always
            // share one color.
            var HeaderLabel1 = new MyLabel() { Style = CustomStyles.RALRINORBoldLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.RALRINORCarouselHeaderFontSize };
            HeaderLabel1.SetBinding(Label.TextProperty, nameof(CarouselModel.Header));
            HeaderLabel1.SetBinding(Label.TextColorProperty, nameof(CarouselModel.FgColor));


            var HeaderLabel2 = new MyLabel() { Style = CustomStyles.RALRINORCaruoselMediumLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.RALRINORFontSize14 };
            HeaderLabel2.SetBinding(Label.TextProperty, nameof(CarouselModel.SubHeader));
            HeaderLabel2.SetBinding(Label.TextColorProperty, nameof(CarouselModel.FgColor));


            // The gap between the two lines is 8 on iOS and 5 elsewhere.
            var HeaderLabelStackLayout = new StackLayout()
            {
                Spacing = Device.RuntimePlatform == "iOS" ? 8 : 5,
                Children = { HeaderLabel1, HeaderLabel2 },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(20, 0, 0, 0)
            };

            AbsoluteLayout.SetLayoutFlags(OnBoardImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(OnBoardImage, new Rectangle(0, 0, 1, 1));
            // A Y of 0.29 with a height of 0.1 puts the stack's top at (H - 0.1H) * 0.29. On a
            // 1000-unit layout that is 900 * 0.29 = 261.
            AbsoluteLayout.SetLayoutBounds(HeaderLabelStackLayout, new Rectangle(0, 0.29, 1, 0.1f));
            AbsoluteLayout.SetLayoutFlags(HeaderLabelStackLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(LogoImageGrid, new Rectangle(0, 0.01f, 1, 0.1f));
            AbsoluteLayout.SetLayoutFlags(LogoImageGrid, AbsoluteLayoutFlags.All);
            // The background is added first so that the logo grid and headers draw above it.
            View.Children.Add(OnBoardImage);
            View.Children.Add(LogoImageGrid);
            View.Children.Add(HeaderLabelStackLayout);

            Content = View;
        }

        /// <summary>
        /// Stores the new model before the base call notifies BindingContextChanged listeners.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            SetupView();

            base.OnBindingContextChanged();
        }

        public void SetupView()
        {
            context = BindingContext as CarouselModel;
            if (context == null) { return; }
        }

        /// <summary>
        /// Pins the root layout's WidthRequest to the width just allocated, then lets the base
        /// class complete the layout.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            View.WidthRequest = width;
            base.OnSizeAllocated(width, height);
        }
    }
}
