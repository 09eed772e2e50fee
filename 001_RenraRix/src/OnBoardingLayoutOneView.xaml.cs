/*
 * Builds one onboarding carousel page in code: a background image that fills the whole view, a
 * logo near the top, and a two-line header placed partway down. All content binds to the inherited
 * BindingContext, which is expected to be a CarouselModel, so the image source, both header texts
 * and their shared color update whenever that context changes. Positions use proportional
 * AbsoluteLayout bounds, so the page scales with the screen, with per-platform and per-idiom
 * adjustments to spacing, line height and header position. The binding-context hook caches the
 * model, and the size hook keeps the root layout's requested width equal to its allocated width.
 */
using RenraRix.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class OnBoardingLayoutOneView : ContentView
    {
        /// <summary>
        /// Holds the BindingContext cast to CarouselModel after each context change; it is null
        /// when the context is missing or is another type.
        /// </summary>
        CarouselModel context = null;
        /// <summary>
        /// Public root layout; it becomes this view's Content at the end of the constructor.
        /// </summary>
        public AbsoluteLayout View;

        Image LogoImage;
        MyLabel HeaderLabel2;
        public OnBoardingLayoutOneView()
        {
            View = new AbsoluteLayout();


            LogoImage = new Image() {Source = CustomImages.RALRINORLogoBlackImageSource, HorizontalOptions = LayoutOptions.Start, HeightRequest = CustomStyles.RALRINORLogoImageSize, WidthRequest = CustomStyles.RALRINORLogoImageSize };
            var OnBoardImage = new Image() { Style = CustomStyles.IntroductionImageStyle };
            // The path is a string literal rather than nameof, so it must match the model's
            // property name exactly; a mismatch leaves the image blank without an error.
            OnBoardImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));

            // Column 0 has a fixed width and holds the logo, and the star column takes the rest.
            // On iOS the top padding drops from 25 to 15 when the device service reports a notch.
            // The left padding of 20 matches the header stack's left padding, so the logo and text
            // line up.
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
                                (DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(20,15,0,0) : new Thickness(20,25,0,0))
                                :
                                new Thickness(20,25,0,0),
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            LogoImageGrid.Children.Add(LogoImage, 0, 0);

            var HeaderLabel1 = new MyLabel() { Style = CustomStyles.RALRINORBoldLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.RALRINORFontSize23, LineHeight = 0.8 };
            HeaderLabel1.SetBinding(Label.TextProperty, nameof(CarouselModel.Header));
            HeaderLabel1.SetBinding(Label.TextColorProperty, nameof(CarouselModel.FgColor));

            // A line height below 1 tightens the large subheader: iOS uses 0.8 and other platforms
            // use 0.9.
            HeaderLabel2 = new MyLabel() { Style = CustomStyles.RALRINORBoldLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.RALRINORCarouselBigHeaderFontSize, LineHeight = Device.RuntimePlatform == "iOS" ? 0.8 : 0.9 };
            HeaderLabel2.SetBinding(Label.TextProperty, nameof(CarouselModel.SubHeader));
            HeaderLabel2.SetBinding(Label.TextColorProperty, nameof(CarouselModel.FgColor));


            var HeaderLabelStackLayout = new StackLayout() { Spacing = Device.RuntimePlatform == "iOS" ? 4 : 0,
                Children = { HeaderLabel1, HeaderLabel2 },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(20, 0, 0, 0)
            };

            // With the All flag every rectangle value is a fraction of the layout, so (0,0,1,1)
            // fills it completely.
            AbsoluteLayout.SetLayoutFlags(OnBoardImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(OnBoardImage, new Rectangle(0, 0, 1, 1));
            // iOS is tested first, so any iOS device gets 0.16 and only non-iOS phones get 0.14.
            // With a proportional height of 0.1, a Y of 0.16 on a 1000-unit-tall layout gives a
            // 100-unit box whose top is at (1000-100)*0.16 = 144.
            if (Device.RuntimePlatform == "iOS")
            {
                AbsoluteLayout.SetLayoutBounds(HeaderLabelStackLayout, new Rectangle(0, 0.16f, 1, 0.1f));
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                AbsoluteLayout.SetLayoutBounds(HeaderLabelStackLayout, new Rectangle(0, 0.14f, 1, 0.1f));
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(HeaderLabelStackLayout, new Rectangle(0, 0.16f, 1, 0.1f));
            }
            AbsoluteLayout.SetLayoutFlags(HeaderLabelStackLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(LogoImageGrid, new Rectangle(0, 0.01f, 1, 0.1f));
            AbsoluteLayout.SetLayoutFlags(LogoImageGrid, AbsoluteLayoutFlags.All);
            // Add order sets drawing order: the background image goes first, so the logo and
            // headers draw on top of it.
            View.Children.Add(OnBoardImage);
            View.Children.Add(LogoImageGrid);
            View.Children.Add(HeaderLabelStackLayout);

            Content = View;
        }

        /// <summary>
        /// Caches the model before the base call raises BindingContextChanged.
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
        /// Copies the allocated width into the root layout's WidthRequest before the base class
        /// handles the allocation, so the layout requests exactly the width this view was given.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            View.WidthRequest = width;
            base.OnSizeAllocated(width, height);
        }
    }
}
