/*
 * Builds a Xamarin.Forms page where the signed-in user enters a first name, second name, optional
 * gender and optional date of birth, and submits them as a new linked account. The constructor
 * fills the gender, year, month and day pickers, wires their events, and assembles a header with a
 * close icon above a scrolling form. Changing the month or year rebuilds the day list to match
 * that month's length. The submit handler checks the names and the date selection, then sends a
 * LinkedAccount through LinkedAccountServices behind a loading popup. A non-empty reply marks the
 * user as having a linked account and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.Common;
using RenraRix.ViewModels.Pickers;
using RenraRix.Common.Services;


namespace RenraRix.Views.Account
{
    public class CreateLinkedAccountPage : CustomContentPage
    {
        /// <summary>
        /// Loading popup instance passed to ShowPopup while the create request is running.
        /// </summary>
        ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Starts as an empty list; the constructor replaces it with the list the caller passes in.
        /// </summary>
        List<SelectListItem> GenderChoiceList = new List<SelectListItem>();

        /// <summary>
        /// Close icon sized 20 units smaller than the header row height so it sits inside that row;
        /// its tap handler is attached in the constructor.
        /// </summary>
        MyImage crossImage = new MyImage
        {
            Source = CustomImages.BlackCrossImageSource,
            HeightRequest = CustomStyles.SearchViewHeight - 20,
            WidthRequest = CustomStyles.SearchViewHeight - 20,
            HorizontalOptions = LayoutOptions.End
        };

        /// <summary>
        /// Header row holding only the close icon; its height is pinned to SearchViewHeight through
        /// both HeightRequest and MinimumHeightRequest.
        /// </summary>
        StackLayout headerSL = new StackLayout
        {
            Padding = new Thickness(30, 10, 30, 10),
            Spacing = 10,
            HeightRequest = CustomStyles.SearchViewHeight,
            MinimumHeightRequest = CustomStyles.SearchViewHeight,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };

        public CircleImage ProfileImage = new CircleImage
        {
            Style = CustomStyles.MemberImageStyle,
            Source = "DefaultUser.png",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        /// <summary>
        /// The text is read from Settings once, when the page object is created.
        /// </summary>
        MyLabel lblUsername = new MyLabel
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = RenraRix.Helpers.Settings.FirstName,
            LineBreakMode = LineBreakMode.WordWrap
        };

        MyLabel lblCurrentUser = new MyLabel
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = CustomStrings.currentUserTxt,
            LineBreakMode = LineBreakMode.WordWrap
        };

        MyLabel lbladdnewLinkedAcc = new MyLabel
        {
            Style = CustomStyles.AppNavMyLabelStyle,
            Text = CustomStrings.addNewLinkedAccTxt + ":",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        /// <summary>
        /// Name entries read by the click handler: an empty or null Text stops submission with an
        /// alert, and the first name is checked before the second.
        /// </summary>
        public MyEntry FirstName = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "First Name", bgColor = Color.White };
        public MyEntry SecondName = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Second Name", bgColor = Color.White };
        public MyEntry Gender = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Gender", bgColor = Color.White };
        public MyEntry DDTextBox = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "DD", Keyboard = Keyboard.Telephone, bgColor = Color.White, MaxLength = 2 };
        public MyEntry MMTextBox = new MyEntry { Placeholder = "MM", Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Telephone, bgColor = Color.White, MaxLength = 2 };
        public MyEntry YYYYTextBox = new MyEntry { Placeholder = "YYYY", Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Telephone, bgColor = Color.White, MaxLength = 4 };

        MyButton createLinkedAccButton = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Create linked Account",
            BackgroundColor = CustomColors.GreenColor,
            BorderColor = CustomColors.GreenColor
        };

        MyButton CancelButton = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Cancel",
            BackgroundColor = CustomColors.LightRedColorHex,
            BorderColor = CustomColors.LightRedColorHex
        };

        Grid DatePickerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
            },
            ColumnSpacing = 2,
            RowSpacing = 0
        };

        /// <summary>
        /// Day, month and year pickers together give the optional date of birth, and their Value
        /// strings are copied as-is into the LinkedAccount. Day values are unpadded ("1" to "31"),
        /// months are zero-padded ("01" to "12"), and years have four digits.
        /// </summary>
        CustomListPicker DatePicker = new CustomListPicker("Day", Color.White);
        CustomListPicker MonthPicker = new CustomListPicker("Month", Color.White);
        CustomListPicker YearPicker = new CustomListPicker("Year", Color.White);
        /// <summary>
        /// Filled from the caller's gender list; if nothing is selected, LAGender is never set.
        /// </summary>
        CustomListPicker GenderPicker = new CustomListPicker("Select Gender", Color.White);

        public CreateLinkedAccountPage(List<SelectListItem> genderChoiceList)
        {
            // The outer try covers the layout building, and the inner try covers image and picker
            // setup, so a failure there is reported but the page is still built.
            try
            {
                try
                {
                    // An empty stored photo falls back to the bundled default image with a tint;
                    // otherwise the stored value is used directly as the image source.
                    if (string.IsNullOrEmpty(RenraRix.Helpers.Settings.ProfilePhoto))
                    {
                        ProfileImage.Source = "DefaultUser.png";
                        ProfileImage.TintColor = CustomColors.FooterTintTextColor;
                    }
                    else
                    {
                        ProfileImage.Source = RenraRix.Helpers.Settings.ProfilePhoto;
                    }

                    GenderChoiceList = genderChoiceList;

                    // Each gender item uses its Text as both the shown title and the submitted
                    // value. With no items the picker is hidden, so no gender can be sent.
                    if (GenderChoiceList.IsNotNullOrEmpty() && GenderChoiceList.Count > 0)
                    {
                        GenderPicker.SetItemValue(null);

                        List<ListData> items = new List<ListData>();

                        foreach (SelectListItem item in GenderChoiceList)
                        {
                            items.Add(new ListData
                            {
                                Title = item.Text,
                                Value = item.Text
                            });
                        }

                        GenderPicker.ItemSource(items);

                    }
                    else
                    {
                        GenderPicker.IsVisible = false;
                    }

                    // Date Picker Grid
                    DatePickerGrid.Children.Add(YearPicker, 0, 0);
                    // The three equal columns show the pickers in the order year, month, day from
                    // left to right.
                    DatePickerGrid.Children.Add(MonthPicker, 1, 0);
                    DatePickerGrid.Children.Add(DatePicker, 2, 0);

                    // A month change recomputes the day count, and a year change does so only for
                    // February, the one month whose length depends on the year.
                    MonthPicker.ItemSelected += GetDaysOfMonth;
                    YearPicker.ItemSelected += GetLeapYearDays;
                    // Seeds the day picker with 1 to 31 before any month is chosen, so a day can
                    // be picked first; a later month or year change rebuilds this list.
                    getdays(31);

                    #region Month

                    List<ListData> listitem = new System.Collections.Generic.List<ListData>();
                    listitem.Clear();
                    string SingleDigitTen = null;
                    var dateFormatInfo = DateTimeFormatInfo.GetInstance(null);
                    // Values are zero-padded ("01" for January, "12" for December) because
                    // GetLeapYearDays compares the month value with "02". Titles are abbreviated
                    // month names from the current culture, since GetInstance(null) returns the
                    // current culture's format info.
                    for (int i = 1; i <= 12; i++)
                    {
                        if (i < 10)
                        {
                            SingleDigitTen = "0" + Convert.ToString(i);
                        }
                        else
                        {
                            SingleDigitTen = Convert.ToString(i);
                        }

                        var getName = dateFormatInfo.GetAbbreviatedMonthName(i);
                        listitem.Add(new ListData
                        {
                            Title = getName,
                            Value = SingleDigitTen
                        });

                    }

                    MonthPicker.ItemSource(listitem);
                    #endregion

                    #region Year
                    List<ListData> yearlistitem = new List<ListData>();
                    yearlistitem.Clear();

                    // Years run newest first, from the current year down to 1919 inclusive, giving
                    // (current year − 1918) entries.
                    for (int i = DateTime.Now.Year; i >= 1919; i--)
                    {
                        yearlistitem.Add(new ListData
                        {
                            Title = Convert.ToString(i),
                            Value = Convert.ToString(i)
                        });
                    }


                    YearPicker.ItemSource(yearlistitem);
                    #endregion


                }
                catch (Exception ex)
                {
                    // Picker setup errors are reported here and execution then continues into the
                    // layout code, so the page still renders with whichever pickers were filled.
                    ExceptionHelper.CommanException(ex);
                }


                #region Events
                var Closegesture = new TapGestureRecognizer();
                // Tapping the cross pops the page from the app's main navigation stack without
                // saving anything; the returned task is not awaited.
                Closegesture.Tapped += (sender, e) =>
                {
                    Application.Current.MainPage.Navigation.PopAsync();
                };
                crossImage.GestureRecognizers.Add(Closegesture);
                headerSL.Children.Add(crossImage);
                #endregion

                #region Header
                var profileImageLayout = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,

                    Children =
                    {
                        ProfileImage
                    }
                };


                var nameLayout = new Grid
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    RowDefinitions =
                    {
                         new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                         new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)}
                    },
                    ColumnSpacing = 5,
                    RowSpacing = 0
                };

                // Row 0 places the "current user" label and the user's first name side by side;
                // row 1 is defined but nothing is placed in it.
                nameLayout.Children.Add(lblCurrentUser, 0, 0);
                nameLayout.Children.Add(lblUsername, 1, 0);


                var linkedAccountLayout = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,

                    Children =
                    {
                        lbladdnewLinkedAcc
                    }
                };

                #endregion

                // On-screen form order: the two name entries, the gender picker, the date row,
                // then the create and cancel buttons.
                StackLayout CreateLinkedAccStack = new StackLayout
                {
                    Padding = new Thickness(60, 0, 60, 0),
                    Spacing = 15,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                            FirstName,
                            SecondName,
                            GenderPicker,
                            DatePickerGrid,
                        createLinkedAccButton,CancelButton}
                };

                // create linked account button event

                createLinkedAccButton.Clicked += createLinkedAccButton_clicked;
                // Cancel behaves like the header cross and pops the page without sending anything.
                CancelButton.Clicked += (sender, e) =>
                {
                    Application.Current.MainPage.Navigation.PopAsync();
                };

                ScrollView detailsScrollView = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children = {
                            profileImageLayout,
                            nameLayout,
                            linkedAccountLayout,
                            CreateLinkedAccStack
                        },
                        Spacing = 30,
                        Padding = new Thickness(10,30,10,0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                };

                // page content
                PageContent = new StackLayout
                {
                    Children =
                    {
                        headerSL,
                        detailsScrollView
                    },
                    Spacing = 0,
                    BackgroundColor = CustomColors.CustomLightSkinColor,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                UpdateContent();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }

        }



        #region Date Validation
        /// <summary>
        /// The click handler relies on three kinds of result. It gets "" when day, month and year
        /// are all selected (the date is sent), null when none is selected (no date is sent), and
        /// "Day is incorrect" when month and year are chosen without a day (shown as a warning).
        /// Any other partial choice, such as only a month, also returns null, so the account is
        /// saved without a date.
        /// </summary>
        string ValidateDate()
        {
            if (DatePicker.SelectedItem == null && MonthPicker.SelectedItem == null && YearPicker.SelectedItem == null)
            {
                return null;
            }
            else if (DatePicker.SelectedItem == null && MonthPicker.SelectedItem != null && YearPicker.SelectedItem != null)
            {
                return "Day is incorrect";
            }
            else if (DatePicker.SelectedItem != null && MonthPicker.SelectedItem != null && YearPicker.SelectedItem != null)
            {
                return "";
            }
            else return null;
        }

        /// <summary>
        /// Runs when the year picker changes. Other months keep the same length whatever the year,
        /// so only February is recomputed. For example, year "2000" with month "02" gives
        /// DaysInMonth(2000, 2) = 29, while "1999" gives 28. Conversion or lookup errors go to the
        /// shared exception helper.
        /// </summary>
        public async void GetLeapYearDays(object sender, ListData e)
        {
            try
            {
                if (MonthPicker.SelectedItem.Value.Equals("02"))
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Runs when the month picker changes. If no year is chosen, the current year is used, so
        /// February's length follows the current year until a year is picked and GetLeapYearDays
        /// recomputes it. For example, month "04" gives DaysInMonth(year, 4) = 30 for any year.
        /// </summary>
        public async void GetDaysOfMonth(object sender, ListData e)
        {
            try
            {
                if (YearPicker.SelectedItem == null)
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
                else
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
            }
            catch (Exception ex)
            {

                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the day picker with values "1" up to count. Count comes from
        /// DateTime.DaysInMonth, so it is 28 to 31, or 31 on the initial call.
        /// </summary>
        public void getdays(int count)
        {
            try
            {


                List<ListData> listitem = new List<ListData>();
                listitem.Clear();
                DatePicker.SetItemValue(null);
                for (int i = 1; i <= count; i++)
                {
                    listitem.Add(new ListData
                    {
                        Title = Convert.ToString(i),
                        Value = Convert.ToString(i)
                    });
                }
                DatePicker.ItemSource(listitem);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a collection of all generations each time the page leaves the screen.
            GC.Collect();
        }

        /// <summary>
        /// This is an async void handler, so any exception not caught inside it cannot be observed
        /// by the caller. The catch below closes the loading popup and reports every failure.
        /// </summary>
        public async void createLinkedAccButton_clicked(object sender, EventArgs e)
        {
            try
            {

                // Fields are filled only after every check passes; the date and gender fields stay
                // unset when they are not chosen.
                LinkedAccount linkedAccount = new LinkedAccount();

                if (string.IsNullOrEmpty(FirstName.Text))
                {
                    await DisplayAlert("Alert", "Please insert first name", "Ok");
                    return;

                }
                else if (string.IsNullOrEmpty(SecondName.Text))
                {
                    await DisplayAlert("Alert", "Please insert second name", "Ok");
                    return;

                }
                else
                {



                    // Null means no usable date and "" means a full date. Both allow saving, but
                    // only "" copies the picked values into the account.
                    string dateValidation = ValidateDate();
                    if (dateValidation == "" || dateValidation == null)
                    {


                        if (dateValidation != null)
                        {
                            linkedAccount.LADateOfBirthDay = DatePicker.SelectedItem.Value;
                            linkedAccount.LADateOfBirthMonth = MonthPicker.SelectedItem.Value;
                            linkedAccount.LADateOfBirthYear = YearPicker.SelectedItem.Value;
                        }

                        linkedAccount.LAFirstName = FirstName.Text;
                        linkedAccount.LASecondName = SecondName.Text;
                        // The linked account is tied to the signed-in user through the stored user
                        // name, not through anything typed on this page.
                        linkedAccount.Username = RenraRix.Helpers.Settings.UserName;

                        if (GenderPicker.SelectedItem != null)
                            linkedAccount.LAGender = GenderPicker.SelectedItem.Value;

                        var objLinkedAccServices = new LinkedAccountServices();
                        string response = "";
                        // ClosePopup is not inside a finally block. If CreateLinkedAccount throws,
                        // the outer catch closes the loading popup and reports the exception.
                        ShowPopup(ProgressLoadingView, true);
                        response = await objLinkedAccServices.CreateLinkedAccount(linkedAccount);
                        ClosePopup();
                        // A non-empty reply counts as success and its text is shown as the success
                        // message. An empty reply shows a generic error and leaves the form as
                        // typed.
                        if (!string.IsNullOrEmpty(response))
                        {
                            await DisplayAlert("Success", response, "OK");
                            FirstName.Text = "";
                            SecondName.Text = "";
                            Gender.Text = "";
                            DDTextBox.Text = "";
                            MMTextBox.Text = "";
                            YYYYTextBox.Text = "";

                            // Records that the user now has a linked account before the page is
                            // popped; the pop is not awaited.
                            RenraRix.Helpers.Settings.HasLinkedAC = true;
                            Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("Error", "Something went wrong", "Cancel");
                        }
                    }
                    else
                    {
                        // Reached only with the "Day is incorrect" message from ValidateDate.
                        await DisplayAlert("Warning", dateValidation, "Cancel");
                    }
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
                ExceptionHelper.CommanException(ex);
                // The user sees the same generic error as for an empty reply, while the exception
                // details go to the exception helper.
                await DisplayAlert("Error", "Something went wrong", "Cancel");
            }



        }
    }
}
