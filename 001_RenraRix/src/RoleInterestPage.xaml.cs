/*
 * Builds an onboarding screen in code where the user picks one role (Participant, Supporter,
 * Volunteer or Team Manager) and then moves on with Next. The constructor lays out a fixed header
 * and progress view above a scrolling column of captions, role buttons and the Next button. All
 * four role buttons share one click handler, which writes the choice into the shared
 * App.OnBoardingDetails object and restyles the buttons so only the chosen one uses the filled
 * round style. On first appearance the highlight is restored from App.OnBoardingDetails.UserRole.
 * Next may seed the participant list from the stored name, then pushes a different page for team
 * managers than for the other roles.
 */
using System;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.ObjectModel;
using Plugin.Media.Abstractions;

namespace RenraRix
{
    public class RoleInterestPage : CustomContentPage
    {
        /// <summary>
        /// Backing field for IsLoaded; the constructor sets it true and OnAppearing clears it, so
        /// the highlight is restored only on the first appearance.
        /// </summary>
        private bool _IsLoaded;
        StackLayout mainLayout, innerStackLayout;
        Grid BackBtnGrid;
        Image BackButton;
        Button ParticipantButton, SupporterButton, VolunteerButton, ManagerButton;
        HeaderView MyHeader;

        /// <summary>
        /// Role from the most recent role-button tap on this page. LetsgoBtn_Clicked reads
        /// App.OnBoardingDetails.UserRole instead, so this property does not decide navigation.
        /// </summary>
        public OnBoardingUserRole InterestedRole { get; set; }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so bindings on
        /// this page see each assignment.
        /// </summary>
        public bool IsLoaded
        {
            get => _IsLoaded;
            set
            {
                _IsLoaded = value;
                OnPropertyChanged();
            }
        }
        public RoleInterestPage()
        {
            #region Declaration
            IsLoaded = true;

            // Outer column that the scroll view wraps. The large top padding of 50 leaves room
            // below the fixed header and progress view.
            mainLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 15, Padding = new Thickness(20, 50, 20, 20), BackgroundColor = Color.White };

            BackBtnGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(CustomStyles.HeaderButtonGridWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, Style = CustomStyles.HeaderBarGridStyle, BackgroundColor = Color.Transparent, Padding = new Thickness(20, 5, 0, 0), ColumnSpacing = 0 };

            innerStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start, Spacing = 10, Padding = new Thickness(0, 0, 0, 10) };

            BackButton = new Image { Style = CustomStyles.HeaderBarButtonStyle, Source = CustomImages.BackImageSource, HorizontalOptions = LayoutOptions.Start };

