/*
 * Builds an onboarding screen in code. Four slides from BindOnBoardingList feed a carousel, and
 * OnBoardingTemplateSelector picks each slide's item template from its LayoutPosition. The page
 * background follows the slide on show: it is set once from the first slide, then updated by the
 * PositionSelected handler, which also records the index in CPosition and moves the dot
 * indicators. On iOS the Scrolled handler reads CPosition to switch the background to a
 * neighbouring slide's colour part way through a swipe. Register and Login buttons below the dots
 * hand off to navigation helpers, and all four handlers swallow exceptions.
 */
using System;
using System.Collections.ObjectModel;
using RenraRix.Common;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class OnBoardingPage : ContentPage
    {
        private CustomCarouselViewControl carouselView;
        private VideoPlayerView player;
        private CarouselIndicators indicators;

        private DataTemplate videoTemplate;
        private DataTemplate bgImageTemplate;
        private DataTemplate imageLayoutOneTemplate;
        private DataTemplate imageLayoutTwoTemplate;
        private DataTemplate imageLayoutThreeTemplate;

        private Grid ScreenView;

        private Image LogoImage;
        private Button loginButton;
        private Button registerButton;
        private HeaderView MyHeader;

        /// <summary>
        /// Index of the slide on show. It starts at 0, is updated in the PositionSelected handler
        /// and is read by the Scrolled handler to find neighbouring slides.
        /// </summary>
        public int CPosition { get; set; }

        public ObservableCollection<CarouselModel> OnBoardingList { get; set; }

        /// <summary>
        /// Holds one entry per slide (0 to 3 for the four slides). The constructor uses it only to
        /// count how many dots to create.
        /// </summary>
        public ObservableCollection<int> IndicatorsList { get; set; }

        /// <summary>
        /// The slides in a carousel over the page colour of the slide on show, with a dot per slide
        /// and the register and login buttons below.
        /// </summary>
        public OnBoardingPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // The slide list must exist before the carousel source and the dot loop use it, and
            // the templates must exist before the selector below copies their references.
            BindOnBoardingList();
            SetupDataTemplates();

            carouselView = new CustomCarouselViewControl
            {
                ItemsSource = OnBoardingList,
                ItemTemplate = new OnBoardingTemplateSelector { ImageLayoutOneTemplate = imageLayoutOneTemplate, ImageLayoutTwoTemplate = imageLayoutTwoTemplate, ImageLayoutThreeTemplate = imageLayoutThreeTemplate }
            };
            carouselView.PositionSelected += CarouselView_PositionSelected;
            carouselView.Scrolled += CarouselView_Scrolled;

            indicators = new CarouselIndicators { Spacing = 8 };
            // One 8 by 8 white dot, made round by its corner radius of 4, is added for each entry
            // in IndicatorsList.
            foreach (var slide in IndicatorsList)
            {
                indicators.Children.Add(new BoxView { HeightRequest = 8, WidthRequest = 8, CornerRadius = 4, Color = Color.White });
            }

            registerButton = new Button { Text = "Register", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle };
            registerButton.Clicked += RegisterButton_Clicked;
            loginButton = new Button { Text = "Login", Style = CustomStyles.RALRINORRoundBorderButtonStyle };
            loginButton.Clicked += LoginButton_Clicked;

            // The first row takes all the space left by the second, auto-sized row that holds the
            // dots and buttons, so the carousel fills the rest of the screen.
            ScreenView = new Grid { RowSpacing = 0, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition { Height = GridLength.Auto } } };
            ScreenView.Children.Add(carouselView, 0, 0);
            ScreenView.Children.Add(new StackLayout { Padding = new Thickness(20), Spacing = 15, Children = { indicators, registerButton, loginButton } }, 0, 1);

            // CPosition is still 0 here, so the page opens on the first slide's colour, #FF4150.
            BackgroundColor = Color.FromHex(OnBoardingList[CPosition].BgColor);
            Content = ScreenView;
        }

        public void BindOnBoardingList()
        {
            OnBoardingList = new ObservableCollection<CarouselModel>();

            // Each slide's LayoutPosition picks its template in OnBoardingTemplateSelector, and
            // its BgColor becomes the page colour while the slide is shown.
            OnBoardingList.Add(new CarouselModel() { Header = "MAKE YOUR\nMARK AT THE", SubHeader = "SUMMIT\nJUNIOR\nCHALLENGE", Title = "Participate", TitleDesc = "From Competing, to\n volunteering, to being the\n official event photographer -\n everyone's invited!", ImageUrl = (string)CustomImages.Carousel1ImageSource, LayoutPosition = 1, FgColor = "#00FFE6", BgColor = "#FF4150" });
            OnBoardingList.Add(new CarouselModel() { Header = "GET INVOLVED", SubHeader = "Everyone’s invited. From\ncompeting, to volunteering, to\ntaking official event photos, all\nyou need to do is sign up.", Title = "Follow", TitleDesc = "Track your borough and get\n notifications about\n upcoming events and results.", ImageUrl = (string)CustomImages.Carousel2ImageSource, LayoutPosition = 2, FgColor = "#874BFF", BgColor = "#F59E00" });
            OnBoardingList.Add(new CarouselModel() { Header = "GET CLOSER", SubHeader = "Stay up to date with the latest\nresults from your borough. We'll\nsend you alerts so\nyou don't miss a thing.", Title = "Manage", TitleDesc = "Create teams and enter\n competitions easily.", ImageUrl = (string)CustomImages.Carousel3ImageSource, LayoutPosition = 3, FgColor = "#FFF91D", BgColor = "#FF7AAB" });
            OnBoardingList.Add(new CarouselModel() { Header = "GET READY", SubHeader = "It's easy to create and manage all\nyour teams online, so you'll\nalways be ready to enter your\nnext competition.", Title = "Manage", TitleDesc = "Create teams and enter\n competitions easily.", ImageUrl = (string)CustomImages.Carousel4ImageSource, LayoutPosition = 2, FgColor = "#FF7AAB", BgColor = "#874BFF" });

            // Filled from the slide count so there is one indicator index per slide.
            IndicatorsList = new ObservableCollection<int>();
            for (int x = 0; x < OnBoardingList.Count; x++)
            {
                IndicatorsList.Add(x);
            }
        }

        private void CarouselView_Scrolled(object sender, CarouselView.FormsPlugin.Abstractions.ScrolledEventArgs e)
        {
            // Any exception in the lookup is caught and ignored, leaving the colour as it was.
            try
            {
                // Only iOS changes colour during a swipe; on other platforms the colour changes
                // only when a position is selected.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    int position = CPosition;
                    // Once the swipe's NewValue reaches 50 toward the right, the previous slide's
                    // colour is shown. For example, from CPosition 2 the page takes slide 1's
                    // #F59E00.
                    if (e.Direction == CarouselView.FormsPlugin.Abstractions.ScrollDirection.Right && e.NewValue >= 50)
                    {
                        if (position >= 0)
                        {
                            position = position - 1;
                            CarouselModel temp = OnBoardingList[position];
                            if (temp != null)
                            {
                                BackgroundColor = Color.FromHex(temp.BgColor);
                            }
                        }
                    }
                    else if (e.Direction == CarouselView.FormsPlugin.Abstractions.ScrollDirection.Left && e.NewValue >= 50)
                    {
                        // On the first slide a leftward swipe keeps that slide's own colour rather
                        // than looking ahead.
                        if (position == 0)
                        {
                            CarouselModel temp = OnBoardingList[position];
                            if (temp != null)
                            {
                                BackgroundColor = Color.FromHex(temp.BgColor);
                            }
                        }
                        // From slide 1 upward a leftward swipe shows the next slide's colour. For
                        // example, from CPosition 1 the page takes slide 2's #FF7AAB.
                        if (position >= 1 && position <= OnBoardingList.Count)
                        {
                            position = position + 1;
                            CarouselModel temp = OnBoardingList[position];
                            if (temp != null)
                            {
                                BackgroundColor = Color.FromHex(temp.BgColor);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each template builds a fresh layout view per item. The three are handed to the selector
        /// in the constructor, so they have to be created before it.
        /// </summary>
        private void SetupDataTemplates()
        {
            imageLayoutOneTemplate = new DataTemplate(() =>
            {
                return new OnBoardingLayoutOneView();
            });

            imageLayoutTwoTemplate = new DataTemplate(() =>
            {
                return new OnBoardingLayoutTwoView();
            });

            imageLayoutThreeTemplate = new DataTemplate(() =>
            {
                return new OnBoardingLayoutThreeView();
            });
        }

        private void CarouselView_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            try
            {
                // The new index is stored before the lookup so the Scrolled handler computes
                // neighbours from the slide now on show, and the dots move to match.
                var position = e.NewValue;
                CPosition = position;
                indicators.Position = position;
                CarouselModel temp = OnBoardingList[position];
                if (temp != null)
                {
                    BackgroundColor = Color.FromHex(temp.BgColor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any exception from the registration helper is caught and ignored.
        /// </summary>
        private void RegisterButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                MethodExtensions.OpenRegistrationScreen();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Any exception from the login helper is caught and ignored; false is passed to it as it
        /// stands.
        /// </summary>
        private void LoginButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                MethodExtensions.OpenLoginScreen(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only defers to the base layout; no size-based adjustment is made here.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Maps a slide to one of three templates supplied by the page; the selector only holds the
        /// references it was given.
        /// </summary>
        public class OnBoardingTemplateSelector : DataTemplateSelector
        {
            public DataTemplate ImageLayoutOneTemplate { get; set; }

            public DataTemplate ImageLayoutTwoTemplate { get; set; }

            public DataTemplate ImageLayoutThreeTemplate { get; set; }

            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                CarouselModel slide = item as CarouselModel;
                // Items that are not a CarouselModel get no template.
                if (slide == null)
                {
                    return null;
                }

                // LayoutPosition 1 gives layout one, 2 gives layout two, and any other value, such
                // as the third slide's 3, gives layout three. The fourth slide's 2 reuses layout
                // two.
                if (slide.LayoutPosition == 1)
                {
                    return ImageLayoutOneTemplate;
                }
                else if (slide.LayoutPosition == 2)
                {
                    return ImageLayoutTwoTemplate;
                }
                else
                {
                    return ImageLayoutThreeTemplate;
                }
            }
        }
    }
}
