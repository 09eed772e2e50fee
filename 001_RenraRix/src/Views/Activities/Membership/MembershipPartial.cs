/*
 * Shows a full-page carousel of promotions, one PromotionTemplate per item, with a title, a close
 * control and one action button beneath. The list constructor chains to the parameterless one,
 * which builds the layout and item template, and then supplies the data and the first promotion.
 * Swiping raises PositionSelected, which keeps CurrentDisplayItem, GetPromotion and the button's
 * text and CommandParameter pointing at the promotion in view, so the button's command receives
 * that promotion. Tapping close reports every promotion in the list to CommunityServices and
 * leaves the page if the call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using Sharpnado.Shades;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Shapes;

namespace RenraRix.Views.Activities.Membership
{
    #region MembershipsPromotePage

    public class MembershipsPromotePage : CustomContentPage
    {
        #region Variables

        /// <summary>
        /// Index of the promotion in view. It starts at 0 so the list constructor opens on the
        /// first item, and each carousel move rewrites it.
        /// </summary>
        int CurrentDisplayItem = 0;
        ViewModels.PopupLayoutModel.LoadingView progressLoadingView = null;
        HeaderView myHeader;
        /// <summary>
        /// The getter builds a new Command on every read. The constructor reads it once when it
        /// creates the button, so the button keeps that one instance. The command's argument is
        /// whatever the button's CommandParameter holds, which is the promotion in view.
        /// </summary>
        public ICommand GetPromotionButtonCommand => new Command<Promotion>(GetPromotionButton_Clicked);
        ContentView scrollContentView;
        CustomCarouselViewControl carouselView;
        CarouselIndicators indicators;
        /// <summary>
        /// Starts empty so the carousel has a non-null source while the parameterless constructor
        /// runs. The list constructor replaces it.
        /// </summary>
        List<Promotion> promotions = new List<Promotion>();
        /// <summary>
        /// The promotion currently on screen, handed to the button as its command parameter.
        /// </summary>
        Promotion GetPromotion;
        private MyImage imgShadow;
        private MyLabel lblPageTitle;
        private MyImage closeImage;
        private StackLayout indicatorsView;
        private MyButton btnGetMembership;
        TapGestureRecognizer ClosePromotionClickTRG;
        #endregion

        #region Custom Event And Methods
        ObservableCollection<int> IndicatorsList { get; set;}

        #endregion

        #region Constructor

        /// <summary>
        /// Title and close on top, the promotions carousel, and the button for the promotion on
        /// show.
        /// </summary>
        public MembershipsPromotePage()
        {
            // Built once and reused by ClosePromotion_Tapped as its busy popup.
            progressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");

            lblPageTitle = new MyLabel { Text = "Promotions", FontFamily = "Nunito-Bold", FontSize = CustomFonts.H3, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            closeImage = new MyImage { Source = CustomImages.BlackCrossImageSource, HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.End };
            ClosePromotionClickTRG = new TapGestureRecognizer();
            ClosePromotionClickTRG.Tapped += ClosePromotion_Tapped;
            closeImage.GestureRecognizers.Add(ClosePromotionClickTRG);

            // Bound to the empty list at this point. Assigning the field later does not change the
            // carousel's source, so the list constructor also rebinds ItemsSource.
            carouselView = new CustomCarouselViewControl { ItemsSource = promotions, VerticalOptions = LayoutOptions.FillAndExpand };
            carouselView.PositionSelected += CarouselView_PositionSelected;
            // LoadData only sets the item template, so it can run before the button exists.
            LoadData();

            btnGetMembership = new MyButton { Style = CustomStyles.SaveButtonStyle, Command = GetPromotionButtonCommand, Margin = new Thickness(20, 10, 20, 20) };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(20, 15, 20, 5), Children = { lblPageTitle, closeImage } },
                    carouselView,
                    btnGetMembership
                }
            };
            UpdateContent();
        }

        /// <summary>
        /// Opens on the first promotion; the button follows the carousel from there.
        /// </summary>
        public MembershipsPromotePage(List<Promotion> promotions) : this()
        {
            // Runs after the parameterless constructor, so every control already exists. The list
            // must hold at least one item: promotions[0] throws on an empty list, and a null list
            // also throws here, with no catch.
            this.promotions = promotions;
            GetPromotion = promotions[CurrentDisplayItem];
            btnGetMembership.Text = GetPromotion.PromotionButtonText;
            btnGetMembership.CommandParameter = GetPromotion;
            // Without this rebind the carousel would keep showing the empty list set earlier.
            carouselView.ItemsSource = promotions;
        }

        #endregion

        #region Page Life Cycle Event

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        #endregion

        #region Page Events

        void LoadData()
        {
            try
            {
               
                // Each carousel item gets its own PromotionTemplate, whose bindings read that
                // item's Promotion as BindingContext.
                carouselView.ItemTemplate = new DataTemplate(() =>
                {
                    return new PromotionTemplate();
                });

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }

        }
        async void ClosePromotion_Tapped(object sender, EventArgs e)
        {
            // The casts assume the app's MainPage is a NavigationPage whose current page is a
            // CustomContentPage. Otherwise a cast throws and the catch below handles it before any
            // request is sent.
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(progressLoadingView, true);

                ClosePromotionItemInput input = new ClosePromotionItemInput();

                input.UserId = Settings.CurrentCommunityCurrentMemberId;

                // Every promotion in the list is reported, not only the one in view, each by its
                // community id and promotable item id.
                foreach (var item in promotions)
                {
                    input.ClosePromotionItems.Add(new ClosePromotionItem()
                    {
                        CommunityId = item.CommunityId,
                        PromotableItemId = item.PromotableItemId
                    });
                }

                 // The busy popup stays up during this await and is closed on the next line once
                 // the call returns true or false.
                 bool isSucessfull = await new CommunityServices().ClosePromotion(input);

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                if (isSucessfull)
                {
                    // Pops without animation back to the page below. On false the page stays open
                    // and shows an alert instead.
                    await Application.Current.MainPage.Navigation.PopAsync(false);
                }
                else
                {
                    await DisplayAlert("Alert", "Something went wrong", "OK");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private void CarouselView_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            try
            {
                // e.NewValue is used directly as an index into promotions, which assumes the
                // carousel's source is this same list. An out-of-range index throws into the
                // catch, and the button keeps the previous promotion.
                CurrentDisplayItem = e.NewValue;
                GetPromotion = promotions[CurrentDisplayItem];
                btnGetMembership.Text = GetPromotion.PromotionButtonText;
                // Keeps the button in step with the visible item, so a tap acts on what the user
                // sees. For example, moving to position 2 sets the text and parameter from
                // promotions[2].
                btnGetMembership.CommandParameter = GetPromotion;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        async void GetPromotionButton_Clicked(Promotion promotion)
        {
            try
            {
                if (promotion != null)
                {
                    // Only a promotion whose DeepLinkControllerName equals the name of
                    // GpType.Memberships leads anywhere: it opens MembershipDetailPage for its
                    // PromotableItemId. A null promotion or any other controller name does
                    // nothing.
                    if (promotion.DeepLinkControllerName == GpType.Memberships.ToString())
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new MembershipDetailPage(promotion.PromotableItemId, null, false));
                    }
                   
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion

    }
    #endregion

    #region  PromotionTemplate

    /// <summary>
    /// Layout for one carousel item: a rounded, shadowed banner image above a bold name and a
    /// description, inside a scroll view so long text scrolls within the item.
    /// </summary>
    public class PromotionTemplate : ContentView
    {
        MembershipsPromotePage MembershipsPromote;
        CachedImage imgPromotionBanner;
        MyLabel lblMembershipTitle;
        MyLabel lblDescription;

        public PromotionTemplate()
        {
            MembershipsPromote = new MembershipsPromotePage();

            // Shows the "noimage" source and placeholder until the binding supplies
            // ImageUrlSource. Downloads are cached for one hour and retried up to three times, 500
            // ms apart.
            imgPromotionBanner = new CachedImage()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromHours(1),
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                Source = "noimage",
                LoadingPlaceholder = "noimage",
                Margin = 0
            };

            lblMembershipTitle = new MyLabel
            {
                FontFamily = "Nunito-Bold",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 22,
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(0, 15, 0 ,0),
            };

            lblDescription = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.CreateCommunityLabelStyle,
            };
            lblDescription.VerticalTextAlignment = TextAlignment.Center;
            lblDescription.FontSize = CustomFonts.H3;
            lblDescription.TextColor = CustomColors.IXVODEXDarkGrayV3;
            lblDescription.FontFamily = "Nunito-Regular";
            lblDescription.Margin = new Thickness(10,0,10,0);

            // Both bindings resolve against the carousel item, a Promotion, which the carousel
            // sets as BindingContext.
            imgPromotionBanner.SetBinding(CachedImage.SourceProperty, new Binding("ImageUrlSource"));
            lblMembershipTitle.SetBinding(Label.TextProperty, new Binding("Name"));

            var promotionImageShadow = new Sharpnado.Shades.Shadows
            {
                Shades = new[]
                {
                    new Shade
                    {
                        Color=Color.Black,
                        BlurRadius = 12.0,
                        Offset = new Point(0, 3),
                        Opacity = 0.3,
                    }
                },
                CornerRadius = 20,
                IsClippedToBounds = true,
            };

            // Clips the image to 20-radius corners, matching the shadow's CornerRadius so the
            // shade follows the card's outline.
            var imageCard = new PancakeView()
            {
                Content = imgPromotionBanner,
                CornerRadius = 20,
                IsClippedToBounds = true,
                Padding = 0,
                BackgroundColor = Color.White,
                Margin = 5
            };

            if (Settings.ContentWidth.IsNotNullOrEmpty())
            {
                // The chained assignment sets both the card width and the image height to 250, but
                // only when Settings.ContentWidth has a value. Otherwise both keep their default
                // sizing.
                imageCard.WidthRequest = imgPromotionBanner.HeightRequest = 250d;
            }
            promotionImageShadow.Content = imageCard;

            var contentHolder = new StackLayout
            {
                Children = {
                    promotionImageShadow,
                    lblMembershipTitle,
                    lblDescription,
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Margin = new Thickness(20, 10, 20, 20),
                BackgroundColor = Color.White,
            };

            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = contentHolder ,Padding=0};

            var layout = new ContentView()
            {
                Padding = 0,
                Content = scrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };
            Content = layout;
        }
    }


    #endregion
}
