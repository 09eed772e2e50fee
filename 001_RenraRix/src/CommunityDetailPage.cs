/*
 * Builds a community detail screen by assembling its whole view tree in the constructor: a banner,
 * the community name and description, a horizontally scrolling row of round icon shortcuts, and a
 * feature area, all inside a vertical scroll view. That scroll view and a floating favorite
 * control share an absolute layout, which sits between a header with a back button and a footer.
 * Tap recognizers, the join button, the popup and the banner get their handlers before any view is
 * shown, and every shortcut tile except About starts hidden. Field initializers, including those
 * declared after the constructor, run before its body, so the containers it fills already exist,
 * and UpdateContent runs only after PageContent is assigned.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using FFImageLoading.Forms;
using RenraRix.Common.Services;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models;
using RenraRix.Common;
using RenraRix.Views.Community.SubView;

using Plugin.Settings;
using Plugin.Settings.Abstractions;
using TinyOAuth1;
using CarouselView.FormsPlugin.Abstractions;
using System.Net.Http;
using RenraRix.Views.Community;
using RenraRix.ViewModels;
using Xamarin.Essentials;
using static Xamarin.Forms.Internals.DeviceInfo;
using Sharpnado.MaterialFrame;
using Sharpnado.Presentation.Forms;
using Microsoft.AppCenter.Analytics;

namespace RenraRix {
    public partial class CommunityDetailPage : CustomContentPage {
        /// <summary>
        /// One popup instance lives for the page's lifetime; the constructor routes its ItemSlected
        /// event to Popup_ItemSlected.
        /// </summary>
        UtilityPopup utilityPopup = new UtilityPopup();

        /// <summary>
        /// The constructor sets its text from the communityName argument, and it sits above
        /// lblCommunityDescription in the centered title stack.
        /// </summary>
        Label CommunityNameLable = new MyLabel() { Style = CustomStyles.AppNavBoldLabelStyle, HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center};
        /// <summary>
        /// Padding 0 keeps the description tight under the name, since the title stack also uses
        /// zero spacing.
        /// </summary>
        Label lblCommunityDescription = new MyLabel() { Style = CustomStyles.AppNavMyLabelStyle, Padding=0,HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center};

        /// <summary>
        /// Two star columns split the width left after the 5-unit column spacing, so a 310-wide
        /// grid gives two columns of (310 - 5) / 2 = 152.5.
        /// </summary>
        Grid fixturesdetailGrid = new Grid {
            Padding = 0,
            ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        },
            RowSpacing = 5,
            ColumnSpacing = 5
        };

        /// <summary>
        /// The constructor binds its Clicked event to JoinCommunityButton_Clicked.
        /// </summary>
        Button JoinCommunityButton = new RenraRix.MyButton() { Style = CustomStyles.AdminButtonStyle};
        /// <summary>
        /// Set once in the constructor, where a parameter of the same name shadows it.
        /// </summary>
        String communityId;


        #region Ad

        /// <summary>
        /// Half-width ad image cached for 30 days and decoded at its view size rather than full
        /// resolution; with RetryCount 0 a failed download is not retried.
        /// </summary>
        CachedImage AdTile1Image = new CachedImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, HeightRequest = 170, MinimumHeightRequest = 170, CacheDuration = TimeSpan.FromDays(30), DownsampleToViewSize = true, RetryCount = 0, RetryDelay = 250 };
        /// <summary>
        /// The radius-10 frame clips its image to rounded corners; the constructor makes the image
        /// its Content and attaches the shared ad recognizer.
        /// </summary>
        CustomFrame AdTile1ImageFrm = new CustomFrame() { BackgroundColor = Color.Transparent, BorderWidth = 0, Margin = 0, Padding = 0, Radius = 10, BorderColor = Color.Transparent, IsClippedToBounds = true, HasShadow = false, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// Second half-width ad tile, set up like the first so both columns of AdTileGrid match at
        /// 170 high.
        /// </summary>
        CachedImage AdTile2Image = new CachedImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, HeightRequest = 170, MinimumHeightRequest = 170, CacheDuration = TimeSpan.FromDays(30), DownsampleToViewSize = true, RetryCount = 0, RetryDelay = 250 };
        CustomFrame AdTile2ImageFrm = new CustomFrame() { BackgroundColor = Color.Transparent, BorderWidth = 0, Margin = 0, Padding = 0, Radius = 10, BorderColor = Color.Transparent, IsClippedToBounds = true, HasShadow = false, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// Full-width variant, 200 high instead of 170, with the same caching and retry settings.
        /// </summary>
        CachedImage AdTileFullImage = new CachedImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, HeightRequest = 200, MinimumHeightRequest = 200, CacheDuration = TimeSpan.FromDays(30), DownsampleToViewSize = true, RetryCount = 0, RetryDelay = 250 };
        CustomFrame AdTileFullImageFrm = new CustomFrame() { BackgroundColor = Color.Transparent, BorderWidth = 0, Margin = 0, Padding = 0, Radius = 10, BorderColor = Color.Transparent, IsClippedToBounds = true, HasShadow = false, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

        // Ad Grid
        Grid AdTileGrid = new Grid
        {
            Padding = new Thickness(10, 10, 10, 0),
            RowSpacing = 10,
            ColumnSpacing = 10,
            ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
            RowDefinitions = new RowDefinitionCollection { new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) } },
            IsVisible = false
        };
        #endregion

        /// <summary>
        /// Each recognizer is created once per page, and the constructor subscribes its Tapped
        /// handler; a handler runs only for views the recognizer has been added to.
        /// </summary>
        TapGestureRecognizer FeatureItemTGR = new TapGestureRecognizer();
        TapGestureRecognizer TeamTGR = new TapGestureRecognizer();

        /// <summary>
        /// The constructor subscribes CommunityCatTGR_Tapped here but attaches this recognizer to
        /// no view.
        /// </summary>
        TapGestureRecognizer CommunityCatTGR = new TapGestureRecognizer();
        TapGestureRecognizer SeeAllTeamTGR = new TapGestureRecognizer();
        TapGestureRecognizer SeeAllActivityTGR = new TapGestureRecognizer();
        TapGestureRecognizer SeeCourseTGR = new TapGestureRecognizer();

        TapGestureRecognizer SeeVolunteerTGR = new TapGestureRecognizer();

        TapGestureRecognizer MemberTGR = new TapGestureRecognizer();
        TapGestureRecognizer NewsTGR = new TapGestureRecognizer();
        TapGestureRecognizer PaymentTGR = new TapGestureRecognizer();
        TapGestureRecognizer AboutTGR = new TapGestureRecognizer();
        TapGestureRecognizer RewardTGR = new TapGestureRecognizer();
        TapGestureRecognizer SeeMoreTGR = new TapGestureRecognizer();
        TapGestureRecognizer SeeFixtireTGR = new TapGestureRecognizer();
        /// <summary>
        /// A single recognizer serves all three ad frames, so AdClickTRG_Tapped runs whichever ad
        /// is tapped, and the sender is the frame that was tapped.
        /// </summary>
        TapGestureRecognizer AdClickTRG = new TapGestureRecognizer();
        TapGestureRecognizer LinksTGR = new TapGestureRecognizer();


        
        /// <summary>
        /// Unlike the other tile captions, which are locals with fixed text, this label is a field
        /// and gets no text in the constructor.
        /// </summary>
        MyLabel lblFixtures = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, HorizontalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// Loading indicator created with the caption "Loading".
        /// </summary>
        RenraRix.ViewModels.PopupLayoutModel.LoadingView progressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Header variant with a back button; the constructor routes its BackButtonHandler to
        /// HeaderView_BackHandler.
        /// </summary>
        HeaderView headerView = new HeaderView(MyHeaderType.AfterLoginWithBack);
        FooterView footerView = new FooterView();
        /// <summary>
        /// Horizontal carousel, 500 high, inset 20 units on each side and 5 above and below.
        /// </summary>
        CustomCarouselViewControl playerStateListView = new CustomCarouselViewControl
        {
            Margin = new Thickness(20, 5, 20, 5),
            HeightRequest = 500,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = CarouselViewOrientation.Horizontal
        };

         /// <summary>
         /// The constructor refreshes its image, hides it, and pins it near the bottom-right corner
         /// above the scroll view.
         /// </summary>
         FavoriteSubView communityFavoriteSubView = new FavoriteSubView();

        /// <summary>
        /// The banner gets its image through updateBannerImage only when a background color is
        /// passed, and its width through updateSize on every content resize; Success goes to
        /// NetworkBanner_Success.
        /// </summary>
        NetworkBanner networkBanner = new NetworkBanner(false, "");
        bool isFirstTime = true;
        /// <summary>
        /// Only communityId and communityName are required; the rest default to empty strings and
        /// false, so a call like new CommunityDetailPage(id, name) skips banner coloring and
        /// UpdateTile.
        /// </summary>
        public CommunityDetailPage(string communityId, string communityName, string textColor = "", string bgColor = "", string avatar = "", Boolean FromMyPlay = false)
        {
            // Stored before anything else and kept in isFromMyPlay for the rest of the page.
            isFromMyPlay = FromMyPlay;

            FeatureItemTGR.Tapped += FeatureItemTGR_Tapped;
            TeamTGR.Tapped += TeamTGR_Tapped;

            SeeAllTeamTGR.Tapped += SeeAllTeamTGR_Tapped;
            SeeAllActivityTGR.Tapped += SeeAllActivityTGR_Tapped;
            SeeCourseTGR.Tapped += SeeCourseTGR_Tapped;
            SeeVolunteerTGR.Tapped += SeeVolunteerTGR_Tapped;

            RewardTGR.Tapped += RewardTGR_Tapped;
            SeeMoreTGR.Tapped += SeeMoreTGR_Tapped;
            SeeFixtireTGR.Tapped += SeeFixtireTGR_Tapped;

            // All handler subscriptions happen once here, so a recognizer never calls its handler
            // more than once per tap.
            JoinCommunityButton.Clicked += JoinCommunityButton_Clicked;
            CommunityCatTGR.Tapped += CommunityCatTGR_Tapped;
            utilityPopup.ItemSlected += Popup_ItemSlected;
            AdClickTRG.Tapped += AdClickTRG_Tapped;

            networkBanner.Success += NetworkBanner_Success;
            // The same recognizer goes on all three ad frames, and each frame then wraps its own
            // image.
            AdTile1ImageFrm.GestureRecognizers.Add(AdClickTRG);
            AdTile2ImageFrm.GestureRecognizers.Add(AdClickTRG);
            AdTileFullImageFrm.GestureRecognizers.Add(AdClickTRG);
            AdTile1ImageFrm.Content = AdTile1Image;
            AdTile2ImageFrm.Content = AdTile2Image;
            AdTileFullImageFrm.Content = AdTileFullImage;

            // The this. qualifier is required because the parameter shadows the field of the same
            // name.
            this.communityId = communityId;
            CommunityNameLable.Text = communityName;
            // Each shortcut tile follows one pattern: a 35x35 icon centered in a 60x60 PancakeView
            // whose corner radius 30 is half its size, making a circle, with a caption below,
            // stacked and given its own recognizer.
            MemberImg = new MyImage() { Source = "singleuser.png",HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center, HeightRequest = 35, WidthRequest = 35 };
            frmMember = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 30,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                Content = MemberImg
            };
            Label lblMember = new MyLabel() { Style = CustomStyles.AppNavMyLabelStyle, Text = "Members", HorizontalTextAlignment = TextAlignment.Center };
            // Starts hidden, so it takes no space in the menu row until something sets IsVisible.
            stkMember = new StackLayout
            {
                Children = {
                    frmMember,
                    lblMember
                },
                IsVisible = false
            };
            // The recognizer is on the whole stack, so tapping either the icon or the caption
            // triggers MemberTGR_Tapped.
            stkMember.GestureRecognizers.Add(MemberTGR);
            MemberTGR.Tapped += MemberTGR_Tapped;
            
            newsImg = new MyImage() { Source = "newsfooter.png",HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center, HeightRequest = 35, WidthRequest = 35 };
            frmNews = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 30,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                Content = newsImg
            };
            Label lblNews = new MyLabel() { Style = CustomStyles.AppNavMyLabelStyle, Text = "News", HorizontalTextAlignment = TextAlignment.Center };
            stkNews = new StackLayout
            {
                Children = {
                    frmNews,
                    lblNews
                },
                IsVisible = false
            };
            stkNews.GestureRecognizers.Add(NewsTGR);
            NewsTGR.Tapped += NewsTGR_Tapped;


            // This icon is 40x40, slightly larger than the 35x35 icons of the other tiles.
            imgLink = new MyImage() { Source = "links.png", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 40, WidthRequest = 40 };
            frmLinks = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 30,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                Content = imgLink
            };
            Label lblLinks = new MyLabel() { Style = CustomStyles.AppNavMyLabelStyle, Text = "Links", HorizontalTextAlignment = TextAlignment.Center };
            stkLinks = new StackLayout
            {
                Children = {
                    frmLinks,
                    lblLinks
                },
                IsVisible = false
            };
            stkLinks.GestureRecognizers.Add(LinksTGR);
            LinksTGR.Tapped += LinksTGR_Tapped;

            paymentImg = new MyImage() { Source = "paymentsfill.png",HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center , HeightRequest = 35, WidthRequest = 35 };
            // The frame is explicitly visible, but the enclosing stkPayment starts hidden, so the
            // tile stays off screen until that stack is shown.
            frmPayment = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 30,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                IsVisible = true,
                Content = paymentImg
            };
            Label lblPayment = new MyLabel() { Style = CustomStyles.AppNavMyLabelStyle, Text = "Payments", HorizontalTextAlignment = TextAlignment.Center };
            stkPayment = new StackLayout
            {
                Children = {
                    frmPayment,
                    lblPayment
                },
                IsVisible = false
            };
            stkPayment.GestureRecognizers.Add(PaymentTGR);
            PaymentTGR.Tapped += PaymentTGR_Tapped;

            aboutImg = new MyImage() { Source = "info.png",HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center, HeightRequest = 35, WidthRequest = 35 };
            frmAbout = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 30,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                Content = aboutImg
            };
            Label lblAbout = new MyLabel() { Style = CustomStyles.AppNavMyLabelStyle, Text = "About", HorizontalTextAlignment = TextAlignment.Center };
            // This stack is a local with no IsVisible setting, so About is the only tile visible
            // from the start and can't be toggled later through a field.
            StackLayout stkAbout = new StackLayout
            {
                Children = {
                    frmAbout,
                    lblAbout
                }
            };
            stkAbout.GestureRecognizers.Add(AboutTGR);
            AboutTGR.Tapped += AboutTGR_Tapped;

            // Calendar-style icon for the fixtures tile, sized like the other 35x35 icons.
            imgFixture = new MyImage() { Source = "clearcalenderV2.png",HorizontalOptions=LayoutOptions.Center,VerticalOptions=LayoutOptions.Center , HeightRequest = 35, WidthRequest = 35 };
            frmFixture = new Xamarin.Forms.PancakeView.PancakeView
            {
                Padding = 0,
                IsClippedToBounds = true,
                CornerRadius = 30,
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                IsVisible = true,
                Content = imgFixture
            };
            // Replaces the instance from the stkFixtures field initializer; its caption is the
            // lblFixtures field rather than a local label.
            stkFixtures = new StackLayout
            {
                Children = {
                    frmFixture,
                    lblFixtures
                },
                IsVisible = false
            };
            // SeeFixtireTGR_Tapped was subscribed earlier, so only the attachment to the stack
            // happens here.
            stkFixtures.GestureRecognizers.Add(SeeFixtireTGR);

            // Both color steps need bgColor: with it the banner gets the avatar and color, and
            // UpdateTile runs only when textColor is also non-empty, so a background color alone
            // recolors just the banner.
            if (bgColor.IsNotNullAndEmpty())
            {
                networkBanner.updateBannerImage(String.Empty, avatar, bgColor);
                if (textColor.IsNotNullAndEmpty())
                {
                    UpdateTile(textColor, bgColor);
                }
            }

            // Tiles run left to right as Members, News, Fixtures, Payments, Links, About, 20
            // apart; hidden tiles take no room, so the visible ones close up.
            StackLayout stkMenuItems = new StackLayout
            {
                Padding = 0,
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {
                    stkMember,
                    stkNews,
                    stkFixtures,
                    stkPayment,
                    stkLinks,
                    stkAbout
                }
            };
            // Horizontal scrolling keeps every tile reachable when their combined width exceeds
            // the screen, with 20 units of padding at each end.
            ScrollView menuScrollView = new ScrollView
            {
                Padding = new Thickness(20, 0, 20, 0),
                Orientation = ScrollOrientation.Horizontal,
                Margin = 0,
                Content = stkMenuItems
            };

            StackLayout stkCommunityTitle = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = {
                    CommunityNameLable,
                    lblCommunityDescription
                }
            };

            // stkFeature is the instance from its field initializer, so views later added to that
            // field appear at the bottom of this stack.
            stkMain = new StackLayout
            {
                Children = {
                    networkBanner,
                    stkCommunityTitle,
                    menuScrollView,
                    stkFeature
                },
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Hiding the scroll bar leaves the scrolling itself unchanged.
            ScrollView scrollView = new ScrollView
            {
                Content = stkMain,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };

            // The favorite control's image is prepared first, then the control starts hidden.
            communityFavoriteSubView.UpdateImageWithFrame();
            communityFavoriteSubView.IsVisible = false;

            // The absolute layout lets the favorite control float over the scroll view instead of
            // being stacked under it.
            AbsoluteLayout baseLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0
            };

            // Set the child's layout bounds and flags
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            // With all flags proportional, the rectangle (0, 0, 1, 1) makes the scroll view fill
            // the whole layout.
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            baseLayout.Children.Add(scrollView);

            // Set the child's layout bounds and flags
            AbsoluteLayout.SetLayoutFlags(communityFavoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            // With proportional position, x = (parent width - child width) * 0.98, so a 60-wide
            // control in a 400-wide layout sits at 333.2; added after the scroll view, it draws on
            // top of it.
            AbsoluteLayout.SetLayoutBounds(communityFavoriteSubView, new Rectangle(0.98, 0.98, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            baseLayout.Children.Add(communityFavoriteSubView);

            headerView.BackButtonHandler += HeaderView_BackHandler;
            // Header, content and footer are stacked with zero spacing, and only the middle part
            // scrolls.
            PageContent = new StackLayout
            {
                Children =
                {
                    headerView,
                    baseLayout,
                    footerView
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // Called last, once PageContent holds the full tree and every handler is subscribed.
            UpdateContent();

            // Keeps the banner width equal to the page content width after any resize, such as a
            // rotation.
            Content.SizeChanged += (sender, e) =>
            {
                networkBanner.updateSize(Content.Width);
            };
        }

        /// <summary>
        /// Its initializer runs before the constructor body, which then replaces this instance with
        /// the main stack.
        /// </summary>
        StackLayout stkMain = new StackLayout();
        /// <summary>
        /// Defaults to false and is overwritten first thing in the constructor.
        /// </summary>
        bool isFromMyPlay = false;


        /// <summary>
        /// Feature area placed last in stkMain; it starts empty.
        /// </summary>
        StackLayout stkFeature = new StackLayout();

        /// <summary>
        /// Each page creates its own service instance.
        /// </summary>
        CommunityServices cs = new CommunityServices();

        /// <summary>
        /// Each of these four containers starts empty.
        /// </summary>
        StackLayout stkTournamentList = new StackLayout();
        StackLayout stkLeagueList = new StackLayout();
        StackLayout stkLaddersList = new StackLayout();
        StackLayout stkEventList = new StackLayout();

        /// <summary>
        /// The constructor replaces both initial instances with tiles holding an icon and caption,
        /// so the IsVisible = false here applies only to those discarded objects.
        /// </summary>
        StackLayout stkPayment = new StackLayout { IsVisible = false };
        StackLayout stkFixtures = new StackLayout { IsVisible = false };


        #region Navigation

        /// <summary>
        /// Starts as an empty object rather than null, so its members can be read before any data
        /// is assigned to it.
        /// </summary>
        CommunityWithFeatureDetails responce = new CommunityWithFeatureDetails();
        /// <summary>
        /// Lays its items out side by side with no padding or spacing.
        /// </summary>
        StackLayout stkCommunitysList = new StackLayout { Padding = 0, Spacing = 0, Orientation = StackOrientation.Horizontal };
        #endregion

    }
}
