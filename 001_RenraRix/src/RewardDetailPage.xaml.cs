/*
 * Shows one reward's banner, title and optional description, above a bottom bar whose icon, status
 * text and button depend on whether the reward is eligible, unlocked or redeemed. The constructor
 * builds every view, works out that state from the RewardItem and stores the button's action in
 * its ClassId. The click handler later reads that ClassId to go back, show a lock alert or redeem.
 * Redeeming asks for confirmation and calls RewardServices behind a loading popup. On success it
 * flags the reward list for refresh, opens the reward's URL page and removes this page from the
 * navigation stack. Descriptions longer than 150 characters are cut, with a tappable read more /
 * read less toggle.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Common;
namespace RenraRix
{
    public class RewardDetailPage : ViewModels.CustomContentPage
    {
        LoadingView progressLoadingView;
        HeaderView pageHeader;
        FooterView pageFooter;
        CachedImage imgBanner;
        MyImage imgTabShadow;
        MyLabel lblHeader, lblAboutHeader, lblAboutText, lblRewardAvailable;
        MyImage imgLockUnlock;
        StackLayout slRewardDetail;
        Button btnGoToReward;
        CustomShadowFrame frmGoToReward;
        Grid gridRewardAvailableDetail;
        /// <summary>
        /// This is true while the description is shown cut short. Each tap passes it back to
        /// LabelReadMore as fullDetail, so the label alternates between the short text and the full
        /// text.
        /// </summary>
        bool hasReadMore; 
        const string reedemMessageHeader = "Are you sure you want to redeem this reward?";
        /// <summary>
        /// Built once in the constructor from the reward's points and used as the body of the
        /// redeem confirmation dialog.
        /// </summary>
        string reedemMessageText;
        TapGestureRecognizer tgrReadMore;
        RewardItem rewardItem;
        RewardServices rewardServices;
        public RewardDetailPage(RewardItem rewardItem)
        {
            progressLoadingView = new LoadingView("Loading");
            pageHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            pageFooter = new FooterView { VerticalOptions = LayoutOptions.EndAndExpand };
            // The banner is cached for one hour and retried 3 times, 500 ms apart. It shows the
            // named placeholder images while loading and when loading fails.
            imgBanner = new CachedImage { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, DownsampleToViewSize = true, Aspect = Aspect.AspectFit, CacheDuration = TimeSpan.FromHours(1), RetryCount = 3, RetryDelay = 500, TransformPlaceholders = true, LoadingPlaceholder = "loading.png", ErrorPlaceholder = "noimage.png" };
             // The horizontal shadow image is turned upside down and placed directly above the
             // bottom bar in the page stack.
             imgTabShadow = new MyImage { Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.EndAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Source = CustomImages.HorizontalShadowImgImageSource, HeightRequest = 7, MinimumHeightRequest = 7, Rotation = 180 };
           
            lblHeader = new MyLabel{ Style = CustomStyles.MyTabHeaderLabelStyle, FontSize = 24, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, Margin = new Thickness(20, 20, 20, 0) };
            lblAboutHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, FontSize = CustomFonts.H1, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, Margin = new Thickness(20, 20, 20, 0), Text = "About", IsVisible = false };
            lblAboutText = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = CustomColors.IXVODEXLightGrayV21, FontFamily = "Nunito-Light", FontSize = CustomFonts.H4, Margin = new Thickness(20, 10, 20, 0), IsVisible = false };
            
            lblRewardAvailable = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Reward redeemed", FontFamily = "Nunito-SemiBold", FontSize = CustomFonts.H3, TextColor = CustomColors.IXVODEXLightGrayV19 };
            imgLockUnlock = new MyImage { Source = CustomImages.PasswordImageSource, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest=25, WidthRequest=25 };
            slRewardDetail = new StackLayout { Padding = 0, Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.White };
            btnGoToReward = new Button { Style = CustomStyles.SaveButtonStyle,TextColor = Color.White, BackgroundColor = CustomColors.PrimaryColorHex, BorderColor = CustomColors.PrimaryColorHex, HeightRequest = CustomStyles.SaveButtonHeight, MinimumHeightRequest = CustomStyles.SaveButtonHeight, WidthRequest = CustomStyles.SaveButtonWidth + 50, FontSize = CustomFonts.H4, FontFamily = "Nunito-SemiBold", Margin = 0, CornerRadius = Device.RuntimePlatform == Device.iOS ? 10 : 6, VerticalOptions = LayoutOptions.EndAndExpand };
           
            frmGoToReward = new CustomShadowFrame { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Padding = 0, Margin = 0, CornerRadius = 0, BackgroundColor = Color.White, IsClippedToBounds = true, HasShadow = false, ElevationSize = 5, ShowSmallBorder = true, ShowBorderColor = false, cornerRadius = 10, ShadowRadius = 10, ShadowOpacity = 0.3f };
            gridRewardAvailableDetail = new Grid
            {
                Padding = 0,
                Margin = 15,
                RowSpacing = 0,
                ColumnSpacing = 10,
                ColumnDefinitions =
                    {
                    new ColumnDefinition { Width= new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width= new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition { Width= new GridLength(1, GridUnitType.Star)}
                    },
                RowDefinitions =
                    {
                    new RowDefinition{Height= new GridLength(1, GridUnitType.Star)},
                    },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = CustomStyles.SaveButtonHeight,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight
            };
            tgrReadMore = new TapGestureRecognizer();
            rewardServices = new RewardServices();
            this.rewardItem = rewardItem;
            // For example, a reward worth 50 points gives "50 points will be deducted from your
            // reward score. This cannot be undone."
            reedemMessageText = $"{rewardItem.Points} points will be deducted from your reward score. This cannot be undone.";
            imgBanner.Source = rewardItem.PhotoUrl;
            if (Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
            {
                imgBanner.HeightRequest = 200;
                imgBanner.WidthRequest = Convert.ToDouble(Helpers.Settings.ContentWidth);
            }
            lblHeader.Text = rewardItem.Title;
            
            // An eligible reward gets a redeem button showing its points, the text "Reward
            // available" and the unlock icon. If it is also not unlocked, the button turns gray on
            // white and its ClassId becomes "locked". Otherwise the button is green, reads "Go to
            // reward", shows a tick and keeps an unset ClassId. In that case the click handler
            // just goes back. If that reward is also not redeemed, the status reads "Reward
            // unlocked at N points" in a smaller font with a lock icon. If it is redeemed, the
            // default text "Reward redeemed" stays.
            if (rewardItem.HasEligibleForReward)
            {
                btnGoToReward.Text = $"Redeem for {rewardItem.Points} pts";
                btnGoToReward.ClassId = "redeem";
                lblRewardAvailable.Text = "Reward available";
                imgLockUnlock.Source = CustomImages.UnlockImageSource;
                if (rewardItem.IsUnlocked is false)
                {
                    btnGoToReward.TextColor = Color.Gray;
                    btnGoToReward.BackgroundColor = Color.White;
                    btnGoToReward.ClassId = "locked";
                }
            }
            else
            {
                btnGoToReward.Text = "Go to reward";
                btnGoToReward.BackgroundColor = CustomColors.IXVODEXGreenColorHex;
                btnGoToReward.BorderColor = CustomColors.IXVODEXGreenColorHex;
                imgLockUnlock.Source = CustomImages.TickImageSource;
                if (rewardItem.IsReedemedReward is false)
                {
                    lblRewardAvailable.Text = $"Reward unlocked at {rewardItem.Points} points";
                    lblRewardAvailable.FontSize = CustomFonts.H5;
                    imgLockUnlock.Source = CustomImages.LockImageSource;
                }
            }
            // When the description is null or empty, the About header and text stay hidden,
            // although LabelReadMore still runs at the end of the constructor.
            if (rewardItem.Description.IsNotNullOrEmpty())
            {
                lblAboutText.IsVisible = lblAboutHeader.IsVisible = true;
            }
            tgrReadMore.Tapped += TgrReadMore_Tapped;
            btnGoToReward.Clicked += BtnGoToReward_Clicked;
            slRewardDetail.Children.Add(imgBanner);
            slRewardDetail.Children.Add(lblHeader);
            slRewardDetail.Children.Add(lblAboutHeader);
            slRewardDetail.Children.Add(lblAboutText);
            frmGoToReward.Content = btnGoToReward;
            // The icon goes in star column 0, the status label in the Auto column 1 that sizes to
            // its text, and the button frame in star column 2.
            gridRewardAvailableDetail.Children.Add(imgLockUnlock, 0, 0);
            gridRewardAvailableDetail.Children.Add(lblRewardAvailable, 1, 0);
            gridRewardAvailableDetail.Children.Add(frmGoToReward, 2, 0);
            // The footer's visibility copies the static RewardsListPage.ShowFooter value at
            // construction time only.
            pageFooter.IsVisible = RewardsListPage.ShowFooter;
            var PageScrollView = new ScrollView
            {
                Content = slRewardDetail,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            PageContent = new StackLayout
            {
                Children =
                            {
                                pageHeader,PageScrollView, imgTabShadow,
                                gridRewardAvailableDetail, pageFooter
                            },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            // The scroll view height is recomputed whenever the content resizes. For example, with
            // a content height of 800, a header of 60, a bar of 50 and a footer of 70, it gets 800
            // − 60 − 50 − 70 − 50 = 570.
            Content.SizeChanged += (sender, e) =>
            {
                try
                {
                    PageScrollView.HeightRequest =
                        PageScrollView.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight - gridRewardAvailableDetail.Height - pageFooter.Height - 50;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
            }; 
            // Only this call passes addReadMoreGesture as true, so the tap recognizer is attached
            // at most once, and only when the description exceeds 150 characters.
            LabelReadMore(rewardItem.Description, false, true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection each time the page leaves view, including when
            // another page is pushed on top of it.
            GC.Collect();
        }
        /// <summary>
        /// With fullDetail set, the whole text is shown followed by " Read less", and hasReadMore
        /// is cleared. Otherwise, text longer than 150 characters is cut to its first 150
        /// characters followed by "...Read more", and hasReadMore is set. Shorter or null text is
        /// shown as is with an empty suffix, and hasReadMore is left unchanged. For example, a
        /// 200-character description shows characters 0 to 149 and then a bold "...Read more".
        /// </summary>
        private void LabelReadMore(string text = "", bool fullDetail = false, bool addReadMoreGesture = false)
        {
            string defaultReadMoreText = string.Empty;
            if (fullDetail)
            {
                defaultReadMoreText = $" Read less";
                hasReadMore = false;
            }
            else
            {
                if (text != null && text.Length > 150)
                {
                    text = text.Substring(0, 150);
                    defaultReadMoreText = $"...Read more";
                    hasReadMore = true;
                    if (addReadMoreGesture)
                    {
                        lblAboutText.GestureRecognizers.Add(tgrReadMore);
                    }
                }
            }
            var formattedString = new FormattedString();
            formattedString.Spans.Add(new Span { Text = text, ForegroundColor = Color.Gray, FontAttributes = FontAttributes.None });
            formattedString.Spans.Add(new Span { Text = defaultReadMoreText, ForegroundColor = Color.Gray, FontAttributes = FontAttributes.Bold });
            lblAboutText.FormattedText = formattedString;
        } 
        /// <summary>
        /// Passing hasReadMore means a truncated label (true) expands to the full text, and an
        /// expanded one (false) is cut short again.
        /// </summary>
        private void TgrReadMore_Tapped(object sender, EventArgs e)
        {
            try
            {
                LabelReadMore(this.rewardItem.Description, this.hasReadMore);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        async void BtnGoToReward_Clicked(object sender, EventArgs e)
        {
            try
            {
                // An unset ClassId belongs to the not-eligible state, and that state simply pops
                // this page.
                if (btnGoToReward.ClassId.IsNullOrEmpty())
                {
                    Application.Current.MainPage.Navigation.PopAsync();
                    return;
                }
                // For a locked reward, the subscription lock alert is shown on the current
                // navigation page, and nothing is redeemed.
                if (btnGoToReward.ClassId.Equals("locked"))
                {
                    await ((ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    return;
                }
                // DisplayAlert returns true only for "Redeem". Choosing "Cancel" leaves the page
                // unchanged.
                if (btnGoToReward.ClassId.Equals("redeem") && await DisplayAlert(reedemMessageHeader, reedemMessageText, "Redeem", "Cancel"))
                {
                    // The request carries the current community id with its collection name
                    // stripped, the stored username and this reward's id.
                    RewardsView rewardsView = new RewardsView
                    {
                        Id = Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                        Username = Helpers.Settings.UserName,
                        RewardId = rewardItem.RewardId
                    };
                    // The loading popup is shown before the request. The finally block below
                    // guarantees it is closed whether or not RedeemReward succeeds.
                    ShowPopup(progressLoadingView, true);
                    string responseResult;
                    try
                    {
                        responseResult = await rewardServices.RedeemReward(rewardsView);
                    }
                    finally
                    {
                        // If RedeemReward throws, the popup is still closed and the outer catch runs.
                        ClosePopup();
                    }
                    // "success" is matched without regard to case through ToLower. Any other or
                    // empty response is passed unchanged to ErrorMessage.
                    if (responseResult.IsNotNullOrEmpty() && responseResult.ToLower().Equals("success"))
                    {
                        // Sets a shared flag telling the reward list to reload.
                        MethodExtensions.RefreshRewardList = true;
                        await Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(rewardItem.Url, false, false, false));
                        try
                        {
                            // After the push, the page directly below the new top page sits at
                            // Count − 2. If that page is a RewardDetailPage, it is removed, so
                            // going back from the URL page skips this page. A failure here is only
                            // logged, because the redemption has already succeeded.
                            var countOfPages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                            var redeemPage = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[countOfPages - 2];
                            if (redeemPage.GetType().Name is nameof(RewardDetailPage))
                            {
                                ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(redeemPage);
                            }
                        }
                        catch (Exception ex1)
                        {
                            ExceptionHelper.CommanException(ex1);
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, responseResult);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the handler, including a RedeemReward failure passed on by the
                // finally block, is logged and followed by a generic error message.
                ExceptionHelper.CommanException(ex); MethodExtensions.ErrorMessage(false, null, null);
            }
        }
    }
}
