/*
 * Builds and drives a subscription page for the current user. The constructor lays out all
 * sections, and most of them start hidden. Each time the page appears, it shows a "connecting" row
 * and then calls GetSubscriptionDetails, which fetches the user's subscription settings and
 * decides which grids to reveal: a community list, cancel info, purchase buttons, or an error row.
 * The web view and the scroll view swap visibility as a pair; the close button, the back-button
 * override and UpgradeTermsButtonClicked all toggle that shared state. The purchase buttons only
 * record a license type in the input model.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.Helpers;
using RenraRix.Common;
using RenraRix.ViewModels.PopupLayoutModel;
using FFImageLoading.Forms;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using FFImageLoading;
using RenraRix.ViewModels.WebViewRenderer;
using Newtonsoft.Json;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;

namespace RenraRix
{
    /// <summary>
    /// Page built on CustomContentPage, whose PageContent, UpdateContent, ShowPopup, ClosePopup and
    /// PopupIsActive members it uses to place content and manage the loading popup.
    /// </summary>
    public class UserSubscription : CustomContentPage
    {
        /// <summary>
        /// Shown as a popup while settings are fetched, and closed again on every exit of
        /// GetSubscriptionDetails: success, null result or exception.
        /// </summary>
        private LoadingView ProgressLoadingView;
        private HeaderView MyHeader;
        private FooterView MyFooter;
        private HeaderWithLableView headerview;
        private MyLabel SubscriptionInfoLabel;
        private MyLabel CancelInfoLabel;
        private string monthlyprice;
        private string yearlyprice;
        /// <summary>
        /// Button captions are cached so that GetSubscriptionDetails can restore them after a click
        /// has replaced them with the processing text.
        /// </summary>
        string MonthlyButtonText;
        string AnnuallyButtonText;

        /// <summary>
        /// Purchase-button grid: a star column holds the buttons, stacked in rows 0 and 1, plus a
        /// 5-unit right margin; it is made visible only by GetSubscriptionDetails.
        /// </summary>
        Grid SelectSubscriptionGrid;
        /// <summary>
        /// Error row, shown only from the catch block of GetSubscriptionDetails; its label sits in
        /// column 2, after a 5-unit margin and a 15-unit spacer.
        /// </summary>
        Grid WrongSettingSubscriptionGrid;
        /// <summary>
        /// "Connecting to store" row, shown by OnAppearing and hidden again once the fetch finishes
        /// or fails.
        /// </summary>
        Grid LoadingSettingsGrid;
        BoxView MonthlySubscriptionIconView;
        MyButton MonthlySubscriptionButton;
        BoxView AnnualSubscriptionIconView;
        MyButton AnnualSubscriptionButton;
        /// <summary>
        /// Static flag set to true on every OnAppearing; being static, it is readable without a
        /// page instance.
        /// </summary>
        public static bool ShowNewSubscriptionView;
        /// <summary>
        /// One row per community name: column 0 (5 units wide) holds a colored bar, column 1 holds
        /// the name.
        /// </summary>
        Grid CommunityListGrid;
        /// <summary>
        /// Sits in the terms section of the scroll content; its IsVisible is always toggled
        /// together with PageScrollView's.
        /// </summary>
        ExtendedWebView webview;
        ScrollView PageScrollView;
        Grid CancelInfoGrid;
        StackLayout CloseWebViewButtonStackLayout;
        /// <summary>
        /// Replaced with a fresh model on each accepted purchase click, so a license type from an
        /// earlier click is not carried over.
        /// </summary>
        private IAPSubscriptionInputModel input;
        public UserSubscription()
        {
            // Builds every view up front; none of the data-dependent sections are filled here,
            // since that happens in GetSubscriptionDetails once the page appears.
            ProgressLoadingView = new LoadingView("Loading");

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();
            headerview = new HeaderWithLableView();
            SubscriptionInfoLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle };
            CancelInfoLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle };
            monthlyprice = string.Empty;
            yearlyprice = string.Empty;


            MonthlyButtonText = CustomStrings.MySubscription_MonthlySubscriptionButtonText;
            AnnuallyButtonText = CustomStrings.MySubscription_AnnualSubscriptionButtonText;

            SelectSubscriptionGrid = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength (5)},

                },
                ColumnSpacing = 0,
                RowSpacing = 0,

                IsVisible = false
            };

            WrongSettingSubscriptionGrid = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (5)},
                        new ColumnDefinition { Width=new GridLength (15)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength (5)},

                },
                ColumnSpacing = 0,
                RowSpacing = 0,

                IsVisible = false
            };
            LoadingSettingsGrid = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (5)},
                        new ColumnDefinition { Width=new GridLength (15)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength (5)},

                },
                ColumnSpacing = 0,
                RowSpacing = 0,

                IsVisible = false
            };
            MonthlySubscriptionIconView = new BoxView { Style = CustomStyles.FormsLightGrayIconViewStyle };
            // ClassId "NS" is the value the click handlers test; while a button keeps it, a click
            // shows the not-logged-in message instead of recording a purchase.
            MonthlySubscriptionButton = new MyButton { ClassId = "NS", TextColor = Color.Blue };

            AnnualSubscriptionIconView = new BoxView { Style = CustomStyles.FormsLightGrayIconViewStyle };
            AnnualSubscriptionButton = new MyButton { ClassId = "NS", TextColor = Color.Blue };
            CommunityListGrid = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (5)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},

                },

                ColumnSpacing = 5,
                RowSpacing = 0,

                IsVisible = false
            };


            // Starts at a small 100x100 request; UpgradeTermsButtonClicked switches it to
            // fill-and-expand in both directions.
            webview = new ExtendedWebView { HeightRequest = 100, WidthRequest = 100 };

            PageScrollView = new ScrollView();
            CancelInfoGrid = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (5)},
                        new ColumnDefinition { Width=new GridLength (15)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},

                },
                ColumnSpacing = 0,
                RowSpacing = 0,

                IsVisible = false
            };
            CloseWebViewButtonStackLayout = new StackLayout
            {
                Padding = 5,
                Spacing = 0,
                IsVisible = false
            };

            input = new IAPSubscriptionInputModel();
            // Header shows the current community name when a community id is stored, otherwise the
            // generic subscription title; for example, an empty or null CurrentCommunityId gives
            // the generic title.
            headerview.HeaderlblText.Text = string.IsNullOrEmpty(Settings.CurrentCommunityId) ? CustomStrings.MySubscription_UserSubscription : Settings.CurrentCommunityName;


            var Header_With_LableStackLayout = new Grid
            {
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (1, GridUnitType.Star) },
                        new ColumnDefinition { Width=new GridLength (5)},
                        new ColumnDefinition { Width=new GridLength (CustomStyles.HeaderButtonSize)},
                        new ColumnDefinition { Width=new GridLength (5)},

                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 10

            };
            var BoxView1 = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };
            // The subscription message label takes the star column 0; the other three columns only
            // reserve fixed widths on the right.
            Header_With_LableStackLayout.Children.Add(SubscriptionInfoLabel, 0, 0);

            var BoxView2 = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };
            // Same column scheme as the error rows: a blue bar in column 0, the 15-unit spacer in
            // column 1, and the cancel text in the star column 2.
            CancelInfoGrid.Children.Add(BoxView2, 0, 0);
            CancelInfoGrid.Children.Add(CancelInfoLabel, 2, 0);

            var Backbtn_StackLayout = new Grid
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width=new GridLength (5)},
                        new ColumnDefinition { Width=new GridLength (15)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength (5)},

                },
                ColumnSpacing = 0,
                RowSpacing = 0,

                IsVisible = true,

            };
            var Backbtn_StackLayout_StackLayout = new StackLayout
            {
                Children = { Backbtn_StackLayout },
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };


            MyLabel MissingSetupinfo = new MyLabel
            {
                Text = CustomStrings.MySubscription_ErrorSetupText,

                Style = CustomStyles.MyHeaderLabelStyle
            };
            WrongSettingSubscriptionGrid.Children.Add(MissingSetupinfo, 2, 0);

            MyLabel LoadingSetupinfo = new MyLabel
            {
                Text = CustomStrings.MySubscription_ConnectingStoreText,

                Style = CustomStyles.MyLabelStyle
            };
            LoadingSettingsGrid.Children.Add(LoadingSetupinfo, 2, 0);

            var cancel = new MyButton
            {
                Text = "Back",
                Style = CustomStyles.CancelButtonStyle
            };
            // Pops this page off the navigation stack; the returned task is not awaited, so the
            // handler ends immediately.
            cancel.Clicked += (sender, e) => {
                Navigation.PopAsync();
                return;
            };
            var cancelstakllayout = new StackLayout
            {
                Children = { cancel },
                Spacing = 0,
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = Color.White
            };

            var closeWebViewButton = new MyButton
            {
                Text = "Close",
                Style = CustomStyles.CancelButtonStyle
            };
            // Acts only while the web view is showing: it restores the scroll view and hides both
            // the web view and this button's own container, mirroring the back-button override.
            closeWebViewButton.Clicked += (sender, e) => {
                if (webview.IsVisible)
                {
                    CloseWebViewButtonStackLayout.IsVisible = false;
                    PageScrollView.IsVisible = true;
                    webview.IsVisible = false;
                }
            };

            CloseWebViewButtonStackLayout.Children.Add(closeWebViewButton);


            MonthlySubscriptionButton.Clicked += (sender, e) => {


                // Only a button whose ClassId is no longer "NS" records a purchase; otherwise the
                // store-login error message is shown.
                if (MonthlySubscriptionButton.ClassId != "NS")
                {
                    MonthlySubscriptionButton.Text = CustomStrings.MySubscription_Processing;
                    // A new input model per click, tagged "Monthly"; the caption change gives
                    // immediate feedback until GetSubscriptionDetails resets it.
                    input = new IAPSubscriptionInputModel();
                    input.LicenseType = "Monthly";

                    return;
                }
                else
                {
                    MethodExtensions.ErrorMessage(null, CustomStrings.NotloggedInStoreMsg);
                    return;
                }
            };
            // Same gate as the monthly button, but it records "Annual" as the license type.
            AnnualSubscriptionButton.Clicked += (sender, e) => {
                if (AnnualSubscriptionButton.ClassId != "NS")
                {
                    AnnualSubscriptionButton.Text = CustomStrings.MySubscription_Processing;
                    input = new IAPSubscriptionInputModel();
                    input.LicenseType = "Annual";
                    return;
                }
                else
                {
                    MethodExtensions.ErrorMessage(null, CustomStrings.NotloggedInStoreMsg);
                    return;
                }
            };
            var termsbtn = new MyButton
            {
                Text = "Upgrade Terms",
            };
            var termslbl = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H4,
                TextColor = CustomColors.HeaderStackBgColorHex,
                Text = "Upgrade Terms",
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Terms heading and web view are stacked together, so the web view scrolls inside the
            // page content until it is switched to full view.
            var termsbtn_stl = new StackLayout
            {
                Children = { termslbl, webview },
                Spacing = 10,
                Padding = new Thickness(5, 5, 5, 5),
            };

            // Child order fixes the vertical order of sections; hidden sections take no space, so
            // only the sections revealed after the fetch appear between the header label and the
            // terms.
            PageScrollView.Content = new StackLayout
            {
                Children =
            {
                headerview,
                Header_With_LableStackLayout,
                CommunityListGrid,
                CancelInfoGrid,
                SelectSubscriptionGrid,
                WrongSettingSubscriptionGrid,
                LoadingSettingsGrid,
                termsbtn_stl,
                cancelstakllayout,


            },
                Spacing = 0
            };

            LoadTerms();



            // The header sits outside the scroll view, so it stays fixed while the rest of the
            // page scrolls.
            PageContent = new StackLayout
            {
                Children = { MyHeader, PageScrollView },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            // Called after PageContent is assigned, so the base page works with the finished
            // layout.
            UpdateContent();


            Content.SizeChanged += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// Switches to the full terms view: the web view expands and the scroll view is hidden. The
        /// close button or the back button reverses this.
        /// </summary>
        void UpgradeTermsButtonClicked(object sender, EventArgs e)
        {
            webview.IsVisible = true;
            webview.VerticalOptions = LayoutOptions.FillAndExpand;
            webview.HorizontalOptions = LayoutOptions.FillAndExpand;

            PageScrollView.IsVisible = false;

            CloseWebViewButtonStackLayout.IsVisible = true;
        }
        public void LoadTerms()
        {
        }


        /// <summary>
        /// Runs on every appearance, so the data is refetched each time. GetSubscriptionDetails is
        /// async void, so this method returns before the result arrives, leaving the connecting row
        /// and the popup visible meanwhile.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadingSettingsGrid.IsVisible = true;
            ShowNewSubscriptionView = true;
            GetSubscriptionDetails();
        }
        /// <summary>
        /// Back press order: an open web view is closed first and the press is consumed; next, an
        /// active popup swallows the press; only then does default navigation run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (webview.IsVisible && !PageScrollView.IsVisible)
            {
                webview.IsVisible = false;
                PageScrollView.IsVisible = true;
                return true;
            }
            if (PopupIsActive)
                return true;
            else
                return base.OnBackButtonPressed();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();


        }

        /// <summary>
        /// Fetches settings for the stored user name and chooses which sections to show. Any
        /// exception, including one from the service call, lands in the catch block, which shows
        /// the error row.
        /// </summary>
        async void GetSubscriptionDetails()
        {
            try
            {
                // Restores the captions in case an earlier click left them showing the processing
                // text.
                MonthlySubscriptionButton.Text = MonthlyButtonText;
                AnnualSubscriptionButton.Text = AnnuallyButtonText;
                // Hidden until the branch logic below decides whether purchase buttons apply, so
                // they never flash while loading.
                SelectSubscriptionGrid.IsVisible = false;
                ShowPopup(ProgressLoadingView);

                SubscriptionServices Data = new SubscriptionServices();
                string UserName = Settings.UserName;
                CancelInfoGrid.IsVisible = false;
                UserIAPViewForMobile_V2 subscriptionInfo = await Data.GetUserIAPSettings_V2(UserName);//get apple subscription
                if (subscriptionInfo != null)
                {
                    CommunityListGrid.IsVisible = false;

                    // A null message from the service falls back to the no-subscription text; an
                    // empty string is shown as is.
                    SubscriptionInfoLabel.Text = subscriptionInfo.MessageInfoText == null ? CustomStrings.MySubscription_NoSubscriptionText : subscriptionInfo.MessageInfoText;

                    // Cancel info appears only when the service sends non-empty text; it was
                    // hidden above, so stale text from a previous appearance stays hidden.
                    if (!string.IsNullOrEmpty(subscriptionInfo.CancelInfoText))
                    {
                        CancelInfoLabel.Text = subscriptionInfo.CancelInfoText;
                        CancelInfoGrid.IsVisible = true;
                    }

                    //show all communities in list view that a user has current subscription
                    LoadingSettingsGrid.IsVisible = false;
                    // Branch table: PP with either IAP flag lists communities; PP with neither
                    // lists communities too; no PP and no IAP shows purchase buttons. Example:
                    // PP=false with IAPMonthly=true matches no branch, so only the message and any
                    // cancel info are shown.
                    if (subscriptionInfo.PP && (subscriptionInfo.IAPAnnual || subscriptionInfo.IAPMonthly))//a member of premium community that also has monthly or annual iap account subscribed
                    {
                        CommunityListGrid.IsVisible = true;
                        // Each name gets its own row index, for example count 0 puts the bar at
                        // (0,0) and the name at (1,0), and count 1 uses row 1. The grid adds rows
                        // as children are placed.
                        for (int count = 0; count < subscriptionInfo.PPCommunityiesName.Count(); count++)
                        {
                            var temp = subscriptionInfo.PPCommunityiesName[count];
                            var Sample = new BoxView { Style = CustomStyles.FormsTitleNameIconViewStyle };
                            Sample.BackgroundColor = CustomColors.CustomRedBrownHex;
                            var info = new MyLabel
                            {
                                VerticalOptions = LayoutOptions.Center,
                                Text = temp,
                            };
                            CommunityListGrid.Children.Add(Sample, 0, count);
                            CommunityListGrid.Children.Add(info, 1, count);
                        }
                    }
                    else if (subscriptionInfo.PP && !subscriptionInfo.IAPAnnual && !subscriptionInfo.IAPMonthly)//community owner has paypal subscription
                    {
                        CommunityListGrid.IsVisible = true;
                        for (int count = 0; count < subscriptionInfo.PPCommunityiesName.Count(); count++)
                        {
                            var temp = subscriptionInfo.PPCommunityiesName[count];
                            var Sample = new BoxView { Style = CustomStyles.FormsTitleNameIconViewStyle };
                            Sample.BackgroundColor = CustomColors.CustomRedBrownHex;
                            // Unlike the first branch, the name label here keeps its default
                            // vertical alignment.
                            var info = new MyLabel
                            {
                                Text = temp,
                            };
                            CommunityListGrid.Children.Add(Sample, 0, count);
                            CommunityListGrid.Children.Add(info, 1, count);
                        }
                    }
                    else if (!subscriptionInfo.IAPAnnual && !subscriptionInfo.IAPMonthly)//community owner doesn't have iap
                    {
                        if (subscriptionInfo.IsPremiumFeatureEnabled)
                        {
                            // Monthly button in row 0 and annual in row 1 of the single content
                            // column.
                            SelectSubscriptionGrid.Children.Add(MonthlySubscriptionButton, 0, 0);
                            SelectSubscriptionGrid.Children.Add(AnnualSubscriptionButton, 0, 1);
                            SelectSubscriptionGrid.IsVisible = true;
                        }
                        else
                        {
                            SelectSubscriptionGrid.Children.Add(MonthlySubscriptionButton, 0, 0);
                            SelectSubscriptionGrid.Children.Add(AnnualSubscriptionButton, 0, 1);
                            SelectSubscriptionGrid.IsVisible = true;
                        }
                    }

                    // The popup closes only after the visible sections are set, so the page is
                    // never shown half-updated.
                    ClosePopup();
                }
                else
                {
                    // A null result is treated as "no info": the connecting row is hidden and the
                    // no-info text is shown, but the error row stays hidden.
                    LoadingSettingsGrid.IsVisible = false;
                    SubscriptionInfoLabel.Text = CustomStrings.MySubscription_NoInfoFoundText;
                    ClosePopup();

                }

            }
            catch (Exception)
            {

                // On failure, the connecting row gives way to the error row and the no-info
                // message, and the popup is closed so the page is not left blocked.
                LoadingSettingsGrid.IsVisible = false;
                WrongSettingSubscriptionGrid.IsVisible = true;
                SubscriptionInfoLabel.Text = CustomStrings.MySubscription_NoInfoFoundText;
                ClosePopup();


            }
        }

        async void HandleProductPurchaseSuccess(object sender, EventArgs e)
        {

        }





    }
}
