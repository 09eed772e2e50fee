/*
 * Builds the onboarding screen that collects a date of birth and a gender for the participant
 * being added, and writes each answer straight into the shared App.OnBoardingDetails state. The
 * constructor lays out the header, progress bar, date picker, two gender buttons and a Next
 * button. OnAppearing restores a saved date and gender for a participant whose id is above zero.
 * Choosing a date or leaving the picker runs DateofbirthValidation, which sets a minimum age of 13
 * for athletes who register themselves. Next runs DatePickerValidation, checks the age again and
 * opens the page for the user's role.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix
{
    public class AboutYouPage : CustomContentPage
    {
        /// <summary>
        /// Backing fields for IsLoaded and IsValidDOB. Both validation methods set IsValidDOB, and
        /// LetsgoBtn_Clicked reads it to decide whether to stop before navigating.
        /// </summary>
        bool _IsLoaded, _IsValidDOB;
        /// <summary>
        /// Holds the last gender chosen with a button, cast from that button's CommandParameter in
        /// GenderButton_Clicked.
        /// </summary>
        public OnBoardingGender Gender { get; set; }
        /// <summary>
        /// Set in OnAppearing to the saved date of birth, but only once that date has parsed.
        /// </summary>
        public DateTime? MyDate { get; set; }

        StackLayout mainLayout;

        Grid BackBtnGrid;

        StackLayout innerStackLayout;

        Image BackButton;

        MyImage DobIcon;

        CustomDatePickerWithPlaceholder datepicker;

        CustomDatePickerWithPlaceholder nullableDatePicker;

        Button FemaleButton, MaleButton;

        RegistrationProgressView progressView;
        HeaderView MyHeader;

        /// <summary>
        /// Storage for ParticipantList. The constructor sets it to the collection instance held by
        /// App.OnBoardingDetails, so both names refer to one list.
        /// </summary>
        ObservableCollection<ParticipantModel> _participantList { get; set; }
        public ObservableCollection<ParticipantModel> ParticipantList
        {
            get { return _participantList; }
            set
            {
                _participantList = value;
                OnPropertyChanged("ParticipantList");
            }
        }

        /// <summary>
        /// Taken from the list's last item once, in the constructor. Later writes go both to this
        /// participant and to ParticipantList.LastOrDefault(), which are the same object unless the
        /// list changes after the page is built.
        /// </summary>
        ParticipantModel _selectedParticipant { get; set; }
        public ParticipantModel SelectedParticipant
        {
            get { return _selectedParticipant; }
            set
            { _selectedParticipant = value; OnPropertyChanged("SelectedParticipant"); }
        }


        public bool IsLoaded
        {
            get { return _IsLoaded; }
            set
            { _IsLoaded = value; OnPropertyChanged("IsLoaded"); }
        }

        public bool IsValidDOB
        {
            get { return _IsValidDOB; }
            set
            { _IsValidDOB = value; OnPropertyChanged("IsValidDOB"); }
        }

        /// <summary>
        /// Date text in dd/MM/yyyy form. It is null when no date is picked and empty after a date
        /// is rejected or cleared.
        /// </summary>
        public string selecteddateofbirth { get; set; }
        bool IsEventFired { get; set; }

        /// <summary>
        /// Date of birth and gender of the participant being onboarded, the last one in
        /// App.OnBoardingDetails.ParticipantList. One picker serves as both datepicker and
        /// nullableDatePicker, so leaving it and pressing Next check the same date.
        /// </summary>
        public AboutYouPage()
        {
            // With an empty list, SelectedParticipant is null, and the writes made through it and
            // through LastOrDefault() in the handlers would hit a null reference.
            ParticipantList = App.OnBoardingDetails.ParticipantList;
            SelectedParticipant = ParticipantList.LastOrDefault();

            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, "");
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            progressView = new RegistrationProgressView(2);

            var lblHeading = new MyLabel { Text = "ABOUT YOU", HorizontalOptions = LayoutOptions.Fill, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
            innerStackLayout = new StackLayout { Spacing = 10, Children = { lblHeading } };

            var lblDob = new MyLabel { Text = "What is your date of birth?", Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Black };
            DobIcon = new MyImage { Source = CustomImages.CalenderBlueIconImageSource, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, Margin = new Thickness(10, 0, 0, 0) };
            // DateChosenCommand reads SelectDateChosenCommand only here, so the picker keeps one
            // Command that runs DateofbirthValidation. NullText shows until a date is chosen. The
            // dd/MM/yyyy format matches the string that OnAppearing parses.
            datepicker = nullableDatePicker = new CustomDatePickerWithPlaceholder { NullText = "DD/MM/YYYY", Format = "dd/MM/yyyy", HorizontalOptions = LayoutOptions.FillAndExpand, DateChosenCommand = SelectDateChosenCommand };
            // The DateSelected handler does nothing. Validation runs through DateChosenCommand and
            // Unfocused instead.
            datepicker.DateSelected += Datepicker_DateSelected;
            // Unfocused runs the same validation as DateChosenCommand, so one date can be checked
            // twice in a row. Both runs write the same result.
            datepicker.Unfocused += DatePicker_Unfocused;
            var frmDob = new Frame { Padding = 2, CornerRadius = 5, BorderColor = Color.FromHex("#BCBCBC"), BackgroundColor = Color.White, HasShadow = false, Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Children = { DobIcon, datepicker } } };

            var lblGender = new MyLabel { Text = "What is your gender?", Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14, TextColor = Color.Black };
            // CommandParameter carries the gender value that GenderButton_Clicked casts back to
            // OnBoardingGender. No Command is bound to the buttons, only Clicked.
            FemaleButton = new Button { Text = "Female", Style = CustomStyles.RALRINORRoundBorderButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, CommandParameter = OnBoardingGender.Female };
            MaleButton = new Button { Text = "Male", Style = CustomStyles.RALRINORRoundBorderButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, CommandParameter = OnBoardingGender.Male };
            FemaleButton.Clicked += GenderButton_Clicked;
            MaleButton.Clicked += GenderButton_Clicked;

            var LetsgoBtn = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, Text = "Next", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle };
            LetsgoBtn.Clicked += LetsgoBtn_Clicked;

            mainLayout = new StackLayout
            {
                Spacing = 20,
                Padding = new Thickness(20, 40, 20, 20),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { innerStackLayout, lblDob, frmDob, lblGender, new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Children = { FemaleButton, MaleButton } }, LetsgoBtn }
            };

            // The form sits inside a ScrollView, while the header and progress bar stay fixed
            // above it.
            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { MyHeader, progressView, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
            };
            UpdateContent();
        }
        private void Datepicker_DateSelected(object sender, DateChangedEventArgs e)
        {
        }

        /// <summary>
        /// Every read builds a new Command that wraps SelectDateChosen.
        /// </summary>
        public ICommand SelectDateChosenCommand
        {
            get
            {
                return new Command(SelectDateChosen);
                }
            }

            private void SelectDateChosen()
            {
            DateofbirthValidation();
        }

        public ICommand ClearNullableDateCommand
        {
            get
            {
                return new Command(ClearNullableDate);
            }
        }

        /// <summary>
        /// Empties the stored date strings on the page, on the last participant and on
        /// SelectedParticipant. The picker's NullableDate is left as it is.
        /// </summary>
        private void ClearNullableDate()
        {
            selecteddateofbirth = string.Empty;
            App.OnBoardingDetails.ParticipantList.LastOrDefault().DateOfBirth = string.Empty;
            SelectedParticipant.DateOfBirth = string.Empty;
        }

        private void DatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            DateofbirthValidation();
        }

        /// <summary>
        /// Counts whole years from today. Example: if today is in year Y and the birthday comes
        /// later in Y, then Y minus (Y minus 13) gives 13. The birth date is after
        /// today.AddYears(-13), so the age drops to 12.
        /// </summary>
        private static int AgeInYears(DateTime? birthDate)
        {
            if (birthDate == null)
                return DateTime.Now.Year;
            var today = DateTime.Today;
            int age = today.Year - birthDate.Value.Year;
            if (birthDate.Value.Date > today.AddYears(-age))
                age--;
            return age;
        }
        private void DateofbirthValidation()
        {
            // InvariantCulture keeps the slashes, whatever date separator the device's culture
            // uses, so the text matches the format that OnAppearing parses.
            selecteddateofbirth = datepicker.NullableDate?.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            var currentyear = datepicker.NullableDate?.ToString("yyyy");
            var currentmonth = datepicker.NullableDate?.ToString("MMM");
            var currentdate = DateTime.Now.Month.ToString();

            // Age is counted in whole years, so a birthday not yet reached this year is not
            // counted. With no date picked, the age is taken as the current year and the check
            // passes.
            int utilityvalue = AgeInYears(datepicker.NullableDate);
            // Only athletes who register themselves are age-checked. Every other role, and
            // athletes added by a parent or guardian, go straight to saving the date.
            if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Athlete && !App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                if (utilityvalue < 13)
                {
                    // The rejected date is erased from the picker, from the page and from the
                    // participant before the alert, so no stored value still holds it. Any
                    // exception while clearing is ignored, and the alert still shows.
                    try
                    {
                        var datebdt = datepicker.NullableDate;
                        selecteddateofbirth = string.Empty;
                        datepicker.NullableDate = null;
                        App.OnBoardingDetails.ParticipantList.LastOrDefault().DateOfBirth = string.Empty;
                        SelectedParticipant.DateOfBirth = string.Empty;
                    }
                    catch (Exception)
                    {
                    }
                    IsValidDOB = false;
                    // DisplayAlert is not awaited, so the method returns while the alert is still
                    // on screen.
                    DisplayAlert("Alert", "Athletes must be 13 or over to register themselves. If you're under 13, please ask a parent or guardian to register for you.", "OK");
                    return;
                }
                else
                {
                    IsValidDOB = true;
                    // selecteddateofbirth is null when no date is picked. In that case the stored
                    // date is left untouched rather than overwritten.
                    if (selecteddateofbirth != null)
                    {
                        App.OnBoardingDetails.ParticipantList.LastOrDefault().DateOfBirth = selecteddateofbirth;
                        SelectedParticipant.DateOfBirth = selecteddateofbirth;
                    }
                }
            }
            else
            {
                // The same saving step as the athlete branch, with no age limit.
                IsValidDOB = true;
                if (selecteddateofbirth != null)
                {
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().DateOfBirth = selecteddateofbirth;
                    SelectedParticipant.DateOfBirth = selecteddateofbirth;
                }
            }
        }

        /// <summary>
        /// PopAsync is not awaited, so only exceptions thrown before it returns reach the empty
        /// catch.
        /// </summary>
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

        /// <summary>
        /// Both buttons share this handler. The chosen button gets the filled round style and the
        /// other gets the bordered one, and both radii are set again after the style change. The
        /// gender is stored as the enum name, such as "Female".
        /// </summary>
        private void GenderButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var value = (sender as Button).CommandParameter;
                Gender = (OnBoardingGender)value;
                if (Gender == OnBoardingGender.Female)
                {
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().Gender = OnBoardingGender.Female.ToString();
                    FemaleButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    MaleButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    FemaleButton.BorderRadius = MaleButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    FemaleButton.CornerRadius = MaleButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else if (Gender == OnBoardingGender.Male)
                {
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().Gender = OnBoardingGender.Male.ToString();
                    FemaleButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    MaleButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    FemaleButton.BorderRadius = MaleButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    FemaleButton.CornerRadius = MaleButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else
                {
                    // Any other value is stored and shown as Female, the same default that
                    // OnAppearing applies.
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().Gender = OnBoardingGender.Female.ToString();
                    FemaleButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    MaleButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    FemaleButton.BorderRadius = MaleButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    FemaleButton.CornerRadius = MaleButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Checks the picker's date first, then picks the next page by role: Athlete and Guardian
        /// go to BoroughAndSchoolPage, Coach to SportsPage and Parent to ParticipantDetailsPage.
        /// Any other role stays on this page. Navigation is not awaited, and exceptions are
        /// swallowed.
        /// </summary>
        private void LetsgoBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // When no date is picked, validation is skipped and IsValidDOB keeps whatever
                // value it last had.
                if (nullableDatePicker.NullableDate != null)
                {
                    DatePickerValidation();
                    if (!IsValidDOB)
                        return;
                }
                // A stored date leads to a second age check. With no stored date, the page moves
                // on without one.
                if (!string.IsNullOrEmpty(SelectedParticipant.DateOfBirth))
                {
                    var currentyear = datepicker.NullableDate?.ToString("yyyy");
                    var currentmonth = datepicker.NullableDate?.ToString("MMM");
                    var currentdate = DateTime.Now.Month.ToString();

                    // Year-only age rule, applied here to datepicker, not nullableDatePicker.
                    int utilityvalue = Convert.ToInt32(DateTime.Now.Year.ToString()) - Convert.ToInt32(currentyear);
                    if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Athlete  && !App.OnBoardingDetails.IsAddedByParentOrGuardian)
                    {
                        // Example: a birth year 12 years before the current one gives 12, which
                        // shows the alert and does not navigate. A birth year 13 years before
                        // passes even if the birthday has not come yet.
                        if (utilityvalue < 13)
                        {
                            DisplayAlert("Alert", "Athletes must be 13 or over to register themselves. If you're under 13, please ask a parent or guardian to register for you.", "OK");
                        }
                        else if (SelectedParticipant.DateOfBirth != null)
                        {
                            // If the picker has focus, Unfocus raises Unfocused, which runs
                            // DateofbirthValidation again before the next page is pushed.
                            datepicker.Unfocus();

                            if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Athlete)
                            {
                                Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());
                            }
                            else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Coach)
                            {
                                Application.Current.MainPage.Navigation.PushAsync(new SportsPage());
                            }
                            else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Parent)
                            {
                                Application.Current.MainPage.Navigation.PushAsync(new ParticipantDetailsPage());
                            }
                            else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Guardian)
                            {
                                Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());
                            }
                        }
                    }
                    else if (SelectedParticipant.DateOfBirth != null)
                    {
                        datepicker.Unfocus();

                        if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Athlete)
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());
                        }
                        else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Coach)
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new SportsPage());
                        }
                        else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Parent)
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new ParticipantDetailsPage());
                        }
                        else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Guardian)
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());
                        }
                    }
                }
                else
                {
                    // Reached when no date is stored. The page moves on with no age check.
                    datepicker.Unfocus();
                    if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Athlete)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());
                    }
                    else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Coach)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new SportsPage());
                    }
                    else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Parent)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new ParticipantDetailsPage());
                    }
                    else if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Guardian)
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new BoroughAndSchoolPage());
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var currentwidth = Application.Current.MainPage.Width / 3;

        }

        /// <summary>
        /// Restores saved answers only for a participant whose id is above zero. Any other
        /// participant keeps an empty picker and two bordered buttons.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (SelectedParticipant != null && SelectedParticipant.ParticipantId > 0)
            {
                if (!string.IsNullOrEmpty(SelectedParticipant.DateOfBirth))
                {
                    try
                    {
                        var dt1 = new DateTime();
                        // The saved text must be exactly dd/MM/yyyy, for example "05/03/2010". Any
                        // other shape makes ParseExact throw, and the picker stays empty.
                        dt1 = Convert.ToDateTime(DateTime.ParseExact(SelectedParticipant.DateOfBirth, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));

                        nullableDatePicker.Format = "dd/MM/yyyy";
                        // Fills the picker from the saved date. Nothing in OnAppearing calls
                        // either validation method.
                        nullableDatePicker.NullableDate = dt1.Date;
                        MyDate = dt1;

                        var currentdate = dt1.Date;
                        selecteddateofbirth = currentdate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (SelectedParticipant.Gender == OnBoardingGender.Female.ToString())
                {
                    FemaleButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    MaleButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    FemaleButton.BorderRadius = MaleButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    FemaleButton.CornerRadius = MaleButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else if (SelectedParticipant.Gender == OnBoardingGender.Male.ToString())
                {
                    FemaleButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    MaleButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    FemaleButton.BorderRadius = MaleButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    FemaleButton.CornerRadius = MaleButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
                else
                {
                    // A saved participant with no recognised gender is given Female in the shared
                    // list and shown as Female.
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().Gender = OnBoardingGender.Female.ToString();
                    FemaleButton.Style = CustomStyles.RALRINORRoundButtonStyle;
                    MaleButton.Style = CustomStyles.RALRINORRoundBorderButtonStyle;
                    FemaleButton.BorderRadius = MaleButton.BorderRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                    FemaleButton.CornerRadius = MaleButton.CornerRadius = CustomStyles.RALRINORRoundButtonBorderRadius;
                }
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
        }


        /// <summary>
        /// Applies the same age rule as DateofbirthValidation, but builds the date text by hand.
        /// When the check fails, the date stays in the picker and on the participant, and only
        /// IsValidDOB and the alert report the failure.
        /// </summary>
        private void DatePickerValidation()
        {
            // Month and day are zero-padded to two digits, so day 5 of month 3 gives "05" and
            // "03". This is the same shape that DateofbirthValidation writes.
            var month = nullableDatePicker.NullableDate?.Month.ToString("00");
            var day = nullableDatePicker.NullableDate?.Day.ToString("00");
            var year = nullableDatePicker.NullableDate?.Year.ToString();
            // All three parts are null together when no date is picked, and selecteddateofbirth
            // then keeps its earlier value.
            if ((!string.IsNullOrEmpty(month)) && (!string.IsNullOrEmpty(day)) && (!string.IsNullOrEmpty(year)))
            {
                selecteddateofbirth = day + "/" + month + "/" + year;
            }
            var currentyear = nullableDatePicker.NullableDate?.ToString("yyyy");
            var currentmonth = nullableDatePicker.NullableDate?.ToString("MMM");
            var currentdate = DateTime.Now.Month.ToString();


            int utilityvalue = AgeInYears(nullableDatePicker.NullableDate);

            if (App.OnBoardingDetails.UserRole == OnBoardingUserRole.Athlete && !App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                if (utilityvalue < 13)
                {
                    IsValidDOB = false;
                    DisplayAlert("Alert", "Athletes must be 13 or over to register themselves. If you're under 13, please ask a parent or guardian to register for you.", "OK");
                    return;
                }
                else
                {
                    IsValidDOB = true;
                    if (selecteddateofbirth != null)
                    {
                        App.OnBoardingDetails.ParticipantList.LastOrDefault().DateOfBirth = selecteddateofbirth;
                        SelectedParticipant.DateOfBirth = selecteddateofbirth;
                    }
                }
            }
            else
            {
                IsValidDOB = true;
                if (selecteddateofbirth != null)
                {
                    App.OnBoardingDetails.ParticipantList.LastOrDefault().DateOfBirth = selecteddateofbirth;
                    SelectedParticipant.DateOfBirth = selecteddateofbirth;
                }
            }
        }
    }
}
