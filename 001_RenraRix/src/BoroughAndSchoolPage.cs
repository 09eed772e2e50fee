/*
 * One onboarding step that collects home boroughs, a home postcode and a school, or only the
 * managed boroughs for a manager, before the user moves on to SportsPage. When an entry is
 * focused, it drops focus and pushes a picker page: AddBoroughView, AddPostCodeView or
 * AddSchoolView. The pickers report back through static events that the constructor subscribes to.
 * The handlers put the text into the entries and onto the last participant in
 * App.OnBoardingDetails.ParticipantList. OnAppearing and OnDisappearing refill the entries from
 * the selected participant and enable Next once the required entries are filled. A manager needs
 * only the location entry; anyone else needs both location and school. The home-borough text is
 * stored in BoroughForManager for both kinds of user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class BoroughAndSchoolPage : CustomContentPage
    {
        #region Variable
        

        #region controls Declaration

        LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        StackLayout mainLayout;
        StackLayout InnerContentStackLayout, BoroughSchoolStackLayout, DescStackLayout, stkMainborough, LocationdetailStackLayout,
        SchooldetailLayout, stkBorough, LocationStack, SchoolStack;
        MyLabel BoroughSchoolLabel, descLabel, lblBorough, LocationLabel, SchoolNameLabel;
        Button letsgoBtn;
        MyEntry EntryBorough, LocationEntry, SchoolEntry;
        Image imgBorough, LocationIcon, SchoolIcon, BackButton;
        Frame frmBorough, Locationfrm, Schoolfrm;
        Grid Header;
        public static EventHandler<string> SelectLocation;


        #endregion

        /// <summary>
        /// The same collection object as App.OnBoardingDetails.ParticipantList, assigned in the
        /// constructor.
        /// </summary>
        private ObservableCollection<ParticipantModel> _participantList { get; set; } = null;
        public ObservableCollection<ParticipantModel> ParticipantList
        {
            get => _participantList;
            set
            {
                _participantList = value;
                OnPropertyChanged(nameof(ParticipantList));
            }
        }

        /// <summary>
        /// The last participant at construction time. OnAppearing reads its Borough, School and
        /// BoroughForManager to refill the entries.
        /// </summary>
        ParticipantModel _selectedParticipant { get; set; } = null;
        public ParticipantModel SelectedParticipant
        {
            get => _selectedParticipant;
            set
            {
                _selectedParticipant = value;
                OnPropertyChanged(nameof(SelectedParticipant));
            }
        }

        public string latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        public string longitude { get; set; }
        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>The country.</value>
        public string country { get; set; }

        /// <summary>
        /// Gets or sets the county.
        /// </summary>
        /// <value>The county.</value>
        public string county { get; set; }

        /// <summary>
        /// Gets or sets the postcode.
        /// </summary>
        /// <value>The postcode.</value>
        public string postcode { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Three entries that open the pickers when focused: home boroughs, location (boroughs for
        /// managers, else a postcode) and school. Managers only fill in the location. The picked
        /// values come back through the pickers' static events.
        /// </summary>
        public BoroughAndSchoolPage()
        {
            ProgressLoadingView = new LoadingView("Loading");
            ParticipantList = App.OnBoardingDetails.ParticipantList;
            SelectedParticipant = ParticipantList.LastOrDefault();

            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, "");
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            var progressView = new RegistrationProgressView(2);

            BoroughSchoolLabel = new MyLabel { Text = "WHERE ARE YOU FROM?", HorizontalOptions = LayoutOptions.Fill, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
            descLabel = new MyLabel { Text = "Tell us where you live and go to school so we can show you what's on near you.", HorizontalTextAlignment = TextAlignment.Center, FontSize = CustomFonts.RALRINORFontSize12, Style = CustomStyles.RALRINORRegularLabelStyle };
            DescStackLayout = new StackLayout { Spacing = 10, Children = { BoroughSchoolLabel, descLabel } };

            lblBorough = new MyLabel { Text = "Which are your home boroughs?", Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Black };
            imgBorough = new Image { Source = CustomImages.RALRINORLocationImageSource, HeightRequest = 20, Margin = new Thickness(10, 0, 0, 0) };
            EntryBorough = new MyEntry { Placeholder = "Choose your boroughs", Style = CustomStyles.MyEntryStyle, bgColor = Color.White, FontSize = CustomFonts.RALRINORFontSize14 };
            EntryBorough.Focused += EntryBorough_Focused;
            stkBorough = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2, Children = { imgBorough, EntryBorough } };
            frmBorough = new Frame { Padding = 2, CornerRadius = 5, BorderColor = Color.FromHex("#BCBCBC"), BackgroundColor = Color.White, HasShadow = false, Content = stkBorough };
            // A manager has no home-borough row, because a manager picks boroughs through the
            // location entry instead.
            stkMainborough = new StackLayout { Spacing = 5, Children = { lblBorough, frmBorough }, IsVisible = !App.OnBoardingDetails.IsManager };

            // For a manager the location entry opens the borough picker and shows managed
            // boroughs. For anyone else it opens the postcode picker.
            LocationLabel = new MyLabel { Text = App.OnBoardingDetails.IsManager ? "Which boroughs do you manage?" : "What's your home postcode?", Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Black };
            LocationIcon = new Image { Source = CustomImages.RALRINORLocationImageSource, HeightRequest = 20, Margin = new Thickness(10, 0, 0, 0) };
            LocationEntry = new MyEntry { Placeholder = App.OnBoardingDetails.IsManager ? "Choose boroughs" : "Add your postcode", Style = CustomStyles.MyEntryStyle, bgColor = Color.White, FontSize = CustomFonts.RALRINORFontSize14 };
            LocationEntry.Focused += LocationEntry_Focused;
            LocationStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2, Children = { LocationIcon, LocationEntry } };
            Locationfrm = new Frame { Padding = 2, CornerRadius = 5, BorderColor = Color.FromHex("#BCBCBC"), BackgroundColor = Color.White, HasShadow = false, Content = LocationStack };
            LocationdetailStackLayout = new StackLayout { Spacing = 5, Children = { LocationLabel, Locationfrm } };

            SchoolNameLabel = new MyLabel { Text = "Which school do you go to?", Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Black };
            SchoolIcon = new Image { Source = CustomImages.RALRINORSchoolImageSource, HeightRequest = 20, Margin = new Thickness(10, 0, 0, 0) };
            SchoolEntry = new MyEntry { Placeholder = "Add your school", Style = CustomStyles.MyEntryStyle, bgColor = Color.White, FontSize = CustomFonts.RALRINORFontSize14 };
            SchoolEntry.Focused += SchoolEntry_Focused;
            SchoolStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2, Children = { SchoolIcon, SchoolEntry } };
            Schoolfrm = new Frame { Padding = 2, CornerRadius = 5, BorderColor = Color.FromHex("#BCBCBC"), BackgroundColor = Color.White, HasShadow = false, Content = SchoolStack };
            // The school row is shown only to users who are not managers.
            SchooldetailLayout = new StackLayout { Spacing = 5, Children = { SchoolNameLabel, Schoolfrm }, IsVisible = !App.OnBoardingDetails.IsManager };

            BoroughSchoolStackLayout = new StackLayout { Spacing = 20, Children = { stkMainborough, LocationdetailStackLayout, SchooldetailLayout } };

            // Next starts disabled. In this class it is only ever set to true after this point and
            // never turned back off.
            letsgoBtn = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Text = "Next", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle, IsEnabled = false };
            letsgoBtn.Clicked += LetsgoBtn_Clicked;

            // Static events: each new instance of this page adds its own handlers, and those
            // handlers write into that instance's entries and onto the last participant.
            AddPostCodeView.SelectedPostcodeEvent += LocationSelected;
            AddSchoolView.SelectedSchoolNameEvent += SchoolSelected;
            AddBoroughView.SelectedBoroughEvent += BoroughsSelected;

            InnerContentStackLayout = new StackLayout { Spacing = 30, Children = { DescStackLayout, BoroughSchoolStackLayout } };
            mainLayout = new StackLayout { Spacing = 30, Padding = new Thickness(20, 40, 20, 20), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, Children = { InnerContentStackLayout, letsgoBtn } };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { MyHeader, progressView, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
            };
            UpdateContent();
        }

        #endregion

        #region Private Methodes

        /// <summary>
        /// Pushes the next onboarding step. The participant was already updated by the picker
        /// handlers, so nothing is saved here.
        /// </summary>
        private void LetsgoBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                letsgoBtn.IsEnabled = true;
                Application.Current.MainPage.Navigation.PushAsync(new SportsPage());
            }
            catch (Exception)
            {
            }
        }
        private void BackBtnTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region Override Method
        /// <summary>
        /// Runs on first display and again each time a picker is popped. It refills the entries and
        /// then checks whether Next can be enabled.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // For a participant with a positive id, this fills the entries as follows: location
            // from Borough (the postcode), school from School, and home boroughs from
            // BoroughForManager.
            if (SelectedParticipant != null && SelectedParticipant.ParticipantId > 0)
            {
                LocationEntry.Text = SelectedParticipant.Borough;
                SchoolEntry.Text = SelectedParticipant.School;
                EntryBorough.Text = SelectedParticipant.BoroughForManager;
            }
            if (App.OnBoardingDetails.IsManager)
            {
                // For a manager the location entry is overwritten with the managed boroughs, and
                // that entry alone decides whether Next is enabled.
                LocationEntry.Text = SelectedParticipant.BoroughForManager;
                LocationEntry.Unfocus();
                if (!string.IsNullOrEmpty(LocationEntry.Text))
                {
                    letsgoBtn.IsEnabled = true;
                }
            }
            else
            {
                // When home boroughs are stored, the location entry is reset from Borough, or
                // cleared when Borough is empty. For example, BoroughForManager "A, B" with an
                // empty Borough leaves the location entry blank, so Next is not enabled here.
                if (!string.IsNullOrEmpty(SelectedParticipant.BoroughForManager))
                {
                    EntryBorough.Text = SelectedParticipant.BoroughForManager;
                    if (!string.IsNullOrEmpty(SelectedParticipant.Borough))
                    {
                        LocationEntry.Text = SelectedParticipant.Borough;
                    }
                    else
                    {
                        LocationEntry.Text = string.Empty;
                    }
                }
                // The home-borough entry is not part of this check. Only location and school are
                // needed to enable Next.
                if (!string.IsNullOrEmpty(LocationEntry.Text) && !string.IsNullOrEmpty(SchoolEntry.Text))
                {
                    letsgoBtn.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Repeats OnAppearing's enable check when a picker is pushed over this page, using
        /// whatever the entries hold at that moment.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            if (App.OnBoardingDetails.IsManager)
            {
                if (!string.IsNullOrEmpty(LocationEntry.Text))
                {
                    letsgoBtn.IsEnabled = true;
                }
            }
            else if (!string.IsNullOrEmpty(LocationEntry.Text) && !string.IsNullOrEmpty(SchoolEntry.Text))
            {
                letsgoBtn.IsEnabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Opens the multi-select borough picker. Its result comes back through BoroughsSelected
        /// when the user taps Done.
        /// </summary>
        void EntryBorough_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                LocationEntry.Unfocus();
                Application.Current.MainPage.Navigation.PushAsync(new AddBoroughView());
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        void LocationEntry_Focused(object sender, FocusEventArgs e)
        {
            // Dropping focus before the push lets a later tap on the entry raise Focused again and
            // reopen the picker.
            LocationEntry.Unfocus();
            if (App.OnBoardingDetails.IsManager)
            {
                Application.Current.MainPage.Navigation.PushAsync(new AddBoroughView());
            }
            else
            {
                Application.Current.MainPage.Navigation.PushAsync(new AddPostCodeView());
            }
        }
        void SchoolEntry_Focused(object sender, FocusEventArgs e)
        {
            SchoolEntry.Unfocus();
            Application.Current.MainPage.Navigation.PushAsync(new AddSchoolView());
        }
        /// <summary>
        /// Handles the postcode picker's result. A null value is ignored, while an empty string is
        /// accepted. The text is stored as the last participant's Borough, and any exception, such
        /// as from an empty participant list, is swallowed.
        /// </summary>
        void LocationSelected(object sender, string e)
        {
            try
            {
                if (e != null)
                {
                    LocationEntry.Text = e;
                    LocationEntry.Unfocus();
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().Borough = LocationEntry.Text;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Handles the school picker's result the same way, storing the name as the last
        /// participant's School.
        /// </summary>
        void SchoolSelected(object sender, string e)
        {
            try
            {
                if (e != null)
                {
                    SchoolEntry.Text = e;
                    SchoolEntry.Unfocus();
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().School = SchoolEntry.Text;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Joins the picked boroughs' values with ", ", so picks A and B become "A, B". The user's
        /// role, not the entry that opened the picker, decides where the text goes: a manager's
        /// location entry, or the home-borough entry when the role is Participant. Either way it is
        /// stored in BoroughForManager. Any other role is ignored, as is an empty or null list.
        /// </summary>
        void BoroughsSelected(object sender, List<BoroughMultiSelectList> e)
        {
            try
            {
                if (e != null && e.Count > 0)
                {
                    List<string> selectedValues = e.Select(sp => sp.value).ToList();
                    if (App.OnBoardingDetails.IsManager)
                    {
                        LocationEntry.Text = string.Join(", ", selectedValues);
                        LocationEntry.Unfocus();
                        App.OnBoardingDetails.ParticipantList.LastOrDefault().BoroughForManager = LocationEntry.Text;
                    }
                    else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Participant)
                    {
                        EntryBorough.Text = string.Join(", ", selectedValues);
                        EntryBorough.Unfocus();
                        App.OnBoardingDetails.ParticipantList.LastOrDefault().BoroughForManager = EntryBorough.Text;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
