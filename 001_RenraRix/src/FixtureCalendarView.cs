/*
 * Shows a collapsible month calendar: month and year pickers above a seven-column grid of 37
 * reused day cells, where day d of a month whose 1st falls on weekday w (Sunday 0) goes in cell w
 * + d. UpdateCalendar fills and hides the cells, and updateViewDesign colours each one as
 * selected, listed in myDateList, or plain. A picker change rebuilds Todaydate as the 1st of the
 * chosen month, redraws, and raises MonthYearChanged. A cell tap combines the cell's number with
 * Todaydate's year and month into UserSelectedDate, which raises DateChanged, and then repaints
 * the old and new selected cells.
 */
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// A ContentView whose layout is built once in the constructor; after that only the cells'
    /// text, visibility and colours change, driven by UpdateCalendar, the picker handler and the
    /// cell tap handler. Nothing in this class redraws on its own when public state such as
    /// myDateList or the previous/next flags changes, so callers set that state first and then call
    /// UpdateCalendar.
    /// </summary>
    public class FixtureCalendarView : ContentView
    {

        #region ContructorPart
        //Constructor for Create Calendar
        public FixtureCalendarView(bool showAccordion = false, bool isFromSignup = false)
        {
            // The previous and next images start hidden. Their visibility is later copied from
            // isPreviousButtonVisible and isNextButtonVisible each time updateViewDesign paints a
            // cell. Their tint comes from passing the theme colour setting and CustomBlueHex to
            // GetColorFromString.
            PreviousFixtureImage = new MyImage
            {
                Source = CustomImages.LeftPrevImageSource,
                Style = CustomStyles.FixtureNextPrevIconViewStyle,
                IsVisible = false,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            // Built like the previous image, except that its source is a literal file name rather
            // than a CustomImages entry.
            NextFixtureImage = new MyImage
            {
                Source = "chevronright.png",
                Style = CustomStyles.FixtureNextPrevIconViewStyle,
                IsVisible = false,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex)
            };

            // The arrow starts with the up icon because WeekDayStack starts visible.
            // TgrShowHide_Tapped swaps the icon each time it flips the grid, which keeps the icon
            // and the grid state in step.
            imgArrow = new MyImage
            {
                Source = CustomImages.UpArrowImageSource,
                TintColor = Color.Black,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            // This recognizer is attached only to the arrow, further down, and drives the
            // show/hide toggle.
            tgrShowHide = new TapGestureRecognizer();

            // Both pickers are built with the same argument list and differ only in their label
            // text. Their items are filled by BindMonthPicker and BindYearPicker below.
            pickerMonth = new CustomListPicker("Month", null, null, true, null, null, false, true, false, true);
            pickerYear = new CustomListPicker("Year", null, null, true, null, null, false, true, false, true);

            // With showAccordion false the arrow stays hidden, so nothing in this view can
            // collapse the day grid.
            imgArrow.IsVisible = showAccordion;
            // Todaydate holds the month being shown. Only its year and month are read later, so
            // the time of day carried by DateTime.Now has no effect.
            Todaydate = DateTime.Now;
            // The backing field starts at DateTime.MinValue, so this assignment counts as a change
            // and reaches DateChanged?.Invoke. No outside handler can be attached while the
            // constructor is still running, so the event goes to nobody. The stored value keeps
            // the current time; later comparisons use .Date, so the time part does not matter.
            UserSelectedDate = DateTime.Now;
            // Both pickers share PickerMonth_ItemSelected. That handler reads the current
            // selection of both pickers instead of the event argument, so a change to either
            // picker rebuilds Todaydate in the same way.
            pickerMonth.ItemSelected += PickerMonth_ItemSelected;
            pickerMonth.PickerLabel.Style = CustomStyles.RadioButtonMyLabelStyle;
            pickerMonth.PickerLabel.WidthRequest = 120;
            pickerMonth.Innerfrm.Padding = new Thickness(20, 0, 0, 0);
            pickerMonth.Innerfrm.BackgroundColor = Color.White;
            pickerMonth.drpImg.TintColor = Color.Black;
            // Styling comes before binding, and the month picker is bound before the year picker.
            // PickerMonth_ItemSelected needs both pickers to have a selected item, and any failure
            // inside it is swallowed.
            BindMonthPicker();

            pickerYear.ItemSelected += PickerMonth_ItemSelected;
            pickerYear.PickerLabel.Style = CustomStyles.RadioButtonMyLabelStyle;
            pickerYear.PickerLabel.WidthRequest = 120;
            pickerYear.Innerfrm.Padding = new Thickness(20, 0, 0, 0);
            pickerYear.Innerfrm.BackgroundColor = Color.White;
            pickerYear.drpImg.TintColor = Color.Black;
            BindYearPicker();

            // MonthLabel starts with the full day-month-year text. UpdateCalendar later switches
            // it between that form and the month-year form.
            MonthLabel = new MyLabel
            {
                Text = UserSelectedDate.ToString("dd MMM yyyy"),
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                FontSize = CustomFonts.H5,
            };

            // The arrow is the only element given tgrShowHide, so the show/hide toggle can only be
            // reached while the arrow is visible.
            imgArrow.GestureRecognizers.Add(tgrShowHide);

            tgrShowHide.Tapped += TgrShowHide_Tapped;

            // A single recognizer is shared by all 37 day cells. Date_Clicked tells the cells
            // apart through the sender, which is the tapped MySingleDateView.
            var tapGestureRecognizerDate = new TapGestureRecognizer();
            tapGestureRecognizerDate.Tapped += Date_Clicked;

            Date1.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date2.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date3.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date4.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date5.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date6.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date7.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date8.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date9.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date10.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date11.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date12.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date13.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date14.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date15.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date16.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date17.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date18.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date19.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date20.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date21.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date22.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date23.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date24.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date25.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date26.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date27.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date28.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date29.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date30.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date31.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date32.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date33.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date34.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date35.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date36.GestureRecognizers.Add(tapGestureRecognizerDate);
            Date37.GestureRecognizers.Add(tapGestureRecognizerDate);

            #region WeekDayHeader
            // The weekday initials start at Sunday, matching the DayOfWeek order that
            // UpdateCalendar uses as the offset for day 1: Sunday is column 0 and Saturday is
            // column 6. Tuesday and Thursday share a letter, as do Saturday and Sunday, so only
            // the column tells them apart.
            MyLabel Sunday = new MyLabel
            {
                Text = "S",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            MyLabel Monday = new MyLabel
            {
                Text = "M",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            MyLabel Tuesday = new MyLabel
            {
                Text = "T",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            MyLabel Wednesday = new MyLabel
            {
                Text = "W",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            MyLabel Thursday = new MyLabel
            {
                Text = "T",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            MyLabel Friday = new MyLabel
            {
                Text = "F",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            MyLabel Saturday = new MyLabel
            {
                Text = "S",
                Style = CustomStyles.FixtureMyLabelMonthlyCalendarDayStyle,
            };

            // Seven equal star columns. The value 10 only matters relative to the other columns,
            // so each column gets one seventh of the width. DateGrid below uses the same
            // definitions and spacing, so each header letter lines up over its column of day
            // cells.
            Grid day = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                },
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 1,
                RowSpacing = 1,
                Padding = 1,
            };

            // The header letters go in row 0, columns 0 to 6, in Sunday-first order.
            day.Children.Add(Sunday, 0, 0);
            day.Children.Add(Monday, 1, 0);
            day.Children.Add(Tuesday, 2, 0);
            day.Children.Add(Wednesday, 3, 0);
            day.Children.Add(Thursday, 4, 0);
            day.Children.Add(Friday, 5, 0);
            day.Children.Add(Saturday, 6, 0);
            #endregion

            //Create Main Grid for Date Cell
            DateGrid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
                },
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 1,
                RowSpacing = 1,
                Padding = 1,
            };

            //Add First Date cell
            DateGrid.Children.Add(Date1, 0, 0);
            // Cells are placed row by row, seven per row: cell k goes to column (k-1) mod 7, row
            // (k-1) div 7. For example, Date9 is at column 1, row 1, and Date29 is at column 0,
            // row 4. Every cell has a fixed column, so hiding a month's leading cells leaves blank
            // slots instead of shifting later dates left.
            DateGrid.Children.Add(Date2, 1, 0);
            DateGrid.Children.Add(Date3, 2, 0);
            DateGrid.Children.Add(Date4, 3, 0);
            DateGrid.Children.Add(Date5, 4, 0);
            DateGrid.Children.Add(Date6, 5, 0);
            DateGrid.Children.Add(Date7, 6, 0);

            //Add Second Date cell
            DateGrid.Children.Add(Date8, 0, 1);
            DateGrid.Children.Add(Date9, 1, 1);
            DateGrid.Children.Add(Date10, 2, 1);
            DateGrid.Children.Add(Date11, 3, 1);
            DateGrid.Children.Add(Date12, 4, 1);
            DateGrid.Children.Add(Date13, 5, 1);
            DateGrid.Children.Add(Date14, 6, 1);

            //Add Three Date cell
            DateGrid.Children.Add(Date15, 0, 2);
            DateGrid.Children.Add(Date16, 1, 2);
            DateGrid.Children.Add(Date17, 2, 2);
            DateGrid.Children.Add(Date18, 3, 2);
            DateGrid.Children.Add(Date19, 4, 2);
            DateGrid.Children.Add(Date20, 5, 2);
            DateGrid.Children.Add(Date21, 6, 2);

            //Add Four Date cell
            DateGrid.Children.Add(Date22, 0, 3);
            DateGrid.Children.Add(Date23, 1, 3);
            DateGrid.Children.Add(Date24, 2, 3);
            DateGrid.Children.Add(Date25, 3, 3);
            DateGrid.Children.Add(Date26, 4, 3);
            DateGrid.Children.Add(Date27, 5, 3);
            DateGrid.Children.Add(Date28, 6, 3);

            //Add Five Date cell
            DateGrid.Children.Add(Date29, 0, 4);
            DateGrid.Children.Add(Date30, 1, 4);
            DateGrid.Children.Add(Date31, 2, 4);
            DateGrid.Children.Add(Date32, 3, 4);
            DateGrid.Children.Add(Date33, 4, 4);
            DateGrid.Children.Add(Date34, 5, 4);
            DateGrid.Children.Add(Date35, 6, 4);

            //Add Six Date cell
            DateGrid.Children.Add(Date36, 0, 5);
            // The sixth row holds only two cells. The highest cell ever needed comes from a month
            // that starts on Saturday (offset 6) and has 31 days: its last day lands in cell 6 +
            // 31 = 37, so 37 cells cover any month.
            DateGrid.Children.Add(Date37, 1, 5);

            // The header row and the day grid are grouped in WeekDayStack so that the arrow hides
            // and shows both together.
            WeekDayStack = new StackLayout
            {
                Children = {
                    day,
                    DateGrid,
                },
                Padding = 0,
                Spacing = 0
            };

            // The month picker, year picker and arrow share one horizontal row above the calendar.
            var monthyearstack = new StackLayout { Children = { pickerMonth, pickerYear, imgArrow, }, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, };

            // The pickers row stays visible when the calendar is collapsed, because only
            // WeekDayStack's visibility is toggled.
            var mythirdstack = new StackLayout
            {
                Children = {
                    monthyearstack,
                    WeekDayStack
                },
                Spacing = 0,
                Padding = 0,
                BackgroundColor = Color.White,
            };
            // Content is set last, once every child has been built, placed and wired.
            this.Content = mythirdstack;
        }

        #endregion

        public List<DateTime> DateList = new List<DateTime>();

        /// <summary>
        /// Dates to highlight, stored as text in dd-MM-yyyy form. updateViewDesign formats each
        /// cell's date the same way and looks it up with Contains, so an entry written in any other
        /// format never matches. After changing the list, call UpdateCalendar so the colours
        /// change.
        /// </summary>
        public List<string> myDateList = new List<string>();
        private CustomListPicker pickerMonth;
        private CustomListPicker pickerYear;

        /// <summary>
        /// Month entries. Titles are full month names from DateTime formatting in the current
        /// culture, and values are the month numbers 1 to 12 as text.
        /// </summary>
        private List<ListData> monthList = new List<ListData>();
        /// <summary>
        /// Year entries: five consecutive years centred on the current year. Their values are
        /// parsed back with Convert.ToInt16 in PickerMonth_ItemSelected.
        /// </summary>
        private List<ListData> yearList = new List<ListData>();

        private DateTime _userselecteddate;

        /// <summary>
        /// Raised after a picker change has rebuilt Todaydate and redrawn the grid. The argument is
        /// the first day of the chosen month.
        /// </summary>
        public event EventHandler<DateTime> MonthYearChanged;

        /// <summary>
        /// Raised from the UserSelectedDate setter, and only when the stored value actually
        /// changes.
        /// </summary>
        public event EventHandler<EventArgs<DateTime>> DateChanged;

        public event EventHandler<EventArgs<string>> ChangeFixture;

        //Selected date
        public DateTime UserSelectedDate
        {
            get { return _userselecteddate; }
            set
            {
                // The comparison includes the time of day. Setting the same calendar day with a
                // different time still counts as a change and raises DateChanged.
                if (_userselecteddate != value)
                {
                    _userselecteddate = value;
                    DateChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>
        /// The month the grid is showing, held as the first day of that month once a picker has
        /// been used. Date_Clicked combines its year and month with the tapped cell's number, so it
        /// must match the month UpdateCalendar last drew; UpdateCalendar does not set it.
        /// </summary>
        public DateTime Todaydate;

        /// <summary>
        /// The cell last painted as the selected day. updateViewDesign assigns it when a cell's
        /// date equals UserSelectedDate, and Date_Clicked repaints it before marking the newly
        /// tapped cell.
        /// </summary>
        private MySingleDateView SelectedObj;

        //Create Date Cell
        private MySingleDateView Date1 = new MySingleDateView();
        /// <summary>
        /// The day cells are created by field initializers, which run before the constructor body,
        /// so the constructor can attach the tap recognizer to them and place them in DateGrid. The
        /// same 37 instances are reused for every month; only their text, visibility and colours
        /// change.
        /// </summary>
        private MySingleDateView Date2 = new MySingleDateView();
        private MySingleDateView Date3 = new MySingleDateView();
        private MySingleDateView Date4 = new MySingleDateView();
        private MySingleDateView Date5 = new MySingleDateView();
        private MySingleDateView Date6 = new MySingleDateView();
        private MySingleDateView Date7 = new MySingleDateView();
        private MySingleDateView Date8 = new MySingleDateView();
        private MySingleDateView Date9 = new MySingleDateView();
        private MySingleDateView Date10 = new MySingleDateView();
        private MySingleDateView Date11 = new MySingleDateView();
        private MySingleDateView Date12 = new MySingleDateView();
        private MySingleDateView Date13 = new MySingleDateView();
        private MySingleDateView Date14 = new MySingleDateView();
        private MySingleDateView Date15 = new MySingleDateView();
        private MySingleDateView Date16 = new MySingleDateView();
        private MySingleDateView Date17 = new MySingleDateView();
        private MySingleDateView Date18 = new MySingleDateView();
        private MySingleDateView Date19 = new MySingleDateView();
        private MySingleDateView Date20 = new MySingleDateView();
        private MySingleDateView Date21 = new MySingleDateView();
        private MySingleDateView Date22 = new MySingleDateView();
        private MySingleDateView Date23 = new MySingleDateView();
        private MySingleDateView Date24 = new MySingleDateView();
        private MySingleDateView Date25 = new MySingleDateView();
        private MySingleDateView Date26 = new MySingleDateView();
        private MySingleDateView Date27 = new MySingleDateView();
        private MySingleDateView Date28 = new MySingleDateView();
        private MySingleDateView Date29 = new MySingleDateView();
        private MySingleDateView Date30 = new MySingleDateView();
        private MySingleDateView Date31 = new MySingleDateView();
        private MySingleDateView Date32 = new MySingleDateView();
        private MySingleDateView Date33 = new MySingleDateView();
        private MySingleDateView Date34 = new MySingleDateView();
        private MySingleDateView Date35 = new MySingleDateView();
        private MySingleDateView Date36 = new MySingleDateView();
        private MySingleDateView Date37 = new MySingleDateView();

        /// <summary>
        /// Created in the constructor. Afterwards only their IsVisible is changed, by
        /// updateViewDesign.
        /// </summary>
        private MyImage PreviousFixtureImage;
        private MyImage NextFixtureImage;

        private MyImage imgArrow;

        /// <summary>
        /// Copied onto the previous and next images each time updateViewDesign paints a cell, so a
        /// change takes effect on the next UpdateCalendar call or tap.
        /// </summary>
        public bool isPreviousButtonVisible = false;
        public bool isNextButtonVisible = false;

        /// <summary>
        /// The seven-column grid holding Date1 to Date37 at fixed positions.
        /// </summary>
        private Grid DateGrid;

        public MyLabel MonthLabel;

        private TapGestureRecognizer tgrShowHide;
        /// <summary>
        /// Holds the header row and DateGrid. Its IsVisible is the collapsed state that
        /// TgrShowHide_Tapped flips.
        /// </summary>
        private StackLayout WeekDayStack;


        #region Textboxes Events
        /// <summary>
        /// Handles a tap on any day cell and ignores cells with empty text. The tapped number is
        /// combined with Todaydate's year and month to form the new selected date, which raises
        /// DateChanged, and then two cells are repainted. UserSelectedDate must change before the
        /// old cell is repainted, so that repaint no longer matches the selection. For example,
        /// with the 5th selected, tapping the 12th repaints cell 5 dark red if its date is in
        /// myDateList (otherwise white), then paints cell 12 dark blue and makes it SelectedObj.
        /// </summary>
        private void Date_Clicked(object sender, EventArgs e)
        {
            MySingleDateView sentBtn = (MySingleDateView)sender;
            if (!string.IsNullOrEmpty(sentBtn.Date.Text))
            {
                var oldSelectDate = this.UserSelectedDate;
                // The new selected value has no time part, unlike the DateTime.Now value set in
                // the constructor.
                UserSelectedDate = new DateTime(Todaydate.Year, Todaydate.Month, int.Parse(sentBtn.Date.Text));

                //Unselect old selected cell
                if (SelectedObj != null)
                {
                    // The old cell's date is rebuilt from the old selection's year and month plus
                    // the cell's own number. That date no longer equals UserSelectedDate, so the
                    // cell gets the myDateList colour or the plain colours.
                    updateViewDesign(oldSelectDate, SelectedObj);
                }

                //Select new dates cell
                updateViewDesign(UserSelectedDate, sentBtn);
            }
        }
        #endregion

        #region Main Functionality
        /// <summary>
        /// Lays out the month containing SelectDate. The weekday of the 1st sets how many leading
        /// cells are blank, the last day of the month sets where the numbers stop, and each cell
        /// holding a day is painted through updateViewDesign. Only the year and month of SelectDate
        /// choose the layout; its day only affects the label. Todaydate is left unchanged, so
        /// callers that need taps to land in this month must set it too.
        /// </summary>
        public void UpdateCalendar(DateTime SelectDate)
        {
            // The label shows the full date when the requested date is the selected one, and
            // otherwise only the month and year. Picker changes pass the 1st, so the label shows a
            // day only when the selected date is that 1st.
            if (UserSelectedDate.Date == SelectDate.Date)
            {
                MonthLabel.Text = SelectDate.ToString("dd MMM yyyy");
            }
            else
            {
                MonthLabel.Text = SelectDate.ToString("MMM yyyy");
            }

            DateTime firstCurrentDate = new DateTime(SelectDate.Year, SelectDate.Month, 1);
            // Adding one month to the 1st and stepping back one day gives the last day of this
            // month. For a 30-day month, the 1st plus one month is the 1st of the next month, and
            // one day earlier gives lastdate 30; February in a leap year gives 29.
            DateTime lastCurrentDate = firstCurrentDate.AddMonths(1).AddDays(-1);
            int lastdate = lastCurrentDate.Day;

            // Each case follows the same pattern, shifted by one cell. Days 1 to 28 exist in every
            // month and are written unconditionally. Days 29 to 31 are written only when lastdate
            // exceeds 28, 29 or 30, and their cells are hidden otherwise. Cells after the last
            // possible position for that start day are always hidden.
            switch (firstCurrentDate.DayOfWeek)
            {
                // Sunday start, offset 0: day d goes to Date d. A 28-day month fills exactly rows
                // 0 to 3, and Date29 to Date37 are all hidden.
                case DayOfWeek.Sunday: //Sunday
                    //MyDate1
                    Date1.Date.Text = "1";
                    updateViewDesign(SelectDate, Date1);

                    Date2.Date.Text = "2";
                    Date3.Date.Text = "3";
                    Date4.Date.Text = "4";
                    Date5.Date.Text = "5";
                    Date6.Date.Text = "6";
                    Date7.Date.Text = "7";

                    Date8.Date.Text = "8";
                    Date9.Date.Text = "9";
                    Date10.Date.Text = "10";
                    Date11.Date.Text = "11";
                    Date12.Date.Text = "12";
                    Date13.Date.Text = "13";
                    Date14.Date.Text = "14";

                    Date15.Date.Text = "15";
                    Date16.Date.Text = "16";
                    Date17.Date.Text = "17";
                    Date18.Date.Text = "18";
                    Date19.Date.Text = "19";
                    Date20.Date.Text = "20";
                    Date21.Date.Text = "21";

                    Date22.Date.Text = "22";
                    Date23.Date.Text = "23";
                    Date24.Date.Text = "24";
                    Date25.Date.Text = "25";
                    Date26.Date.Text = "26";
                    Date27.Date.Text = "27";
                    Date28.Date.Text = "28";
                    // The checks are nested. A lastdate of 28 hides Date29 to Date31, 29 hides
                    // Date30 and Date31, 30 hides only Date31, and 31 fills all three.
                    if (lastdate > 28)
                    {
                        Date29.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date30.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date31.Date.Text = "31";
                            }
                            else
                            {
                                Date31.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date30.IsVisible = false;
                            Date31.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date29.IsVisible = false;
                        Date30.IsVisible = false;
                        Date31.IsVisible = false;
                    }
                    // No day of a Sunday-start month can reach past Date31, so these cells are
                    // hidden unconditionally.
                    Date32.IsVisible = false;
                    Date33.IsVisible = false;
                    Date34.IsVisible = false;
                    Date35.IsVisible = false;
                    Date36.IsVisible = false;
                    Date37.IsVisible = false;

                    // Painting covers only the cells that hold a day of this month. Each call also
                    // sets IsVisible to true, which brings back cells that an earlier month had
                    // hidden.
                    updateViewDesign(SelectDate, Date1);
                    updateViewDesign(SelectDate, Date2);
                    updateViewDesign(SelectDate, Date3);
                    updateViewDesign(SelectDate, Date4);
                    updateViewDesign(SelectDate, Date5);
                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    // These use the same lastdate checks as the text step above, so a cell hidden
                    // for lack of a day is not made visible again by painting.
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date29);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date30);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date31);
                            }
                        }
                    }
                    break;
                // Monday start, offset 1: Date1 is blank and day d goes to Date(d + 1). Day 28
                // therefore sits in Date29, and day 31, if the month has one, sits in Date32.
                case DayOfWeek.Monday: //Monday
                    Date1.IsVisible = false;

                    Date2.Date.Text = "1";
                    Date3.Date.Text = "2";
                    Date4.Date.Text = "3";
                    Date5.Date.Text = "4";
                    Date6.Date.Text = "5";
                    Date7.Date.Text = "6";

                    Date8.Date.Text = "7";
                    Date9.Date.Text = "8";
                    Date10.Date.Text = "9";
                    Date11.Date.Text = "10";
                    Date12.Date.Text = "11";
                    Date13.Date.Text = "12";
                    Date14.Date.Text = "13";

                    Date15.Date.Text = "14";
                    Date16.Date.Text = "15";
                    Date17.Date.Text = "16";
                    Date18.Date.Text = "17";
                    Date19.Date.Text = "18";
                    Date20.Date.Text = "19";
                    Date21.Date.Text = "20";

                    Date22.Date.Text = "21";
                    Date23.Date.Text = "22";
                    Date24.Date.Text = "23";
                    Date25.Date.Text = "24";
                    Date26.Date.Text = "25";
                    Date27.Date.Text = "26";
                    Date28.Date.Text = "27";

                    // For this offset day 28 falls in Date29, so it is written before the lastdate
                    // checks.
                    Date29.Date.Text = "28";
                    if (lastdate > 28)
                    {
                        Date30.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date31.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date32.Date.Text = "31";
                            }
                            else
                            {
                                Date32.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date31.IsVisible = false;
                            Date32.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date30.IsVisible = false;
                        Date31.IsVisible = false;
                        Date32.IsVisible = false;
                    }
                    Date33.IsVisible = false;
                    Date34.IsVisible = false;
                    Date35.IsVisible = false;
                    Date36.IsVisible = false;
                    Date37.IsVisible = false;

                    updateViewDesign(SelectDate, Date2);
                    updateViewDesign(SelectDate, Date3);
                    updateViewDesign(SelectDate, Date4);
                    updateViewDesign(SelectDate, Date5);
                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    updateViewDesign(SelectDate, Date29);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date30);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date31);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date32);
                            }
                        }
                    }
                    break;
                // Tuesday start, offset 2: Date1 and Date2 are blank, day d goes to Date(d + 2),
                // and the last possible day lands in Date33.
                case DayOfWeek.Tuesday: //Tuesday
                    Date1.IsVisible = false;
                    Date2.IsVisible = false;

                    Date3.Date.Text = "1";
                    Date4.Date.Text = "2";
                    Date5.Date.Text = "3";
                    Date6.Date.Text = "4";
                    Date7.Date.Text = "5";

                    Date8.Date.Text = "6";
                    Date9.Date.Text = "7";
                    Date10.Date.Text = "8";
                    Date11.Date.Text = "9";
                    Date12.Date.Text = "10";
                    Date13.Date.Text = "11";
                    Date14.Date.Text = "12";

                    Date15.Date.Text = "13";
                    Date16.Date.Text = "14";
                    Date17.Date.Text = "15";
                    Date18.Date.Text = "16";
                    Date19.Date.Text = "17";
                    Date20.Date.Text = "18";
                    Date21.Date.Text = "19";

                    Date22.Date.Text = "20";
                    Date23.Date.Text = "21";
                    Date24.Date.Text = "22";
                    Date25.Date.Text = "23";
                    Date26.Date.Text = "24";
                    Date27.Date.Text = "25";
                    Date28.Date.Text = "26";

                    Date29.Date.Text = "27";
                    Date30.Date.Text = "28";
                    if (lastdate > 28)
                    {
                        Date31.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date32.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date33.Date.Text = "31";
                            }
                            else
                            {
                                Date33.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date32.IsVisible = false;
                            Date33.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date31.IsVisible = false;
                        Date32.IsVisible = false;
                        Date33.IsVisible = false;
                    }
                    Date34.IsVisible = false;
                    Date35.IsVisible = false;
                    Date36.IsVisible = false;
                    Date37.IsVisible = false;

                    updateViewDesign(SelectDate, Date3);
                    updateViewDesign(SelectDate, Date4);
                    updateViewDesign(SelectDate, Date5);
                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    updateViewDesign(SelectDate, Date29);
                    updateViewDesign(SelectDate, Date30);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date31);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date32);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date33);
                            }
                        }
                    }
                    break;
                // Wednesday start, offset 3. For example, a 30-day month puts day 1 in Date4 and
                // day 30 in Date33. The lastdate > 30 check fails, so Date34 is hidden, and Date35
                // to Date37 are hidden as well.
                case DayOfWeek.Wednesday: //Wednesday
                    Date1.IsVisible = false;
                    Date2.IsVisible = false;
                    Date3.IsVisible = false;

                    Date4.Date.Text = "1";
                    Date5.Date.Text = "2";
                    Date6.Date.Text = "3";
                    Date7.Date.Text = "4";
                    Date8.Date.Text = "5";

                    Date9.Date.Text = "6";
                    Date10.Date.Text = "7";
                    Date11.Date.Text = "8";
                    Date12.Date.Text = "9";
                    Date13.Date.Text = "10";
                    Date14.Date.Text = "11";
                    Date15.Date.Text = "12";

                    Date16.Date.Text = "13";
                    Date17.Date.Text = "14";
                    Date18.Date.Text = "15";
                    Date19.Date.Text = "16";
                    Date20.Date.Text = "17";
                    Date21.Date.Text = "18";
                    Date22.Date.Text = "19";

                    Date23.Date.Text = "20";
                    Date24.Date.Text = "21";
                    Date25.Date.Text = "22";
                    Date26.Date.Text = "23";
                    Date27.Date.Text = "24";
                    Date28.Date.Text = "25";
                    Date29.Date.Text = "26";

                    Date30.Date.Text = "27";
                    Date31.Date.Text = "28";

                    if (lastdate > 28)
                    {
                        Date32.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date33.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date34.Date.Text = "31";
                            }
                            else
                            {
                                Date34.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date33.IsVisible = false;
                            Date34.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date32.IsVisible = false;
                        Date33.IsVisible = false;
                        Date34.IsVisible = false;
                    }
                    Date35.IsVisible = false;
                    Date36.IsVisible = false;
                    Date37.IsVisible = false;

                    updateViewDesign(SelectDate, Date4);
                    updateViewDesign(SelectDate, Date5);
                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    updateViewDesign(SelectDate, Date29);
                    updateViewDesign(SelectDate, Date30);
                    updateViewDesign(SelectDate, Date31);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date32);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date33);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date34);
                            }
                        }
                    }
                    break;
                // Thursday start, offset 4: day d goes to Date(d + 4). A 31-day month ends in
                // Date35, the last column of row 4, and the sixth row stays empty.
                case DayOfWeek.Thursday: //Thursday
                    Date1.IsVisible = false;
                    Date2.IsVisible = false;
                    Date3.IsVisible = false;
                    Date4.IsVisible = false;

                    Date5.Date.Text = "1";
                    Date6.Date.Text = "2";
                    Date7.Date.Text = "3";
                    Date8.Date.Text = "4";
                    Date9.Date.Text = "5";

                    Date10.Date.Text = "6";
                    Date11.Date.Text = "7";
                    Date12.Date.Text = "8";
                    Date13.Date.Text = "9";
                    Date14.Date.Text = "10";
                    Date15.Date.Text = "11";
                    Date16.Date.Text = "12";

                    Date17.Date.Text = "13";
                    Date18.Date.Text = "14";
                    Date19.Date.Text = "15";
                    Date20.Date.Text = "16";
                    Date21.Date.Text = "17";
                    Date22.Date.Text = "18";
                    Date23.Date.Text = "19";

                    Date24.Date.Text = "20";
                    Date25.Date.Text = "21";
                    Date26.Date.Text = "22";
                    Date27.Date.Text = "23";
                    Date28.Date.Text = "24";
                    Date29.Date.Text = "25";
                    Date30.Date.Text = "26";

                    Date31.Date.Text = "27";
                    Date32.Date.Text = "28";
                    if (lastdate > 28)
                    {
                        Date33.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date34.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date35.Date.Text = "31";
                            }
                            else
                            {
                                Date35.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date34.IsVisible = false;
                            Date35.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date33.IsVisible = false;
                        Date34.IsVisible = false;
                        Date35.IsVisible = false;
                    }
                    Date36.IsVisible = false;
                    Date37.IsVisible = false;

                    updateViewDesign(SelectDate, Date5);
                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    updateViewDesign(SelectDate, Date29);
                    updateViewDesign(SelectDate, Date30);
                    updateViewDesign(SelectDate, Date31);
                    updateViewDesign(SelectDate, Date32);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date33);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date34);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date35);
                            }
                        }
                    }
                    break;
                // Friday start, offset 5. A 31-day month needs Date36, the first cell of the sixth
                // row; a 30-day month ends at Date35, and the sixth row stays hidden.
                case DayOfWeek.Friday: //Friday
                    Date1.IsVisible = false;
                    Date2.IsVisible = false;
                    Date3.IsVisible = false;
                    Date4.IsVisible = false;
                    Date5.IsVisible = false;

                    Date6.Date.Text = "1";
                    Date7.Date.Text = "2";
                    Date8.Date.Text = "3";
                    Date9.Date.Text = "4";
                    Date10.Date.Text = "5";

                    Date11.Date.Text = "6";
                    Date12.Date.Text = "7";
                    Date13.Date.Text = "8";
                    Date14.Date.Text = "9";
                    Date15.Date.Text = "10";
                    Date16.Date.Text = "11";
                    Date17.Date.Text = "12";

                    Date18.Date.Text = "13";
                    Date19.Date.Text = "14";
                    Date20.Date.Text = "15";
                    Date21.Date.Text = "16";
                    Date22.Date.Text = "17";
                    Date23.Date.Text = "18";
                    Date24.Date.Text = "19";

                    Date25.Date.Text = "20";
                    Date26.Date.Text = "21";
                    Date27.Date.Text = "22";
                    Date28.Date.Text = "23";
                    Date29.Date.Text = "24";
                    Date30.Date.Text = "25";
                    Date31.Date.Text = "26";

                    Date32.Date.Text = "27";
                    Date33.Date.Text = "28";
                    if (lastdate > 28)
                    {
                        Date34.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date35.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date36.Date.Text = "31";
                            }
                            else
                            {
                                Date36.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date35.IsVisible = false;
                            Date36.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date34.IsVisible = false;
                        Date35.IsVisible = false;
                        Date36.IsVisible = false;
                    }
                    Date37.IsVisible = false;

                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    updateViewDesign(SelectDate, Date29);
                    updateViewDesign(SelectDate, Date30);
                    updateViewDesign(SelectDate, Date31);
                    updateViewDesign(SelectDate, Date32);
                    updateViewDesign(SelectDate, Date33);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date34);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date35);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date36);
                            }
                        }
                    }
                    break;
                // Saturday start, offset 6: the first six cells are blank, and a 31-day month uses
                // Date37, the last cell. No cells exist past Date37, so nothing needs hiding after
                // the lastdate checks.
                case DayOfWeek.Saturday: //Saturday
                    Date1.IsVisible = false;
                    Date2.IsVisible = false;
                    Date3.IsVisible = false;
                    Date4.IsVisible = false;
                    Date5.IsVisible = false;
                    Date6.IsVisible = false;

                    Date7.Date.Text = "1";
                    Date8.Date.Text = "2";
                    Date9.Date.Text = "3";
                    Date10.Date.Text = "4";
                    Date11.Date.Text = "5";

                    Date12.Date.Text = "6";
                    Date13.Date.Text = "7";
                    Date14.Date.Text = "8";
                    Date15.Date.Text = "9";
                    Date16.Date.Text = "10";
                    Date17.Date.Text = "11";
                    Date18.Date.Text = "12";

                    Date19.Date.Text = "13";
                    Date20.Date.Text = "14";
                    Date21.Date.Text = "15";
                    Date22.Date.Text = "16";
                    Date23.Date.Text = "17";
                    Date24.Date.Text = "18";
                    Date25.Date.Text = "19";

                    Date26.Date.Text = "20";
                    Date27.Date.Text = "21";
                    Date28.Date.Text = "22";
                    Date29.Date.Text = "23";
                    Date30.Date.Text = "24";
                    Date31.Date.Text = "25";
                    Date32.Date.Text = "26";

                    Date33.Date.Text = "27";
                    Date34.Date.Text = "28";

                    if (lastdate > 28)
                    {
                        Date35.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date36.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date37.Date.Text = "31";
                            }
                            else
                            {
                                Date37.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date36.IsVisible = false;
                            Date37.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date35.IsVisible = false;
                        Date36.IsVisible = false;
                        Date37.IsVisible = false;
                    }
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    updateViewDesign(SelectDate, Date29);
                    updateViewDesign(SelectDate, Date30);
                    updateViewDesign(SelectDate, Date31);
                    updateViewDesign(SelectDate, Date32);
                    updateViewDesign(SelectDate, Date33);
                    updateViewDesign(SelectDate, Date34);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date35);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date36);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date37);
                            }
                        }
                    }
                    break;
                // DayOfWeek's seven named values are all handled above. Any other value ends up
                // here and is laid out like a Sunday start.
                default:
                    Date1.Date.Text = "1";
                    Date2.Date.Text = "2";
                    Date3.Date.Text = "3";
                    Date4.Date.Text = "4";
                    Date5.Date.Text = "5";
                    Date6.Date.Text = "6";
                    Date7.Date.Text = "7";
                    Date8.Date.Text = "8";
                    Date9.Date.Text = "9";
                    Date10.Date.Text = "10";
                    Date11.Date.Text = "11";
                    Date12.Date.Text = "12";
                    Date13.Date.Text = "13";
                    Date14.Date.Text = "14";
                    Date15.Date.Text = "15";
                    Date16.Date.Text = "16";
                    Date17.Date.Text = "17";
                    Date18.Date.Text = "18";
                    Date19.Date.Text = "19";
                    Date20.Date.Text = "20";
                    Date21.Date.Text = "21";
                    Date22.Date.Text = "22";
                    Date23.Date.Text = "23";
                    Date24.Date.Text = "24";
                    Date25.Date.Text = "25";
                    Date26.Date.Text = "26";
                    Date27.Date.Text = "27";
                    Date28.Date.Text = "28";
                    if (lastdate > 28)
                    {
                        Date29.Date.Text = "29";
                        if (lastdate > 29)
                        {
                            Date30.Date.Text = "30";
                            if (lastdate > 30)
                            {
                                Date31.Date.Text = "31";
                            }
                            else
                            {
                                Date31.IsVisible = false;
                            }
                        }
                        else
                        {
                            Date30.IsVisible = false;
                            Date31.IsVisible = false;
                        }
                    }
                    else
                    {
                        Date29.IsVisible = false;
                        Date30.IsVisible = false;
                        Date31.IsVisible = false;
                    }
                    Date32.IsVisible = false;
                    Date33.IsVisible = false;
                    Date34.IsVisible = false;
                    Date35.IsVisible = false;
                    Date36.IsVisible = false;
                    Date37.IsVisible = false;

                    updateViewDesign(SelectDate, Date1);
                    updateViewDesign(SelectDate, Date2);
                    updateViewDesign(SelectDate, Date3);
                    updateViewDesign(SelectDate, Date4);
                    updateViewDesign(SelectDate, Date5);
                    updateViewDesign(SelectDate, Date6);
                    updateViewDesign(SelectDate, Date7);
                    updateViewDesign(SelectDate, Date8);
                    updateViewDesign(SelectDate, Date9);
                    updateViewDesign(SelectDate, Date10);
                    updateViewDesign(SelectDate, Date11);
                    updateViewDesign(SelectDate, Date12);
                    updateViewDesign(SelectDate, Date13);
                    updateViewDesign(SelectDate, Date14);
                    updateViewDesign(SelectDate, Date15);
                    updateViewDesign(SelectDate, Date16);
                    updateViewDesign(SelectDate, Date17);
                    updateViewDesign(SelectDate, Date18);
                    updateViewDesign(SelectDate, Date19);
                    updateViewDesign(SelectDate, Date20);
                    updateViewDesign(SelectDate, Date21);
                    updateViewDesign(SelectDate, Date22);
                    updateViewDesign(SelectDate, Date23);
                    updateViewDesign(SelectDate, Date24);
                    updateViewDesign(SelectDate, Date25);
                    updateViewDesign(SelectDate, Date26);
                    updateViewDesign(SelectDate, Date27);
                    updateViewDesign(SelectDate, Date28);
                    if (lastdate > 28)
                    {
                        updateViewDesign(SelectDate, Date29);
                        if (lastdate > 29)
                        {
                            updateViewDesign(SelectDate, Date30);
                            if (lastdate > 30)
                            {
                                updateViewDesign(SelectDate, Date31);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Paints one cell for the month of SelectDate. The cell's date is rebuilt from
        /// SelectDate's year and month and the number in its text, then coloured by priority: dark
        /// blue with white text if it equals UserSelectedDate, dark red with white text if its
        /// dd-MM-yyyy form is in myDateList, and otherwise white with black text. The selected
        /// colour wins when the date is also in myDateList. The method also copies the
        /// previous/next flags onto their images.
        /// </summary>
        public void updateViewDesign(DateTime SelectDate, MySingleDateView DateView)
        {
            // Visibility is set before the try block, so a cell is shown even when its text cannot
            // be turned into a date.
            DateView.IsVisible = true;
            try
            {
                // This throws when the text is empty or not a number, or when the day does not
                // exist in SelectDate's month. The catch below swallows the exception, which
                // leaves the cell visible with the colours it already had and skips the image
                // updates.
                DateTime newDate = new DateTime(SelectDate.Year, SelectDate.Month, int.Parse(DateView.Date.Text));

                // The comparison uses .Date, so the time part that UserSelectedDate may carry is
                // ignored.
                if (UserSelectedDate.Date == newDate.Date)
                {
                    // Only a matching cell is recorded here. When the selected date is not in the
                    // month being painted, SelectedObj keeps its earlier value.
                    SelectedObj = DateView;
                    DateView.DateFrame.BackgroundColor = CustomColors.IXVODEXDarkBlueV3;
                    DateView.Date.TextColor = Color.White;
                }
                else if (myDateList.Contains(newDate.ToString("dd-MM-yyyy")))
                {
                    // A day listed in myDateList turns dark red only while it is not the selected
                    // day.
                    DateView.DateFrame.BackgroundColor = CustomColors.IXVODEXDarkRed;
                    DateView.Date.TextColor = Color.White;
                }
                else
                {
                    // The plain colours also clear any earlier highlight, because the cells are
                    // reused across months and selections.
                    DateView.DateFrame.BackgroundColor = Color.White;
                    DateView.Date.TextColor = CustomColors.CustomBlackHex;
                }
                // These lines repeat for each painted cell; the last call leaves the images
                // matching the current flags.
                PreviousFixtureImage.IsVisible = isPreviousButtonVisible;
                NextFixtureImage.IsVisible = isNextButtonVisible;
            }
            catch (Exception)
            { }
        }
        #endregion

        #region BindableProperty
        /// <summary>
        /// Has the shape of a property-changed callback for a bindable DateTime. It casts the owner
        /// back to this view and forwards the new value to UserSelectedDate, which raises
        /// DateChanged if the value differs. The cast throws if the bindable is of another type.
        /// </summary>
        private static void OnDateChanged(BindableObject bindable, DateTime oldvalue, DateTime newvalue)
        {
            var control = (FixtureCalendarView)bindable;
            control.UserSelectedDate = newvalue;
        }
        #endregion

        #region SelectionMonth

        /// <summary>
        /// Shared by both pickers. It ignores the picked item e and rebuilds Todaydate as the 1st
        /// of the month from both pickers' current values. It then redraws the grid and raises
        /// MonthYearChanged with that date. If either picker has no selection or a value fails to
        /// convert, the exception is swallowed and neither the redraw nor the event happens.
        /// </summary>
        private void PickerMonth_ItemSelected(object sender, ListData e)
        {
            try
            {
                // The month and year values are numbers stored as text, and Convert.ToInt16 parses
                // them, which covers years up to 32767. For example, month value 3 and year value
                // Y give the 1st of March of year Y.
                Todaydate = new DateTime((int)Convert.ToInt16(pickerYear.SelectedItem.Value),
                (int)Convert.ToInt16(pickerMonth.SelectedItem.Value), 1);
                // The selected cell is still highlighted when the selected date lies in this
                // month, because painting compares whole dates, not the label text.
                UpdateCalendar(Todaydate);
                // Raised after the redraw, so handlers see the grid already showing the new month.
                MonthYearChanged?.Invoke(this, Todaydate);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Fills the month picker with twelve entries and preselects the current month. Failures
        /// are swallowed silently.
        /// </summary>
        private void BindMonthPicker()
        {
            try
            {
                // Runs from 1 to 12 inclusive, one entry per month.
                for (int i = 1; i <= 12; i++)
                {
                    // The year and day only serve to build a valid date. The title depends on the
                    // month alone and is formatted as the full month name in the current culture.
                    DateTime date = new DateTime(DateTime.Now.Year, i, 1);
                    monthList.Add(new ListData
                    {
                        Title = date.ToString("MMMM"),
                        Value = i.ToString()
                    });
                }

                pickerMonth.ItemSource(monthList);
                // Preselects the current month, passing its full name as the title and its
                // two-digit number as the value.
                pickerMonth.SetItemValue(new ListData { Title = DateTime.Now.ToString("MMMM"), Value = DateTime.Now.ToString("MM") });
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Fills the year picker with five years centred on the current year and preselects the
        /// current year. Failures are passed to ExceptionHelper.CommanException instead of being
        /// dropped silently.
        /// </summary>
        private void BindYearPicker()
        {
            try
            {
                int currentYear = Convert.ToInt32(DateTime.Now.Date.Year);
                currentYear = currentYear - 2;
                // With current year Y, the start becomes Y - 2 and the loop runs while i < Y + 3,
                // giving Y-2, Y-1, Y, Y+1 and Y+2.
                for (int i = currentYear; i < (currentYear + 5); i++)
                {
                    yearList.Add(new ListData
                    {
                        Title = i.ToString(),
                        Value = i.ToString()
                    });
                }

                pickerYear.ItemSource(yearList);
                // Preselects the current year, using its four-digit text as both title and value,
                // in the same form as the entries built above.
                pickerYear.SetItemValue(new ListData { Title = DateTime.Now.Date.ToString("yyyy"), Value = DateTime.Now.Date.ToString("yyyy") });
            }
            catch (Exception ex) { ExceptionHelper.CommanException(ex); }
        }

        /// <summary>
        /// Moves both pickers to the month and year of date. This method does not call
        /// UpdateCalendar itself, and yearList holds only the five years around the current one.
        /// Failures are swallowed.
        /// </summary>
        public void SetMonth(DateTime date)
        {
            try
            {
                pickerMonth.SetItemValue(new ListData { Title = date.ToString("MMMM"), Value = date.ToString("MM") });
                pickerYear.SetItemValue(new ListData { Title = date.ToString("yyyy"), Value = date.ToString("yyyy") });
            }
            catch (Exception)
            { }
        }
        #endregion

        /// <summary>
        /// Collapses or expands the header row and day grid together. It then shows the down arrow
        /// when collapsed and the up arrow when expanded.
        /// </summary>
        private void TgrShowHide_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only WeekDayStack is toggled, so the pickers row stays on screen and the month
                // can still be changed while the grid is collapsed.
                WeekDayStack.IsVisible = !WeekDayStack.IsVisible;
                if (WeekDayStack.IsVisible)
                {
                    imgArrow.Source = CustomImages.UpArrowImageSource;
                }
                else
                {
                    imgArrow.Source = CustomImages.DownArrowImageSource;
                }
            }
            catch (Exception ex) { ExceptionHelper.CommanException(ex); }
        }
    }
}
