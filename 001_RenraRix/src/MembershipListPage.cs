/*
 * Builds a membership screen with two swipeable panes: the full list of membership signups and a
 * filtered "My Memberships" list. A tab strip and a horizontal carousel switch between them, and
 * the tab handler and the swipe handler keep the two in step. Each time the page appears it does
 * one of two things. If a caller has set membershipPayGateDetails, it shows a payment panel;
 * otherwise, if the shared RefreshMembership flag is set, it reloads both lists from the
 * membership service. It then removes certain pages that sit directly beneath it in the navigation
 * stack. The payment panel hides the carousel, lists the products with any discount and the total,
 * collects card details, turns them into a token and posts the payment; on success it restores the
 * carousel and reloads. The delete handler asks for confirmation, calls the service with the
 * product id carried on the button, and then reloads too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class MembershipListPage : CustomContentPage
    {
        #region ***** Variables ******

        /// <summary>
        /// Shared loading overlay. It is passed to ShowPopup before every service call and removed
        /// with ClosePopup once the call returns or fails.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        FooterView MyFooter = new FooterView();
        HeaderWithLableView Headerview = new HeaderWithLableView();

        /// <summary>
        /// Tab entries handed to TabSection at the end of the constructor. Their order matters:
        /// entry 0 is signups and entry 1 is my memberships, which matches the carousel page order
        /// built in SetupSliderView.
        /// </summary>
        List<TabBindings> lsttabbinding = new List<TabBindings>();
        TabViewWithBoldName TabSection = new TabViewWithBoldName(true, false);
        /// <summary>
        /// These two constants serve both as tab names and as the case labels in
        /// TabSection_SelectedIndexChanged. Changing either text therefore changes the tab and its
        /// match together.
        /// </summary>
        private const string myMembershipString = "My Memberships";
        private const string membershipSignupsString = "Memberships";

        /// <summary>
        /// Each pane is wrapped in a ContentView so its width can be forced to the page width in
        /// the SizeChanged handler. That makes every pane exactly one carousel page wide.
        /// </summary>
        ContentView myMembershipCV = new ContentView();
        ContentView membershipSignupsCV = new ContentView();

        private MyLabel membershipHeaderLabel = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "View all current active memberships.",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.Start,
            TextColor = CustomColors.GrayLabelColor,
            FontSize = CustomFonts.H4,
            Margin = new Thickness(0, 10, 0, 5),
        };

        /// <summary>
        /// Header for the signups pane. LoadDetail hides it when the service returns an empty list.
        /// </summary>
        private MyLabel membershipSignupHeaderLabel = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Select your membership type.",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.Start,
            TextColor = CustomColors.GrayLabelColor,
            FontSize = CustomFonts.H4,
            Margin = new Thickness(0, 10, 0, 20),
        };

        StackLayout myMembershipStackLayout = new StackLayout
        {
            Padding = 5,
            Spacing = 5,
            BackgroundColor = CustomColors.IXVODEXLightGrayV6
        };

        /// <summary>
        /// Holds the signups list view. LoadDetail also adds and removes the "No Membership Signup
        /// found" message cell here.
        /// </summary>
        StackLayout membershipSignupsStackLayout = new StackLayout
        {
            Padding = 5,
            Spacing = 0,
            BackgroundColor = CustomColors.IXVODEXLightGrayV6
        };

        /// <summary>
        /// Payment panel. It sits inside the scroll view under the tab strip and starts hidden.
        /// LoadPaymentView fills and shows it; cancelling or paying successfully clears and hides
        /// it again.
        /// </summary>
        StackLayout paymentSL = new StackLayout
        {
            Padding = 5,
            Spacing = 0,
            Margin = 10,
            BackgroundColor = CustomColors.IXVODEXLightGrayV6,
            IsVisible = false
        };

        /// <summary>
        /// Horizontal pager for the two panes. A swipe raises OnSwipe with the zero-based page
        /// index, and its height is recalculated whenever the page content changes size.
        /// </summary>
        CarouselLayout sliderScrollCarouselView = new CarouselLayout
        {
            Orientation = ScrollOrientation.Horizontal,

            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = CustomColors.IXVODEXLightGrayV6
        };

        /// <summary>
        /// Row whose children are the carousel pages, added left to right in SetupSliderView.
        /// </summary>
        StackLayout sliderElementStacklyout = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Padding = 0,
            Spacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.White,
        };

        /// <summary>
        /// Cleared at the start of every non-null result in LoadDetail.
        /// </summary>
        StackLayout membershipsDetialSL = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            BackgroundColor = CustomColors.IXVODEXLightGrayV6
        };

        /// <summary>
        /// Set from outside before this page reappears. OnAppearing consumes it once and resets it
        /// to null, so the next appearance falls back to the normal reload path.
        /// </summary>
        public MembershipPayGateDetails membershipPayGateDetails;

        #endregion

        #region " Inner Cell variables "

        /// <summary>
        /// Item sources for the two list views. A signup whose status counts as owned is added to
        /// both collections, as separate SignUpNewSubView objects.
        /// </summary>
        ObservableCollection<SignUpNewSubView> listSignups = new ObservableCollection<SignUpNewSubView>();
        ObservableCollection<SignUpNewSubView> listMyMemberships = new ObservableCollection<SignUpNewSubView>();
        /// <summary>
        /// Scrolling is turned off so that the surrounding InnerScrollView does the scrolling. For
        /// the same reason LoadDetail sets this view's height explicitly from the row count.
        /// </summary>
        CustomListView lvSignup = new CustomListView
        {
            ItemTemplate = new DataTemplate(typeof(SignupSubViewCell)),
            GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader)),
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            SeparatorVisibility = SeparatorVisibility.None,
            HasUnevenRows = true,
            IsEnableScroll = false,
            IsEnableVerticalScrollIndicator = false
        };
        CustomListView lvMyMembership = new CustomListView
        {
            ItemTemplate = new DataTemplate(typeof(SignupSubViewCell)),
            GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader)),
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            SeparatorVisibility = SeparatorVisibility.None,
            HasUnevenRows = true,
            IsEnableScroll = false,
            IsEnableVerticalScrollIndicator = false
        };

        #endregion

        /// <summary>
        /// Sent to the service as NetworkCode. It is null when the constructor's default argument
        /// is used.
        /// </summary>
        private string NetworkId = string.Empty;

        public MembershipListPage(string NetworkCodeId = null, bool ShowFooter = true)
        {
            NetworkId = NetworkCodeId;
            // Raising the shared flag makes the first OnAppearing load the lists; OnAppearing
            // lowers it again before loading.
            MethodExtensions.RefreshMembership = true;
            lvSignup.ItemsSource = listSignups;
            lvMyMembership.ItemsSource = listMyMemberships;
            // The header starts on the signups title because signups is the first tab.
            Headerview.HeaderlblText.Text = membershipSignupsString;
            lsttabbinding.Add(new TabBindings() { TabName = membershipSignupsString });
            lsttabbinding.Add(new TabBindings() { TabName = myMembershipString });

            myMembershipCV.Content = myMembershipStackLayout;
            membershipSignupsCV.Content = membershipSignupsStackLayout;

            sliderScrollCarouselView.OnSwipe += SliderScrollCarouselView_OnSwipe;
            // Removing the handler before adding it keeps exactly one subscription.
            TabSection.SelectedIndexChanged -= TabSection_SelectedIndexChanged;
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;

            myMembershipStackLayout.Children.Add(lvMyMembership);
            membershipSignupsStackLayout.Children.Add(lvSignup);

            // Inner scroll area holding the header, the tabs and the payment panel. The carousel
            // is not inside it; it is a sibling further down in PageContent.
            var InnerScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                        Headerview,
                        TabSection, paymentSL
                    },
                    Spacing = 0,
                    BackgroundColor = CustomColors.IXVODEXLightGrayV6
                },
                Padding = 0,
            };
            MyFooter.IsVisible = ShowFooter;
            var _MainScrollView = new ContentView
            {
                Content = InnerScrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            PageContent = new StackLayout
            {
                Children = {
                    MyHeader,
                    _MainScrollView,
                    sliderScrollCarouselView,
                    MyFooter
                },
                Spacing = 0,
                BackgroundColor = CustomColors.IXVODEXLightGrayV6
            };

            UpdateContent();
            // Runs on every size change of Content. Both pane widths are set to Content.Width, and
            // TabSection_SelectedIndexChanged relies on that when it scrolls to SelectedIndex *
            // Content.Width.
            Content.SizeChanged += (s, e) =>
            {
                myMembershipCV.WidthRequest = Content.Width;
                myMembershipCV.MinimumWidthRequest = Content.Width;

                membershipSignupsCV.WidthRequest = Content.Width;
                membershipSignupsCV.MinimumWidthRequest = Content.Width;

                if (ShowFooter)
                {
                    // Example with the footer shown: Content.Height 800, HeaderGridHight 60 and
                    // FooterGridHeight 70 give 800 - 60 - 120 - 70 = 550.
                    sliderScrollCarouselView.HeightRequest = Content.Height - CustomStyles.HeaderGridHight - 120 - CustomStyles.FooterGridHeight;
                    sliderScrollCarouselView.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight - 120 - CustomStyles.FooterGridHeight;
                }
                else
                {
                    // Without the footer the footer height is not subtracted. With the same
                    // numbers, 800 - 60 - 115 = 625.
                    sliderScrollCarouselView.HeightRequest = Content.Height - CustomStyles.HeaderGridHight - 115;
                    sliderScrollCarouselView.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight - 115;
                }
            };
            SetupSliderView();
            // The bindings are assigned before Bind is called, so the tab strip is built from both
            // entries.
            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");
        }

        /// <summary>
        /// Chooses between showing the payment panel and reloading, then removes a few pages
        /// sitting beneath this one in the navigation stack.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The payment branch wins. When it runs, no reload happens on this appearance even if
            // RefreshMembership is set, and the flag stays set for a later appearance.
            if (membershipPayGateDetails != null)
            {
                LoadPaymentView(membershipPayGateDetails);
                membershipPayGateDetails = null;
            }
            else if (MethodExtensions.RefreshMembership)
            {
                // The flag is lowered before loading so a later appearance does not repeat the
                // load unless something raises it again.
                MethodExtensions.RefreshMembership = false;
                LoadDetail();
            }

            #region " Signup details "

            try
            {
                // Looks at the page directly beneath this one (Count - 2). With fewer than two
                // pages, or a main page that is not a NavigationPage, this throws, and the catch
                // below hands the exception to ExceptionHelper.
                var item = (((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count - 2]);
                if (item.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                {
                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(item);
                }
                // The stack is read again because the removal above shifts it. Example: with [...,
                // SignupDetailPage, LinkedDataTeamEligibiltyPage, this], the first check removes
                // the eligibility page, and SignupDetailPage then moves to Count - 2 and is
                // removed here. Checking in the opposite order would leave the eligibility page in
                // place.
                item = (((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count - 2]);
                if (item.GetType().Name == typeof(SignupDetailPage).Name)
                {
                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(item);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            #endregion
        }

        /// <summary>
        /// The event carries the tab's name rather than its index. A name matching neither constant
        /// falls through with selectedIndex 0, which is the signups pane.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            try
            {
                var selectedIndex = 0;
                switch (e)
                {
                    case myMembershipString:
                        // Goto My memberships
                        selectedIndex = 1;
                        break;
                    case membershipSignupsString:
                        // Goto Membership signups
                        selectedIndex = 0;
                        break;
                }

                sliderScrollCarouselView.SelectedIndex = selectedIndex;
                // The horizontal offset is index times page width. For example, index 1 with
                // Content.Width 400 scrolls to x = 400 and keeps the current vertical offset.
                sliderScrollCarouselView.ScrollToAsync(sliderScrollCarouselView.SelectedIndex * Content.Width, sliderScrollCarouselView.ScrollY, true);
                // Calling the swipe handler directly updates the tab highlight in the same way as
                // a real swipe.
                SliderScrollCarouselView_OnSwipe(null, selectedIndex);
            }
            catch (Exception)
            {
            }
        }

        private void SliderScrollCarouselView_OnSwipe(object sender, int e)
        {
            // The carousel index is zero-based while ActivateTab receives e + 1, so page 0
            // activates tab 1.
            TabSection.ActivateTab(e + 1);
        }

        /// <summary>
        /// Page order is signups first and my memberships second. It must match the order of
        /// lsttabbinding and the index mapping in TabSection_SelectedIndexChanged.
        /// </summary>
        void SetupSliderView()
        {
            var messagingCenter_ScrollView = new InnerScrollView
            {
                Content = myMembershipCV
            };
            var signups_ScrollView = new InnerScrollView
            {
                Content = membershipSignupsCV
            };

            // Insertion order sets the carousel pages: this child becomes page 0 and the next
            // becomes page 1.
            sliderElementStacklyout.Children.Add(signups_ScrollView);
            sliderElementStacklyout.Children.Add(messagingCenter_ScrollView);
            sliderScrollCarouselView.Content = sliderElementStacklyout;
        }

        /// <summary>
        /// Called from OnAppearing, after a successful payment and after a successful delete. It is
        /// async void, so callers do not wait for it, and its exceptions are caught here.
        /// </summary>
        async void LoadDetail()
        {
            try
            {
                MembershipService modelAccess = new MembershipService();
                ShowPopup(ProgressLoadingView, true);

                // Request built from the stored settings plus the network code given to the
                // constructor.
                var innerInput = new BaseCommunityInput
                {
                    CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                    Username = Settings.UserName,
                    NetworkCode = NetworkId,
                    UserId = Settings.CurrentCommunityCurrentMemberId
                };
                var allSignups = await modelAccess.MembershipList(innerInput);

                // On a null result nothing is cleared, so the rows from the previous load stay on
                // screen. The finally block still closes the overlay.
                if (allSignups != null)
                {
                    // The two lists and any earlier message cell are cleared on every non-null
                    // result, so a reload replaces the old rows rather than appending to them.
                    membershipsDetialSL.Children.Clear();
                    listMyMemberships.Clear();
                    listSignups.Clear();
                    // ToList takes a copy, so message cells can be removed from Children while
                    // looping over that copy.
                    foreach (var messageCell in membershipSignupsStackLayout.Children.OfType<MessageInnerCell>().ToList())
                    {
                        membershipSignupsStackLayout.Children.Remove(messageCell);
                    }
                    // When this check fails, the else branch below shows the empty-list message
                    // instead of rows.
                    if (allSignups.IsNotNullAndEmpty())
                    {
                        foreach (var signup in allSignups)
                        {
                            // Get Requirements
                            var canNotOpenItem = false;
                            var deadlineTimeString = string.Empty;
                            // Each card string has its tags removed by the non-greedy pattern and
                            // is appended after a newline. Cards "<b>A</b>" and "B" give "\nA\nB".
                            // A null CardItems throws here and ends in the catch with the generic
                            // error message.
                            if (signup.CardItems.Count > 0)
                            {
                                foreach (var card in signup.CardItems)
                                {
                                    var noHtmlString = Regex.Replace(card, "<.*?>", string.Empty);
                                    deadlineTimeString = $"{deadlineTimeString}\n{noHtmlString}";
                                }
                            }

                            // Only Purchased, ActivityPeriodNotStarted and Expired signups also go
                            // into My Memberships. Every signup, whatever its status, is added to
                            // listSignups below.
                            if (signup.MembershipStatus == MembershipCardStatus.Purchased || signup.MembershipStatus == MembershipCardStatus.ActivityPeriodNotStarted || signup.MembershipStatus == MembershipCardStatus.Expired)
                            {
                                listMyMemberships.Add(new SignUpNewSubView
                                {
                                    Title = signup.Title,
                                    Price = signup.Cost,
                                    BackgroundImagesource = signup.ImageUrl,
                                    CanNotOpenItem = canNotOpenItem,
                                    GroupPlayId = signup.Id,
                                    NetworkId = signup.NetworkCommunityId,
                                    ActivityType = signup.ActivityType,
                                    MembershipModel = signup,
                                    DeadLineTime = deadlineTimeString,
                                    GroupPlayManagerId = signup.GroupPlayManagerId,
                                    Location = signup.Venue,
                                    ManuallyFavoriteInput = new ManuallyFavoriteInput
                                    {
                                        CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                                        ActivityId = signup.Id,
                                        UserName = Settings.UserName,
                                        ActivityType = signup.ActivityType,
                                        IsFav = signup.IsFavourite,
                                    }
                                });
                            }

                            listSignups.Add(new SignUpNewSubView
                            {
                                Title = signup.Title,
                                Price = signup.Cost,
                                BackgroundImagesource = signup.ImageUrl,
                                CanNotOpenItem = canNotOpenItem,
                                GroupPlayId = signup.Id,
                                NetworkId = signup.NetworkCommunityId,
                                ActivityType = signup.ActivityType,
                                MembershipModel = signup,
                                DeadLineTime = deadlineTimeString,
                                GroupPlayManagerId = signup.GroupPlayManagerId,
                                Location = signup.Venue,
                                ManuallyFavoriteInput = new ManuallyFavoriteInput
                                {
                                    CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                                    ActivityId = signup.Id,
                                    UserName = Settings.UserName,
                                    ActivityType = signup.ActivityType,
                                    IsFav = signup.IsFavourite,
                                }
                            });
                        }
                        // Heights are set only when a content width has been stored. Otherwise the
                        // non-scrolling list views keep whatever height they already had.
                        if (Settings.ContentWidth.IsNotNullOrEmpty())
                        {
                            // Per-row height is derived from the content width. Example with
                            // ContentWidth "400": (int)400.0 = 400, × 4.5 = 1800, / 10 = 180, + 17
                            // = 197, so three rows request 591. The int cast applies before the
                            // multiplication, so "400.7" is also treated as 400.
                            lvMyMembership.MinimumHeightRequest = lvMyMembership.HeightRequest = ((((int)Convert.ToDouble(Settings.ContentWidth) * 4.5) / 10) + 17) * listMyMemberships.Count;
                            lvSignup.MinimumHeightRequest = lvSignup.HeightRequest = ((((int)Convert.ToDouble(Settings.ContentWidth) * 4.5) / 10) + 17) * listSignups.Count;
                        }
                    }
                    else
                    {

                        // This branch adds a message cell each time it runs. Any earlier one is
                        // removed above before this point.
                        membershipSignupHeaderLabel.IsVisible = false;
                        // Added at the end of the signups stack, after the list view. The removal
                        // loop above ensures at most one of these cells is present.
                        membershipSignupsStackLayout.Children.Add(new MessageInnerCell("No Membership Signup found", CustomColors.CustomLabelColor, Color.Transparent));
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including a service exception or a null CardItems, produces the
                // same generic error message.
                await MethodExtensions.ErrorMessage();
            }
            finally
            {
                // Runs on every path, including the null-result path and the error path, so the
                // overlay never stays open after a load.
                ClosePopup();
            }
        }

        /// <summary>
        /// Builds a white card for one MyMembershipView. A two-column, three-row grid holds the
        /// product name across row 0, purchase and expiry dates in row 1, and cost and auto-renew
        /// in row 2. A red delete button sits below the grid, and the whole card is wrapped in a
        /// bordered frame.
        /// </summary>
        StackLayout GetMembershipView(MyMembershipView myMembership)
        {
            Grid grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                },
                ColumnSpacing = 5,
                RowSpacing = 5,
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };

            // Both name labels are created, but only one is visible: MyLabel on Android and
            // MyHelveticaLabel on iOS. On any other platform neither is shown. The same pairing is
            // repeated for every text in the payment panel.
            var productNameLabel = new MyLabel
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = CustomColors.NetworkBlackLabelColor,
                IsVisible = DeviceInfo.Platform == DevicePlatform.Android,
                Text = myMembership.ProductName
            };
            var productNameHelveticaLabel = new MyHelveticaLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = CustomColors.NetworkBlackLabelColor,
                IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                FontSize = CustomFonts.H1,
                Text = myMembership.ProductName
            };

            var purchasedDateLabel = new MyLabel { Text = $"Purchased : {myMembership.PurchasedDate}", Style = CustomStyles.MembershipMyLabelStyle };
            // The expiry label is hidden when the expiry text is empty or exactly "-".
            var expiryDateLabel = new MyLabel { Text = $"Expires : {myMembership.ExpiryDate}", Style = CustomStyles.MembershipMyLabelStyle, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = myMembership.ExpiryDate.IsNotNullOrEmpty() && !myMembership.ExpiryDate.Equals("-") };
            // A missing price reads "Cost : Free"; a price of 12.5 reads "Cost : £12.5".
            var costDateLabel = new MyLabel { Text = !myMembership.Price.HasValue ? "Cost : Free" : $"Cost : £{myMembership.Price}", Style = CustomStyles.MembershipMyLabelStyle };
            var autoTenewLabel = new MyLabel { Text = "Auto-Renew : ", Style = CustomStyles.MembershipMyLabelStyle };
            var autoTenewImage = new MyImage
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = CustomStyles.HeaderButtonSize - 5,
                WidthRequest = CustomStyles.HeaderButtonSize - 5,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };
            if (myMembership.IsAutoRenew)
            {
                autoTenewImage.Source = CustomImages.GreenCheckImageSource;
            }
            else
            {
                autoTenewImage.Source = CustomImages.RedCrossImageSource;
            }

            var autoTenewStackLayout = new StackLayout
            {
                Children = { autoTenewLabel, autoTenewImage },
                Spacing = 0,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var productDetailsStackLayout = new StackLayout
            {
                Children = { productNameLabel, productNameHelveticaLabel },
                Spacing = 0,
                Padding = 0
            };

            #region " delete button "

            // ClassId carries the product id, which DeleteMembershipOrSubscription_Clicked reads
            // back to say which membership to delete. The button text contains "membership", so
            // that handler chooses the membership wording for its prompt.
            var deleteMembershipButton = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Delete and End membership",
                BackgroundColor = CustomColors.DarkRedColor,
                BorderColor = CustomColors.DarkRedColor,
                CornerRadius = 10,
                ClassId = myMembership.ProductId,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                WidthRequest = CustomStyles.LeaveAndSignUpWidth + 80,
                MinimumWidthRequest = CustomStyles.LeaveAndSignUpWidth + 80,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Removing the handler before adding it keeps one Clicked subscription per button.
            deleteMembershipButton.Clicked -= DeleteMembershipOrSubscription_Clicked;
            deleteMembershipButton.Clicked += DeleteMembershipOrSubscription_Clicked;

            #endregion
            grid.Children.Add(productDetailsStackLayout, 0, 0);
            // The name row spans both columns so a long product name is not squeezed into half the
            // card.
            Grid.SetColumnSpan(productDetailsStackLayout, 2);
            grid.Children.Add(purchasedDateLabel, 0, 1);
            grid.Children.Add(expiryDateLabel, 1, 1);
            grid.Children.Add(costDateLabel, 0, 2);
            grid.Children.Add(autoTenewStackLayout, 1, 2);

            var joinButtonStackLayout = new StackLayout
            {
                Children = { grid, deleteMembershipButton },
                Padding = new Thickness(0, 0, 0, 10),
                Spacing = 0,
            };

            var mainCardView = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = joinButtonStackLayout,
                BorderWidth = 1,
                Radius = 10,
                BorderColor = Color.White,
                BackgroundColor = Color.White,
            };

            StackLayout parentStackLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 5),
                Spacing = 0,
                Margin = 10,
                Children = { mainCardView }
            };

            return parentStackLayout;
        }

        /// <summary>
        /// Fills paymentSL with a product summary, card entry fields, a pay button and a cancel
        /// button. The parameter shadows the field of the same name, and OnAppearing clears that
        /// field after this call.
        /// </summary>
        void LoadPaymentView(MembershipPayGateDetails membershipPayGateDetails)
        {
            MyLabel CardDetailLabel;
            MyEntry txtFormCardNo, txtFormExpiryMonth, txtFormExpiryYear, txtFormCVV;
            // This switch happens before the product check below, so it applies even when nothing
            // is built. PaymentCloseTGR_Tapped and a successful payment are the paths that switch
            // it back.
            sliderScrollCarouselView.IsVisible = false;
            paymentSL.IsVisible = true;

            if (membershipPayGateDetails != null && membershipPayGateDetails.productList.IsNotNullAndEmpty())
            {
                var headerLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Products", TextColor = CustomColors.GrayLabelColor, FontSize = CustomFonts.H1, Margin = new Thickness(20, 20, 20, 0) };
                var paymentLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Stripe Payment", FontSize = CustomFonts.H1 };

                // Tapping this image closes the panel through the same handler as the CANCEL
                // button.
                var cancelImage = new MyImage { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand, Source = "blackcancel.png", WidthRequest = 20, HeightRequest = 20 };
                var storeTapGestureRecognizer = new TapGestureRecognizer();
                storeTapGestureRecognizer.Tapped -= PaymentCloseTGR_Tapped;
                storeTapGestureRecognizer.Tapped += PaymentCloseTGR_Tapped;
                cancelImage.GestureRecognizers.Clear();
                cancelImage.GestureRecognizers.Add(storeTapGestureRecognizer);

                var headerStack = new StackLayout { Children = { paymentLabel, cancelImage }, Spacing = 0, Padding = 0, Margin = new Thickness(20, 20, 20, 10), Orientation = StackOrientation.Horizontal };

                StackLayout ParentSL = new StackLayout { Spacing = 0, Padding = new Thickness(10) };
                StackLayout MainSL = new StackLayout { Spacing = 5, Padding = 10 };

                // Summary grid: a star column for names and an auto-width column for amounts. Rows
                // are appended with the running row counter.
                var EachRowGrid = new Grid { Padding = 0 };
                EachRowGrid.ColumnDefinitions.Add((new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }));
                EachRowGrid.ColumnDefinitions.Add((new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }));

                CustomFrameBorder OuterFrame = new CustomFrameBorder();
                OuterFrame.OutlineColor = CustomColors.CustomBlackHex;
                OuterFrame.Padding = 10;
                OuterFrame.Radius = 20;
                OuterFrame.BorderWidth = 1;
                OuterFrame.BorderColor = Color.Black;
                OuterFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
                OuterFrame.VerticalOptions = LayoutOptions.CenterAndExpand;
                OuterFrame.HasShadow = false;
                OuterFrame.BackgroundColor = Color.White;

                var lineBoxView = new BoxView { Style = CustomStyles.membershipBoxViewStyle };
                // First product carrying a PaymentRecipientId. It is used only to decide whether
                // the renewal notice is shown.
                var productDetail = membershipPayGateDetails.productList.IsNotNullOrEmpty() ? membershipPayGateDetails.productList.FirstOrDefault(x => x.PaymentRecipientId.IsNotNullOrEmpty()) : null;

                OuterFrame.Margin = 10;
                // Row counter example: two products with a discount of 5 fill rows 0 and 1 with
                // products, 2 with a line, 3 with the discount, 4 with a line, 5 with the total
                // and 6 with the final line. Without a discount, the total lands on row 3 and its
                // line on row 4.
                int row = 0;
                foreach (var membershipPayGate in membershipPayGateDetails.productList)
                {
                    var ID_PayGate = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = membershipPayGate.Name, FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                    var IDString_PayGate = new MyHelveticaLabel { Style = CustomStyles.CreateCommunityLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H2, Text = membershipPayGate.Name };
                    var stepOne = new StackLayout { Children = { ID_PayGate, IDString_PayGate }, Spacing = 0, Padding = 0 };
                    // A product without a price shows "Free"; otherwise "£" followed by the price.
                    var AmountLine_PayGate = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = !membershipPayGate.Price.HasValue ? "Free" : "£" + membershipPayGate.Price, FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                    var AmountString_PayGate = new MyHelveticaLabel { Style = CustomStyles.CreateCommunityLabelStyle, HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H2, Text = !membershipPayGate.Price.HasValue ? "Free" : "£" + membershipPayGate.Price, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };

                    var stepTwo = new StackLayout { Children = { AmountLine_PayGate, AmountString_PayGate }, Spacing = 0, Padding = 0 };
                    EachRowGrid.Children.Add(stepOne, 0, row);
                    EachRowGrid.Children.Add(stepTwo, 1, row++);
                }

                EachRowGrid.Children.Add(lineBoxView, 0, row++);

                // The discount row and its separator appear only when DiscountAmount is set and
                // not zero.
                if (membershipPayGateDetails.DiscountAmount != null && membershipPayGateDetails.DiscountAmount.Value != 0)
                {
                    var DiscountID_PayGate = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "Discount", FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                    var DiscountIDString_PayGate = new MyHelveticaLabel { Style = CustomStyles.CreateCommunityLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H2, Text = "Discount", VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                    var Discountstep1 = new StackLayout { Children = { DiscountID_PayGate, DiscountIDString_PayGate }, Spacing = 0, Padding = 0 };

                    var DiscountAmountLine_PayGate = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "£" + membershipPayGateDetails.DiscountAmount, FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                    var DiscountAmountString_PayGate = new MyHelveticaLabel
                    {
                        Style = CustomStyles.CreateCommunityLabelStyle,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = Color.Black,
                        IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                        FontSize = CustomFonts.H2,
                        Text = "£" + membershipPayGateDetails.DiscountAmount,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    var Discountstep2 = new StackLayout { Children = { DiscountAmountLine_PayGate, DiscountAmountString_PayGate }, Spacing = 0, Padding = 0 };
                    EachRowGrid.Children.Add(Discountstep1, 0, row);
                    EachRowGrid.Children.Add(Discountstep2, 1, row++);

                    var lineBoxView2 = new BoxView
                    {
                        Style = CustomStyles.membershipBoxViewStyle,
                    };

                    EachRowGrid.Children.Add(lineBoxView2, 0, row++);
                }

                // The total is shown exactly as TotalAmount supplies it. It is not recalculated
                // from the product prices or the discount here.
                var TotalAmount_PayGate = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "To pay now", FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                var TotalAmountString_PayGate = new MyHelveticaLabel { Style = CustomStyles.CreateCommunityLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H2, Text = "To pay now", VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                var total_step1 = new StackLayout { Children = { TotalAmount_PayGate, TotalAmountString_PayGate }, Spacing = 0, Padding = 0 };

                var Toatalline_PayGate = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "£" + membershipPayGateDetails.TotalAmount, FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };
                var ToatalString_PayGate = new MyHelveticaLabel { Style = CustomStyles.CreateCommunityLabelStyle, HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H2, Text = "£" + membershipPayGateDetails.TotalAmount, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center };

                var total_step2 = new StackLayout { Children = { Toatalline_PayGate, ToatalString_PayGate }, Spacing = 0, Padding = 0 };
                EachRowGrid.Children.Add(total_step1, 0, row);
                EachRowGrid.Children.Add(total_step2, 1, row++);

                // The grid joins MainSL at this point. Rows added to it afterwards still appear,
                // because MainSL holds the same grid object.
                MainSL.Children.Add(EachRowGrid);

                var discountLine = new BoxView
                {
                    Style = CustomStyles.membershipBoxViewStyle,
                };

                EachRowGrid.Children.Add(discountLine, 0, row++);

                #region " Label "
                // The renewal notice needs three things: a product with a recipient, a Type that
                // is not exactly "One off" (case-sensitive comparison), and a non-empty expiry
                // date.
                if (productDetail != null && productDetail.Type != "One off" && membershipPayGateDetails.ExpiryDate.IsNotNullOrEmpty())
                {
                    var warningLabel = new MyLabel
                    {
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalTextAlignment = TextAlignment.Start,
                        TextColor = CustomColors.GrayLabelColor,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Text = $"This membership will auto renew on {membershipPayGateDetails.ExpiryDate}, unless you cancel it in advance."
                    };
                    MainSL.Children.Add(warningLabel);
                    // Prorated products get a thin separator and an explanatory note. Otherwise
                    // the bottom margin moves onto the warning label so the spacing before the
                    // card fields stays the same.
                    if (productDetail.IsProRata)
                    {
                        MainSL.Children.Add(new BoxView
                        {
                            Style = CustomStyles.membershipBoxViewStyle,
                            HeightRequest = 5,
                            MinimumHeightRequest = 5
                        });
                        MainSL.Children.Add(new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            HorizontalTextAlignment = TextAlignment.Start,
                            TextColor = CustomColors.GrayLabelColor,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 0, 0, 10),
                            Text = "This membership is prorated, so if you are purchasing midterm you will receive a discount for the initial unused portion."
                        });
                    }
                    else
                    {
                        warningLabel.Margin = new Thickness(0, 0, 0, 10);
                    }
                }
                #endregion

                OuterFrame.Content = MainSL;

                ParentSL.Children.Add(OuterFrame);
                // Top-to-bottom order is title bar with close icon, "Products" heading, then the
                // framed summary. The pay frame and the cancel button are appended at the end.
                StackLayout MainPaySL = new StackLayout { Padding = 0, Spacing = 5, Children = { headerStack, headerLabel, ParentSL } };

                #region " CARD DETAILS "

                // Numeric fields with length caps: 16 digits for the card number, 2 each for month
                // and year, and 3 for the CVC.
                txtFormCardNo = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Card Number", Keyboard = Keyboard.Numeric, TabIndex = 0, MaxLength = 16 };
                txtFormExpiryMonth = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "MM", HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, TabIndex = 1, MaxLength = 2 };
                txtFormExpiryYear = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "YY", HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, TabIndex = 2, MaxLength = 2 };
                txtFormCVV = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "CVC", Keyboard = Keyboard.Numeric, TabIndex = 3, MaxLength = 3 };

                // Both expiry fields share one handler that trims input longer than two
                // characters.
                txtFormExpiryMonth.TextChanged += ExpiryDate_OnTextChanged;
                txtFormExpiryYear.TextChanged += ExpiryDate_OnTextChanged;

                // Month, year and CVC share one row in a 2:2:1 width ratio.
                Grid cardExpireInfoStackLayout = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, ColumnSpacing = 5, RowSpacing = 0 };
                cardExpireInfoStackLayout.Children.Add(txtFormExpiryMonth, 0, 0);
                cardExpireInfoStackLayout.Children.Add(txtFormExpiryYear, 1, 0);
                cardExpireInfoStackLayout.Children.Add(txtFormCVV, 2, 0);

                CardDetailLabel = new MyLabel { Text = "Card Details", Style = CustomStyles.MyHeaderLabelStyle, TextColor = CustomColors.GrayLabelColor };
                StackLayout cardDetailsStackLayout = new StackLayout { Children = { CardDetailLabel, txtFormCardNo, cardExpireInfoStackLayout }, Padding = 0, Spacing = 10 };

                #endregion

                MainSL.Children.Add(cardDetailsStackLayout);
                // PAY NOW
                var nextLabel = new MyLabel { Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.White, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = DeviceInfo.Platform == DevicePlatform.Android, Text = "PAY NOW" };
                var nextStringLabel = new MyHelveticaLabel { Style = CustomStyles.CreateCommunityLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.White, IsVisible = DeviceInfo.Platform == DevicePlatform.iOS, FontSize = CustomFonts.H1, Text = "PAY NOW" };
                var nextStackLayout = new StackLayout
                {
                    Children = { nextLabel, nextStringLabel },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    Spacing = 0
                };

                CustomFrameBorder PaymentFrame = new CustomFrameBorder
                {
                    Padding = 5,
                    Radius = 20,
                    BackgroundColor = CustomColors.LightGreenColor,
                    HeightRequest = CustomStyles.SaveButtonHeight + 5,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
                    Margin = new Thickness(30, 40, 30, 10),
                    BorderColor = CustomColors.LightGreenColor,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = nextStackLayout
                };

                #region " Tap GestureRecognizer "

                // One recognizer is attached to both the frame and its inner stack, so a tap on
                // either starts the payment.
                var nextStackLayoutRecognizer = new TapGestureRecognizer();
                PaymentFrame.GestureRecognizers.Add(nextStackLayoutRecognizer);
                nextStackLayout.GestureRecognizers.Add(nextStackLayoutRecognizer);
                nextStackLayoutRecognizer.Tapped += async (s, e) =>
                {
                    try
                    {
                        // Copies the payment fields from the details, but takes Id and Username
                        // from the current settings rather than from the details.
                        var model = new MembershipPayGateDetails
                        {
                            Id = Settings.CurrentCommunityIdWithoutCollection,
                            TotalAmount = membershipPayGateDetails.TotalAmount,
                            DiscountAmount = membershipPayGateDetails.DiscountAmount,
                            StripePublishKey = membershipPayGateDetails.StripePublishKey,
                            ProductIdList = membershipPayGateDetails.ProductIdList,
                            Username = Settings.UserName,
                            InnerId = membershipPayGateDetails.InnerId,
                            SUGroupId = membershipPayGateDetails.SUGroupId,
                            MerchantId = membershipPayGateDetails.MerchantId,
                        };

                        // Only emptiness is checked here. Non-numeric month or year text makes
                        // Convert.ToInt32 throw, and the catch below logs the failure and shows
                        // the generic error.
                        if (txtFormCardNo.Text.IsNotNullOrEmpty() && txtFormExpiryMonth.Text.IsNotNullOrEmpty() && txtFormExpiryYear.Text.IsNotNullOrEmpty() && txtFormCVV.Text.IsNotNullOrEmpty())
                        {
                            ShowPopup(ProgressLoadingView, true);
                            string stripeToken = await MethodExtensions.CreateToken(txtFormCardNo.Text, Convert.ToInt32(txtFormExpiryMonth.Text), Convert.ToInt32(txtFormExpiryYear.Text), txtFormCVV.Text);
                            // The overlay closes before the token check, so an empty token ends
                            // the tap without a second overlay and without any message.
                            ClosePopup();
                            if (stripeToken.IsNullOrEmpty()) { return; }
                            model.StripeToken = stripeToken;


                            MembershipService modelAccess = new MembershipService();
                            // api call
                            ShowPopup(ProgressLoadingView, true);
                            MethodExtensions.AppMembershipLog($"Paid membership payment process is start.");
                            string result = await modelAccess.MembershipPayGate(model);
                            ClosePopup();
                            // The comparison ignores case through ToLower, so "Success" and
                            // "SUCCESS" also count. Any other text, or an empty result, is treated
                            // as a failure.
                            if (result.IsNotNullOrEmpty() && result.ToLower().Equals("success"))
                            {
                                MethodExtensions.AppMembershipLog($"Paid membership payment is done successfully");
                                await DisplayAlert("Information", "Payment is done successfully", "Continue");
                                // Restores the same state as PaymentCloseTGR_Tapped and then
                                // reloads the lists so the new purchase shows up.
                                sliderScrollCarouselView.IsVisible = true;
                                paymentSL.Children.Clear();
                                paymentSL.IsVisible = false;
                                LoadDetail();
                            }
                            else
                            {
                                MethodExtensions.AppMembershipLog($"Paid membership payment is fail");
                                await MethodExtensions.ErrorMessage();
                            }
                        }
                        else
                        {
                            await DisplayAlert("Warning!!", "Please enter valid card Details.", "OK");
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception may come while the overlay is open, so it is closed here
                        // before logging and showing the error.
                        ClosePopup();
                        MethodExtensions.AppMembershipLog($"Paid membership payment process is fail.", ex);
                        await MethodExtensions.ErrorMessage();
                    }
                };

                #endregion

                var cancelStackLayout = new MyButton
                {
                    Style = CustomStyles.SaveButtonStyle,
                    Text = "CANCEL",
                    BackgroundColor = CustomColors.IXVODEXDarkRed,
                    BorderColor = CustomColors.IXVODEXDarkRed,
                    CornerRadius = 20,
                    HeightRequest = CustomStyles.SaveButtonHeight + 5,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
                    WidthRequest = CustomStyles.LeaveAndSignUpWidth + 40,
                    MinimumWidthRequest = CustomStyles.LeaveAndSignUpWidth + 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 10, 0, 20)
                };

                // The CANCEL button and the close icon share PaymentCloseTGR_Tapped.
                cancelStackLayout.Clicked -= PaymentCloseTGR_Tapped;
                cancelStackLayout.Clicked += PaymentCloseTGR_Tapped;

                MainPaySL.Children.Add(PaymentFrame);
                MainPaySL.Children.Add(cancelStackLayout);

                CustomFrameBorder paymentFrame = new CustomFrameBorder
                {
                    OutlineColor = CustomColors.CustomBlackHex,
                    Padding = 0,
                    Radius = 10,
                    HasShadow = false,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = MainPaySL
                };

                paymentSL.Children.Add(paymentFrame);
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes through the service using the product id in the button's
        /// ClassId, shows the server's reply and reloads. The sender must be a MyButton; any other
        /// sender throws and ends in the generic error.
        /// </summary>
        async void DeleteMembershipOrSubscription_Clicked(object sender, EventArgs e)
        {
            try
            {
                var deleteButton = (MyButton)sender;

                var msg = "Are you sure you want to delete this membership?";
                // Buttons whose text mentions "subscription" get the subscription wording; the
                // delete button built in GetMembershipView gets the membership wording.
                if (deleteButton.Text.Contains("subscription"))
                {
                    msg = "Are you sure you want to delete this subscription?";
                }

                // The prompt is shown on whatever page is current in the navigation page, cast to
                // CustomContentPage, not on this page directly. If that cast fails, the catch
                // shows the generic error.
                var answer = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Alert", msg, "YES", "NO");
                if (answer)
                {
                    MembershipService modelAccess = new MembershipService();
                    // api call
                    ShowPopup(ProgressLoadingView, true);

                    var result = await modelAccess.MembershipDelete(deleteButton.ClassId, Settings.CurrentCommunityIdWithoutCollection, Settings.UserName);
                    ClosePopup();

                    // Any non-empty reply is shown to the user as-is and treated as success,
                    // followed by a reload. An empty reply shows the generic error.
                    if (result.IsNotNullOrEmpty())
                    {
                        await DisplayAlert("Information", result, "OK");
                        LoadDetail();
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage();
                    }
                }
            }
            catch (Exception)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage();
            }
        }

        /// <summary>
        /// Keeps the expiry fields at two characters by dropping the last one: "123" becomes "12".
        /// Setting Text raises TextChanged again, but by then the length is 2 and nothing more
        /// changes. A null Text throws, and the empty catch swallows it.
        /// </summary>
        private void ExpiryDate_OnTextChanged(object sender, EventArgs e)
        {
            try
            {
                MyEntry entry = sender as MyEntry;
                string val = entry.Text;
                if (val.Length > 2)
                {
                    val = val.Remove(val.Length - 1);
                    entry.Text = val;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Hides the payment panel and shows the carousel again without reloading. OnAppearing has
        /// already cleared membershipPayGateDetails, so the panel does not reopen on the next
        /// appearance.
        /// </summary>
        private void PaymentCloseTGR_Tapped(object sender, EventArgs e)
        {
            sliderScrollCarouselView.IsVisible = true;
            paymentSL.Children.Clear();
            paymentSL.IsVisible = false;
        }
    }
}
