/*
 * Builds a third onboarding carousel page in code: a background image that fills the view, a logo
 * near the top, and a header and subheader bound to the CarouselModel in the inherited
 * BindingContext. The layout matches its sibling pages, except that the header stack sits low on
 * the page, at a proportional Y of 0.57 on phones and 0.6 on other idioms, with no per-platform
 * branch for that position. Binding-context changes cache the model, and size allocation keeps the
 * root layout's requested width equal to the allocated width.
 */
using RenraRix.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class OnBoardingLayoutTwoView : ContentView
    {
        /// <summary>
        /// Receives the BindingContext cast to CarouselModel on each change; it stays null for any
        /// other context type.
        /// </summary>
        CarouselModel context = null;
        /// <summary>
        /// Root layout, exposed publicly and assigned as Content once all children are added.
        /// </summary>
        public AbsoluteLayout View;

        Image LogoImage;

        public OnBoardingLayoutTwoView()
        {
            View = new AbsoluteLayout();


            LogoImage = new Image() { Source = CustomImages.RALRINORLogoBlackImageSource, HorizontalOptions = LayoutOptions.Start, HeightRequest = CustomStyles.RALRINORLogoImageSize, WidthRequest = CustomStyles.RALRINORLogoImageSize };
            var OnBoardImage = new Image() { Style = CustomStyles.IntroductionImageStyle };
            // The binding path is a string literal, unlike the nameof paths below, so renaming the
            // model property would silently break it.
            OnBoardImage.SetBinding(Image.SourceProperty, new Binding("ImageUrl"));

            var HeaderLabel1 = new MyLabel() { Style = CustomStyles.RALRINORBoldLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.RALRINORCarouselHeaderFontSize };
            HeaderLabel1.SetBinding(Label.TextProperty, nameof(CarouselModel.Header));
            HeaderLabel1.SetBinding(Label.TextColorProperty, nameof(CarouselModel.FgColor));


            // The subheader shares FgColor with the header but uses a medium style at a smaller
            // font size.
            var HeaderLabel2 = new MyLabel() { Style = CustomStyles.RALRINORCaruoselMediumLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = CustomFonts.RALRINORFontSize14 };
            HeaderLabel2.SetBinding(Label.TextProperty, nameof(CarouselModel.SubHeader));
            HeaderLabel2.SetBinding(Label.TextColorProperty, nameof(CarouselModel.FgColor));


            var HeaderLabelStackLayout = new StackLayout() {
                Spacing = Device.RuntimePlatform == "iOS" ? 8 : 5,
                Children = { HeaderLabel1, HeaderLabel2 },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(20, 0, 0, 0)
            };

            // The logo grid is built after the labels here, but it is added to the layout in the
            // same order as on the other pages. On iOS, notched devices get a top padding of 15
            // instead of 25.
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

            AbsoluteLayout.SetLayoutFlags(OnBoardImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(OnBoardImage, new Rectangle(0,0, 1, 1));
            // Only the idiom matters here, not the platform: phones on any platform use 0.57, and
            // tablets and other idioms use 0.6. For example, 0.57 on a 1000-unit-tall layout gives
            // a top of (1000-100)*0.57 = 513.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                AbsoluteLayout.SetLayoutBounds(HeaderLabelStackLayout, new Rectangle(0, 0.57f, 1, 0.1f));
                AbsoluteLayout.SetLayoutFlags(HeaderLabelStackLayout, AbsoluteLayoutFlags.All);
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(HeaderLabelStackLayout, new Rectangle(0, 0.6f, 1, 0.1f));
                AbsoluteLayout.SetLayoutFlags(HeaderLabelStackLayout, AbsoluteLayoutFlags.All);
            }
            AbsoluteLayout.SetLayoutBounds(LogoImageGrid, new Rectangle(0, 0.01f, 1, 0.1f));
            AbsoluteLayout.SetLayoutFlags(LogoImageGrid, AbsoluteLayoutFlags.All);
            // Children added later draw on top, so the full-size image must come first to stay
            // behind the logo and headers.
            View.Children.Add(OnBoardImage);
            View.Children.Add(LogoImageGrid);
            View.Children.Add(HeaderLabelStackLayout);

            Content = View;
        }

        protected override void OnBindingContextChanged()
        {
            SetupView();

            base.OnBindingContextChanged();
        }

        /// <summary>
        /// The cast uses "as", so a context that is not a CarouselModel yields null and the method
        /// returns early; it only stores the model.
        /// </summary>
        public void SetupView()
        {
            context = BindingContext as CarouselModel;
            if (context == null) { return; }
        }

        /// <summary>
        /// Sets the root layout's requested width to the allocated width before the base class
        /// runs.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            View.WidthRequest = width;
            base.OnSizeAllocated(width, height);
        }
    }
}
