/*
 * Shows member licence cards either as one list or split into Home and Away tabs for a team sheet.
 * The constructor builds the header, the tab strip, a scrolling body with three stacks and the
 * footer, and chooses which of these show from whether a TeamSheetLicenseCardDetail was passed.
 * OnAppearing calls getLicenseCardDetails, which builds a request from the page's ids and awaits
 * LicenseCardServices behind a loading popup. It then appends one bordered card per returned
 * member to the stack picked by isHome. Choosing the Away tab switches visibility and fetches away
 * cards while that stack is empty, and a failed request shows an error and pops the page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Common;
using Xamarin.Essentials;

namespace RenraRix
{
    public partial class LicenceCardDisplayPage : ViewModels.CustomContentPage
    {
        /// <summary>
        /// Loading popup shown around the service call in getLicenseCardDetails and closed as soon
        /// as the await returns.
        /// </summary>
        ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
        HeaderWithLableView HeaderView = new HeaderWithLableView();
        FooterView myfooter = new FooterView();

        /// <summary>
        /// Holds the cards in single-list mode and the no-members message; the constructor makes it
        /// visible only when no team-sheet detail is given.
        /// </summary>
        StackLayout MainContentStack = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 10,
            Padding = 20,
            IsVisible = false
        };


        /// <summary>
        /// Receives cards requested with isHome true; shown by the constructor in team-sheet mode
        /// and toggled by the Home tab.
        /// </summary>
        StackLayout slHomeLicense = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 10,
            Padding = 20,
            IsVisible = false
        };
        /// <summary>
        /// Receives cards requested with isHome false; it stays hidden until the Away tab is
        /// chosen, and its child count decides whether the away fetch runs.
        /// </summary>
        StackLayout slAwayLicense = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 10,
            Padding = 20,
            IsVisible = false
        };
        /// <summary>
        /// These ids come from the constructor arguments and are copied into each request; TeamId
        /// is used only when getLicenseCardDetails receives no team id of its own.
        /// </summary>
        public string Memberid { get; set; }
        public string TeamId { get; set; }
        public string MatchId { get; set; }
        public string Communityid { get; set; }
        /// <summary>
        /// When set, the page is in team-sheet mode: this object supplies the home and away team
        /// ids and member id lists, and its presence sets IsFromTeamSheet on requests.
        /// </summary>
        TeamSheetLicenseCardDetail teamSheetLicenseCardDetail;

        /// <summary>
        /// Tab strip that holds Home and Away once LoadTab binds them; it is visible only in
        /// team-sheet mode.
        /// </summary>
        TabView tabView = new TabView(true, false, false) { Padding = new Thickness(10, 10, 10, 0), VerticalOptions = LayoutOptions.Start };

        /// <summary>
        /// Every argument is optional, and passing teamSheetLicenseCardDetail selects the Home/Away
        /// layout over the single list; no data is fetched here, because loading starts in
        /// OnAppearing.
        /// </summary>
        public LicenceCardDisplayPage(string _memberId = null, string _teamId = null, string _matchId = null, string _communityId = null, TeamSheetLicenseCardDetail teamSheetLicenseCardDetail = null)
        {
            Memberid = _memberId;
            Communityid = _communityId;
            TeamId = _teamId;
            MatchId = _matchId;
            this.teamSheetLicenseCardDetail = teamSheetLicenseCardDetail;
            tabView.TabBackgroundColor = Color.White;
            tabView.TextColor = Color.Black;
            tabView.SelectedTabBoxColor = CustomColors.PrimaryColorHex;
            tabView.TabFontSize = CustomFonts.H5;
            tabView.IsBold = true;
            // The handler receives the chosen tab's name as a string, which
            // TabView_SelectedIndexChanged compares against "Home" and "Away".
            tabView.SelectedIndexChanged += TabView_SelectedIndexChanged;

            // The tab height comes from the save-button height, 10 less on iOS and 6 less
            // elsewhere; a value of 50 would give 40 and 44.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                tabView.HeightRequest = CustomStyles.SaveButtonHeight - 10;
                tabView.MinimumHeightRequest = CustomStyles.SaveButtonHeight - 10;
            }
            else
            {
                tabView.HeightRequest = CustomStyles.SaveButtonHeight - 6;
                tabView.MinimumHeightRequest = CustomStyles.SaveButtonHeight - 6;
            }
            // Uses the configured licence-card caption when one exists and falls back to the
            // literal title when it is null or empty.
            HeaderView.HeaderlblText.Text = string.IsNullOrEmpty(MethodExtensions.LicenseCardsString) ? "Licence Card" : MethodExtensions.LicenseCardsString;

            // These two lines keep the modes apart: without team-sheet detail only
            // MainContentStack shows; with it, the tab strip and Home stack show and the Away
            // stack waits for its tab.
            MainContentStack.IsVisible = teamSheetLicenseCardDetail.IsNull();

            tabView.IsVisible = slHomeLicense.IsVisible = teamSheetLicenseCardDetail.IsNotNull();

            // All three stacks sit in one vertical stack inside a single scroll view, so hidden
            // stacks take no space and whichever is visible scrolls.
            var ss = new StackLayout() { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, Children = { MainContentStack, slHomeLicense, slAwayLicense} };
            ScrollView pageView = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Content = ss };
            var page = new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Transparent, Content = pageView };
            // Page order from top to bottom is the app header, the title header, the tab strip,
            // the scrolling body and the footer.
            PageContent = new StackLayout() { Spacing = 0, BackgroundColor = Color.White, Children = { MyHeader, HeaderView, tabView, page, myfooter } };

            // Tabs are bound only in team-sheet mode; in single-list mode the strip stays hidden
            // and has no bindings.
            if(teamSheetLicenseCardDetail.IsNotNull())
            {
                LoadTab();
            }
            UpdateContent();
            this.Content.SizeChanged += (sender, e) =>
            {

            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance fetches the home team's cards in team-sheet mode, or uses the page's
            // own ids otherwise; away cards are fetched later from the tab handler.
            if (teamSheetLicenseCardDetail.IsNotNull())
            {
                
                getLicenseCardDetails(teamSheetLicenseCardDetail.HomeTeamId, teamSheetLicenseCardDetail.HomeMemberIds, true);
            }
            else
            {
                getLicenseCardDetails();
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
        

        /// <summary>
        /// async void, so OnAppearing and the tab handler start it and return at once without
        /// awaiting it. The defaults mean no team override, no member list and an isHome of null,
        /// and a null isHome routes the cards to MainContentStack.
        /// </summary>
        public async void getLicenseCardDetails(string teamId ="", List<string> memberIds = null, bool? isHome = null)
        {
            try
            {

                MemberLicenseCardViewInput memberLicenseCardViewInput = new MemberLicenseCardViewInput();
                memberLicenseCardViewInput.Username = Helpers.Settings.UserName;
                // The community id passes through StripCollectionName before it is sent as the
                // request Id.
                memberLicenseCardViewInput.Id = Communityid.StripCollectionName();
                memberLicenseCardViewInput.MemberId = this.Memberid;
                // The away call passes AwayTeamId, which overrides TeamId; the no-argument call
                // passes "" and so falls back to this.TeamId.
                memberLicenseCardViewInput.TeamId = teamId.IsNotNullOrEmpty() ? teamId : this.TeamId;
                memberLicenseCardViewInput.MatchId = this.MatchId;
                memberLicenseCardViewInput.MemberIds = memberIds;
                // Marks every request made in team-sheet mode, the home fetch and the away fetch
                // alike.
                memberLicenseCardViewInput.IsFromTeamSheet = this.teamSheetLicenseCardDetail.IsNotNull();


                LicenseCardServices licenseCardServices = new LicenseCardServices();
                LicenseCardView.LicenseCardsView licenseCardsView = new LicenseCardView.LicenseCardsView();
                ShowPopup(ProgressLoadingView);
                licenseCardsView = await licenseCardServices.GetLicenseCardDetails(memberLicenseCardViewInput);
                ClosePopup();
                // A response counts as success only when it is present and its Message is empty;
                // any message goes to the error branch below and is shown to the user.
                if (licenseCardsView != null && licenseCardsView.Message.IsNullOrEmpty())
                {

                    if (licenseCardsView.MemberLicenseCards != null && licenseCardsView.MemberLicenseCards.Count > 0)
                    {
                        foreach (var item in licenseCardsView.MemberLicenseCards)
                        {
                            // Each member becomes one card: a picture, a Name row, then one row
                            // per field, all wrapped in a bordered frame.
                            CircleImage memberProfilePicture = new CircleImage
                            {
                                Style = CustomStyles.MemberImageStyle,
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };

                            // Uses the bundled default image when either the photo object or its
                            // Url is null.
                            if (item.ProfilePhoto != null)
                            {

                                if (item.ProfilePhoto.Url != null)
                                {
                                    memberProfilePicture.Source = item.ProfilePhoto.Url;
                                }
                                else
                                {
                                    memberProfilePicture.Source = "DefaultUser.png";

                                }
                            }
                            else
                            {
                                memberProfilePicture.Source = "DefaultUser.png";

                            }
                            var lblMemberPersonalInfo = new MyLabel()
                            {
                                Style = CustomStyles.MembershipMyLabelStyle,
                                Text = "Name",
                                LineBreakMode = LineBreakMode.WordWrap,

                            };
                            var lblMemberPersonalInfoValue = new MyLabel()
                            {
                                Style = CustomStyles.MyLabelStyle,
                                Text = string.IsNullOrEmpty(item.Name) ? " - " : item.Name,
                                LineBreakMode = LineBreakMode.WordWrap,
                            };
                            // The two columns split 1:3 after the 20-unit spacing; a grid 420 wide
                            // gives the label column 100 and the value column 300.
                            Grid PersonalNameGridSection = new Grid
                            {
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)},
                                    new ColumnDefinition {Width = new GridLength (3, GridUnitType.Star)},
                                },
                                ColumnSpacing = 20,
                                RowSpacing = 0,
                                Padding = 0,
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,

                            };
                            PersonalNameGridSection.Children.Add(lblMemberPersonalInfo, 0, 0);
                            PersonalNameGridSection.Children.Add(lblMemberPersonalInfoValue, 1, 0);
                            StackLayout LicenseCardToReturn = new StackLayout();

                            // Fields appear in the order the collection yields them, each
                            // key/value pair in its own two-column grid; a null or empty key or
                            // value is shown as " - ".
                            if (item.Fields != null && item.Fields.Count > 0)
                            {
                                foreach (var item1 in item.Fields)
                                {
                                    var lblMemberPersonalInfoTitle = new MyLabel()
                                    {
                                        Style = CustomStyles.MembershipMyLabelStyle,
                                        Text = string.IsNullOrEmpty(item1.Key) ? " - " : item1.Key,
                                        LineBreakMode = LineBreakMode.WordWrap,

                                    };

                                    StackLayout lblTitle = new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.Fill,
                                        HorizontalOptions = LayoutOptions.Fill,
                                        Spacing = 0,
                                        Padding = 0,
                                        Children = { lblMemberPersonalInfoTitle }
                                    };

                                    var lblMemberPersonalInfoValues = new MyLabel()
                                    {
                                        Style = CustomStyles.MyLabelStyle,
                                        Text = string.IsNullOrEmpty(item1.Value) ? " - " : item1.Value,
                                        LineBreakMode = LineBreakMode.WordWrap,
                                    };

                                    StackLayout lblValues = new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.Fill,
                                        HorizontalOptions = LayoutOptions.Fill,
                                        Spacing = 0,
                                        Padding = 0,
                                        Children = { lblMemberPersonalInfoValues }
                                    };
                                    Grid PersonalDetailGridSection = new Grid
                                    {
                                        ColumnDefinitions =
                                        {
                                        new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)},
                                        new ColumnDefinition {Width = new GridLength (3, GridUnitType.Star)},
                                        },
                                        ColumnSpacing = 20,
                                        RowSpacing = 30,
                                        Padding = 0,
                                        VerticalOptions = LayoutOptions.Fill,
                                        HorizontalOptions = LayoutOptions.Fill,

                                    };
                                    PersonalDetailGridSection.Children.Add(lblTitle, 0, 0);
                                    PersonalDetailGridSection.Children.Add(lblValues, 1, 0);
                                    LicenseCardToReturn.Children.Add(PersonalDetailGridSection);
                                }
                            }
                            StackLayout MemberDetailSection = new StackLayout
                            {
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,
                                Spacing = 15,
                                Padding = 30,
                                Children = { memberProfilePicture, PersonalNameGridSection, LicenseCardToReturn }
                            };
                            var MemberDetailOuterLayout = new CustomFrameBorder
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Fill,
                                BackgroundColor = Color.White,
                                Radius = 5,
                                BorderWidth = 1,
                                BorderColor = CustomColors.CustomDarkGrayBackgroundHex,
                                Content = MemberDetailSection,
                                Padding = 1
                            };
                            // isHome picks the target stack: null means single-list mode, true the
                            // Home stack and false the Away stack.
                            if (isHome.IsNull())
                            {

                                MainContentStack.Children.Add(MemberDetailOuterLayout);
                            }
                            else if (isHome.Value)
                            {
                                slHomeLicense.Children.Add(MemberDetailOuterLayout);
                            }
                            else
                            {
                                slAwayLicense.Children.Add(MemberDetailOuterLayout);
                            }
                        }
                    }
                    else
                    {
                        // An empty or missing member list adds this message to MainContentStack
                        // whatever isHome is, and that stack is visible only in single-list mode.
                        var lblMemberPersonalInfoNoMember = new MyLabel()
                        {
                            Style = CustomStyles.MyLabelStyle,
                            Text = "No member(s) found in team.",
                            LineBreakMode = LineBreakMode.WordWrap,

                        };

                        StackLayout NoMemberLicenseCardDetailSection = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Spacing = 10,
                            Padding = 20,
                            Children = { lblMemberPersonalInfoNoMember }
                        };

                        MainContentStack.Children.Add(NoMemberLicenseCardDetailSection);
                    }


                }
                else
                {
                    // Shows the service's message when one came back, otherwise a generic text,
                    // then pops the current navigation page so the user returns to the previous
                    // screen.
                    await MethodExtensions.ErrorMessage(null, licenseCardsView.IsNotNull() && licenseCardsView.Message.IsNotNullOrEmpty() ? licenseCardsView.Message : "Something went wrong");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // An exception during the request or while building cards ends the same way: a
                // generic error, then a pop of the page.
                await MethodExtensions.ErrorMessage();
                await Application.Current.MainPage.Navigation.PopAsync();

            }
        }
        /// <summary>
        /// e is the chosen tab's name; only "Home" and "Away" change anything, and the catch
        /// ignores any exception from the away fetch call.
        /// </summary>
        private void TabView_SelectedIndexChanged(object sender, string e)
        {
            try
            {

                if (e == "Home")
                {
                    slHomeLicense.IsVisible = true;
                    slAwayLicense.IsVisible = false;
                }
                else if (e == "Away")
                {
                    slAwayLicense.IsVisible = true;
                    slHomeLicense.IsVisible = false;
                    // Away cards are fetched only while the Away stack is still empty, so
                    // switching back and forth between tabs reuses the cards already built.
                    if(slAwayLicense.Children.Count==0)
                    {
                        getLicenseCardDetails(teamSheetLicenseCardDetail.AwayTeamId, teamSheetLicenseCardDetail.AwayMemberIds, false);

                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Supplies the two tab names, and their text is exactly what TabView_SelectedIndexChanged
        /// receives, so renaming a tab here means changing the matching strings there.
        /// </summary>
        private void LoadTab()
        {
            List<TabBindings> tBinding = new List<TabBindings>();
            tBinding.Add(new TabBindings { TabName = "Home",  }); ;
            tBinding.Add(new TabBindings { TabName = "Away", }); ;
            tabView.Bindings = tBinding;
            tabView.Bind("");
        }
    }
}