            // The empty string is passed as the header's second argument; the header type selects
            // the variant with logo and back button.
            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, "");

            #endregion

            // The system navigation bar is hidden, so MyHeader is the only header bar on this
            // page.
            NavigationPage.SetHasNavigationBar(this, false);
            // Header padding is chosen by platform. Android gets (0,15,10,10). On other platforms,
            // a device whose IDevice service reports a notch gets (10,5,10,10), and any other
            // device gets (0,20,10,5).
            MyHeader.Header.Padding = Device.RuntimePlatform == "Android" ? new Thickness(0, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(10, 5, 10, 10) : new Thickness(0, 20, 10, 5);
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            MyHeader.Header.ColumnSpacing = 0;

            BackBtnGrid.Children.Add(BackButton, 0, 0);
            var BackBtnTGR = new TapGestureRecognizer();
            BackBtnTGR.Tapped += BackBtnTGR_Tapped;
            BackButton.GestureRecognizers.Add(BackBtnTGR);
            RegistrationProgressView MyRegProgressView = new RegistrationProgressView(1);
            // Caption and info text are centred. They go into innerStackLayout, which sits above
            // the role buttons in mainLayout.
            MyLabel lblRoleCaption = new MyLabel { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, Text = "HOW WOULD YOU LIKE TO GET INVOLVED?", TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
            MyLabel lblRoleInfo = new MyLabel { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize12, Style = CustomStyles.RALRINORRegularLabelStyle, Text = "Tell us what you'd like to do at the Riverside Junior Championships and we'll give you all the info you need. You can choose one option." };
            // Next button. It is added last to mainLayout, so it sits below the team manager
            // section.
            Button LetsgoBtn = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, Text = "Next", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle };

            LetsgoBtn.Clicked += LetsgoBtn_Clicked;

            innerStackLayout.Children.Add(lblRoleCaption);
            innerStackLayout.Children.Add(lblRoleInfo);

            mainLayout.Children.Add(innerStackLayout);

            #region RoleButtons

            StackLayout roleButtonsStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start, Spacing = 10, Padding = new Thickness(0, 10, 0, 10) };

            MyLabel lblWannaBe = new MyLabel { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, Text = "I want to be a...", FontSize = CustomFonts.RALRINORFontSize14, Style = CustomStyles.RALRINORCaruoselMediumLabelStyle, FontAttributes = FontAttributes.Bold };
            roleButtonsStackLayout.Children.Add(lblWannaBe);

            Grid roleButtonGrid = new Grid { BackgroundColor = Color.Transparent, Padding = new Thickness(60, 0, 60, 0), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.FillAndExpand, RowSpacing = 10 };

            // The Participant button starts in the filled round style and the other three in the
            // bordered style, so Participant looks selected until the user taps something else or
            // OnAppearing restores a stored role. Each role button is 200 wide on phones and 300
            // on tablets and other idioms.
            ParticipantButton = new Button { Text = "Participant", Style = CustomStyles.RALRINORRoundButtonStyle, HorizontalOptions = LayoutOptions.Center, WidthRequest = Device.Idiom == TargetIdiom.Phone ? 200 : 300 };
            // The role travels in CommandParameter so that one shared handler can tell the buttons
            // apart. ParticipantButton_Clicked casts it back to OnBoardingUserRole.
            ParticipantButton.CommandParameter = OnBoardingUserRole.Participant;
            ParticipantButton.Clicked += ParticipantButton_Clicked;

            SupporterButton = new Button { Text = "Supporter", Style = CustomStyles.RALRINORRoundBorderButtonStyle, HorizontalOptions = LayoutOptions.Center, WidthRequest = Device.Idiom == TargetIdiom.Phone ? 200 : 300 };
            SupporterButton.CommandParameter = OnBoardingUserRole.Supporter;
            // Supporter, Volunteer and Manager buttons all reuse ParticipantButton_Clicked.
            // Despite its name, that handler serves every role.
            SupporterButton.Clicked += ParticipantButton_Clicked;

            VolunteerButton = new Button { Text = "Volunteer", Style = CustomStyles.RALRINORRoundBorderButtonStyle, HorizontalOptions = LayoutOptions.Center, WidthRequest = Device.Idiom == TargetIdiom.Phone ? 200 : 300 };
            VolunteerButton.CommandParameter = OnBoardingUserRole.Volunteer;
            VolunteerButton.Clicked += ParticipantButton_Clicked;

            // Each general role button goes in its own row of the single-column grid, in the order
            // Participant, Supporter, Volunteer.
            roleButtonGrid.Children.Add(ParticipantButton, 0, 0);
            roleButtonGrid.Children.Add(SupporterButton, 0, 1);
            roleButtonGrid.Children.Add(VolunteerButton, 0, 2);

            roleButtonsStackLayout.Children.Add(roleButtonGrid);

            mainLayout.Children.Add(roleButtonsStackLayout);

            #endregion

            // The team manager choice has its own heading and padding. It still belongs to the
            // same single-choice group as the three buttons above.
            StackLayout TeamManagerLayout =  new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Spacing = 10, Padding = new Thickness(60,0,60,0)};
            MyLabel lblManger = new MyLabel { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, Text = "I am a Team Manager", FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORCaruoselMediumLabelStyle, FontAttributes = FontAttributes.Bold };
            TeamManagerLayout.Children.Add(lblManger);
            ManagerButton = new Button { Text = "Team Manager", Style = CustomStyles.RALRINORRoundBorderButtonStyle, HorizontalOptions = LayoutOptions.Center, WidthRequest = Device.Idiom == TargetIdiom.Phone ? 200 : 300 };
            ManagerButton.CommandParameter = OnBoardingUserRole.TeamManager;
            ManagerButton.Clicked += ParticipantButton_Clicked;

            TeamManagerLayout.Children.Add(ManagerButton);

            mainLayout.Children.Add(TeamManagerLayout);
            mainLayout.Children.Add(LetsgoBtn);

            // Only mainLayout scrolls. The header and progress view stay outside it in
            // pageContent, so they remain at the top while the user scrolls.
            ScrollView scrollView = new ScrollView { Content = mainLayout, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            var pageContent = new StackLayout
            {
                Children = { MyHeader, MyRegProgressView, scrollView },
                Spacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The assembled stack is assigned to PageContent, which the CustomContentPage base
            // class supplies.
            PageContent = pageContent;

            UpdateContent();
        }

        /// <summary>
        /// Pops the top page from Application.Current.MainPage's navigation stack rather than from
        /// this page's own Navigation property.
        /// </summary>
        void BackBtnTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Reads the role from the tapped button and stores it in InterestedRole. It then writes
        /// IsManager and UserRole into App.OnBoardingDetails and applies the filled style to the
        /// matching button and the bordered style to the other three. For example, tapping
        /// Volunteer sets IsManager false and UserRole Volunteer, and only VolunteerButton becomes
        /// filled. Only the Team Manager branch sets IsManager true.
        /// </summary>
        void ParticipantButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // The sender is cast to Button and its CommandParameter is unboxed to the enum, so
                // the handler depends on every wired button carrying an OnBoardingUserRole.
                var cmdParam = (sender as Button).CommandParameter;
                InterestedRole = (OnBoardingUserRole)cmdParam;
                if (InterestedRole == OnBoardingUserRole.Participant)
                {
                    App.OnBoardingDetails.IsManager = false;
                    App.OnBoardingDetails.UserRole = OnBoardingUserRole.Participant;
                    ParticipantButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    // After the styles are swapped, all four buttons get the same CornerRadius and
                    // BorderRadius, so filled and bordered buttons share one shape.
                    ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else if (InterestedRole == OnBoardingUserRole.Supporter)
                {
                    App.OnBoardingDetails.IsManager = false;
                    App.OnBoardingDetails.UserRole = OnBoardingUserRole.Supporter;
                    ParticipantButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    SupporterButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else if (InterestedRole == OnBoardingUserRole.Volunteer)
                {
                    App.OnBoardingDetails.IsManager = false;
                    App.OnBoardingDetails.UserRole = OnBoardingUserRole.Volunteer;
                    ParticipantButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    VolunteerButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else if (InterestedRole == OnBoardingUserRole.TeamManager)
                {
                    App.OnBoardingDetails.IsManager = true;
                    App.OnBoardingDetails.UserRole = OnBoardingUserRole.TeamManager;
                    ParticipantButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ManagerButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else
                {
                    // Any role value other than the four handled above falls back to Participant,
                    // both in the stored details and in the highlight.
                    App.OnBoardingDetails.IsManager = false;
                    App.OnBoardingDetails.UserRole = OnBoardingUserRole.Participant;
                    ParticipantButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Moves on from role selection. The first step prepares the participant list and the
        /// second chooses the next page from the stored UserRole. If the user taps Next without
        /// tapping a role here, whatever UserRole App.OnBoardingDetails already holds decides the
        /// route.
        /// </summary>
        private void LetsgoBtn_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // Seeding happens only when the flag is false and the participant list is null or
                // empty. An existing non-empty list is left untouched.
                if (!App.OnBoardingDetails.IsAddedByParentOrGuardian)
                {
                    if (App.OnBoardingDetails.ParticipantList == null || App.OnBoardingDetails.ParticipantList.Count <= 0)
                    {
                        App.OnBoardingDetails.ParticipantList = new ObservableCollection<ParticipantModel>();
                        // The stored first name is split on single spaces. The first piece becomes
                        // FirstName and the second, if any, becomes LastName. For "Ann Marie
                        // Smith", FirstName is "Ann", LastName is "Marie" and "Smith" is dropped.
                        // For "Ann", LastName is empty.
                        var name = Settings.FirstName.Split(' ');
                        var participantFirstName = name[0];
                        var participantLastName = name.Length > 1 ? name[1] : string.Empty;
                        // The seeded entry is the only item in the new list and always gets
                        // ParticipantId 1.
                        App.OnBoardingDetails.ParticipantList.Add(new ParticipantModel { FirstName = participantFirstName, LastName = participantLastName, ParticipantId = 1 });

                    }
                }
                // Team managers go to BoroughAndSchoolPage. Every other role goes to AboutYouPage.
                if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.TeamManager)
                {
                    Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());


                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new AboutYouPage());


                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs its restore logic only on the first appearance after construction. Later
        /// appearances, for example after returning with back from the next page, return early, and
        /// the buttons keep whatever highlight the user last chose.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!IsLoaded)
            {
                return;
            }
            IsLoaded = false;
            // The stored role is shown again only when the flag is false and a non-empty
            // participant list already exists. Otherwise the Participant highlight set in the
            // constructor remains.
            if (!App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                if (App.OnBoardingDetails.ParticipantList != null && App.OnBoardingDetails.ParticipantList.Count > 0)
                {
                    // Each branch below applies the same styling as the matching branch of
                    // ParticipantButton_Clicked, but it does not touch IsManager or UserRole,
                    // because they are already stored.
                    if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Participant)
                    {
                        ParticipantButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                        SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                        ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    }
                    else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Supporter)
                    {
                        ParticipantButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        SupporterButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                        VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                        ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    }
                    else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Volunteer)
                    {
                        ParticipantButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        VolunteerButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                        ManagerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                        ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    }
                    // UserRole holds a single value, so at most one of these branches applies,
                    // even though this one starts a separate if rather than an else if.
                    if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.TeamManager)
                    {
                        ParticipantButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        SupporterButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        VolunteerButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                        ManagerButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                        ParticipantButton.CornerRadius = SupporterButton.CornerRadius = VolunteerButton.CornerRadius = ManagerButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                        ParticipantButton.BorderRadius = SupporterButton.BorderRadius = VolunteerButton.BorderRadius = ManagerButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    }
                }      
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var pagewidth = Application.Current.MainPage.Width / 3;
        }
    }
}
