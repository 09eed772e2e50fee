/*
 * Builds a page where a user records the result of one ladder match between a home side and an
 * away side, then sends it to the ladder service. The constructor lays out the play date, a result
 * picker, a grid of paired numeric score entries (one row per set, as many rows as NumberOfMRU), a
 * notes editor and Save/Cancel buttons. Selecting a result or ticking a side's checkbox only
 * changes colours and images. Save runs ValidateForm first; that call also fills the two per-set
 * score arrays, which are then copied into a LadderMatchInput for LadderServices.SaveMatch.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CheckBox = RenraRix.Controls.CheckBox;

namespace RenraRix
{
    /// <summary>
    /// Page for entering a ladder match result; every control is built in code in the constructor,
    /// and the handlers below read from the fields that keep those controls.
    /// </summary>
    public class LadderMatchResult : CustomContentPage
    {
        #region Variables

        /// <summary>
        /// Shown as a popup only while SaveMatch is awaited in SaveButton_Clicked.
        /// </summary>
        LoadingView ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack,"");
        /// <summary>
        /// Both winner images are tinted with the app theme colour, falling back to CustomBlueHex,
        /// and start with the disabled image; WinnerCheckbox_CheckedChanged swaps in the enabled
        /// image for one side.
        /// </summary>
        MyImage Player1WinnerImage = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.WinnerDisableImageSource };
        MyImage Player2WinnerImage = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.WinnerDisableImageSource };
        Image DrawImage = new Image { Source = CustomImages.DrawrDisableImageSource };

        string LadderId { get; set; }
        CustomListPicker WinnerTypePicker = new CustomListPicker(CustomStrings.ResultScreen_SelectResult);
        /// <summary>
        /// ClassId "1" or "2" is how WinnerCheckbox_CheckedChanged tells the two checkboxes apart,
        /// since both share one handler.
        /// </summary>
        CheckBox Player1WinnerCheckbox = new CheckBox { DefaultText = " ", Style = CustomStyles.MyH5CheckBoxStyle, IsVisible = false,ClassId = "1" };
        CheckBox Player2WinnerCheckbox = new CheckBox { DefaultText = " ", Style = CustomStyles.MyH5CheckBoxStyle, IsVisible = false, ClassId = "2" };

        /// <summary>
        /// Holds the score entries, two cells per row, added home first and then away. ValidateForm
        /// reads them back by child index, so that order must be kept.
        /// </summary>
        Grid SetsLayout = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 10,
            RowSpacing = 10,
            BackgroundColor = CustomColors.ListPickerBgColorHex
        };
        /// <summary>
        /// Its display format is dd/MM/yyyy, but SaveButton_Clicked sends the date formatted as
        /// dd-MM-yyyy.
        /// </summary>
        CustomDatePicker DatePicker = new CustomDatePicker("Select Date", false, "dd/MM/yyyy", "-");
        /// <summary>
        /// The text starts as "Notes" as well as the placeholder, so "Notes" is what gets saved
        /// unless the user edits it.
        /// </summary>
        MyEditor NotesEditor = new MyEditor { Placeholder = "Notes", Text = "Notes",Style = CustomStyles.MyEditorStyle, BackgroundColor = Color.White };
        Grid StatusButtonGrid;
        MyLabel Player1NameLabel;
        MyLabel Player2NameLabel;
        /// <summary>
        /// One slot per set, sized to NumberOfMRU and rebuilt by each ValidateForm call; a set left
        /// empty on both sides stays null.
        /// </summary>
        decimal?[] ParticipantOneSet;
        decimal?[] ParticipantTwoSet;
        string participantone { get; set; }
        string participanttwo { get; set; }
        string homeNames { get; set; }
        string awayNames { get; set; }
        int homeposition { get; set; }
        int awayposition { get; set; }

        /// <summary>
        /// Number of score rows to build; with 0 no score rows or headers are added and the arrays
        /// are empty.
        /// </summary>
        int NumberOfMRU { get; set; }

        /// <summary>
        /// When true, the side with the higher score takes a set; when false, ValidateForm treats
        /// the lower score as the better one when checking the chosen winner.
        /// </summary>
        bool Winninghasmorepoints { get; set; }

        /// <summary>
        /// These are static, so every construction of this page overwrites them for all instances,
        /// and the picker comparisons use the text set by the most recent construction.
        /// </summary>
        static string HomeWinText { get; set; }
        static string AwayWinText { get; set; }
        static string homeTeamNames { get; set; }
        static string awayTeamNames { get; set; }

        #endregion

        /// <summary>
        /// headertext titles the page, gamesheadertext heads both score columns, and the
        /// participant ids, names and settings are kept in fields for validation and saving. The
        /// result frame, sets frame and details frame are stacked inside a scroll view between the
        /// shared header and footer.
        /// </summary>
        public LadderMatchResult(string headertext, string gamesheadertext,string _ladderId,string _homeNames,string _awayNames,int _homeposition,int _awayposition,string _participantone, string _participanttwo,int _numberofmru,bool _winninghasmorepoints)
        {
            LadderId = _ladderId;
            homeNames = _homeNames;
            awayNames = _awayNames;
            // The play date defaults to the moment the page is built.
            DatePicker.SetDate(DateTime.Now);
            homeposition = _homeposition;
            awayposition = _awayposition;
            participantone = _participantone;
            participanttwo = _participanttwo;
            NumberOfMRU = _numberofmru;
            Winninghasmorepoints = _winninghasmorepoints;

            WinnerTypePicker.Innerfrm.BackgroundColor = Color.White;

            // Empty or null names fall back to "Home Team" / "Away Team" for the picker text only.
            // The name labels and validation messages still use the raw homeNames and awayNames.
            homeTeamNames = string.IsNullOrEmpty(homeNames) ? "Home Team"  : homeNames;
            awayTeamNames = string.IsNullOrEmpty(awayNames) ? "Away Team"  : awayNames;

            // Example: homeNames "Sam" gives "Sam - Winner", which is both the title and the value
            // of the first picker item and the string that later comparisons match against.
            HomeWinText = homeTeamNames + " - Winner";
            AwayWinText = awayTeamNames + " - Winner";

            Grid ContentGrid = new Grid
            {
                ColumnDefinitions =
                {

                    new ColumnDefinition{ Width = new GridLength(CustomStyles.FormsIconWidth, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(10, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(10, GridUnitType.Absolute)},
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(0, 5),
            };

            ContentGrid.Children.Add(new MyLabel
            {
                Text = "Play Date",
                Style = CustomStyles.MyLabelStyle
            }, 2, 0);
            ContentGrid.Children.Add(DatePicker, 4, 0);

           
            Grid TopGrid = new Grid
            {
                ColumnDefinitions =
                {

                    new ColumnDefinition{ Width = new GridLength(CustomStyles.FormsIconWidth, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(10, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(10, GridUnitType.Absolute)},
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0
            };

            BoxView HeaderIcon = new BoxView()
            {
                Style = CustomStyles.FormsTitleNameBlueIconViewStyle,
                HeightRequest = 30
            };

            MyLabel HeaderLabel = new MyLabel {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                Text = headertext,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            TopGrid.Children.Add(HeaderIcon, 0, 0);
            TopGrid.Children.Add(HeaderLabel, 2, 0);

            Grid TopWinnerGrid = new Grid
            {
                ColumnDefinitions =
                {

                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)}
                },
                HeightRequest = CustomStyles.LadderResultButtonSize,
                MinimumHeightRequest = CustomStyles.LadderResultButtonSize,
                ColumnSpacing = 3+ CustomStyles.tabSize,
                RowSpacing = 0
            };

            Player1NameLabel = new MyLabel
            {
                Text = homeNames,
                Style = CustomStyles.MyLabelStyle
            };

            Player2NameLabel = new MyLabel
            {
                Text = awayNames,
                Style = CustomStyles.MyLabelStyle
            };
            TopWinnerGrid.Children.Add(Player1NameLabel, 0, 0);
            TopWinnerGrid.Children.Add(Player2NameLabel, 2, 0);

            StatusButtonGrid = new Grid
            {
                ColumnDefinitions =
                {

                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)}
                },

                HeightRequest = CustomStyles.LadderResultButtonSize,
                MinimumHeightRequest = CustomStyles.LadderResultButtonSize,
                ColumnSpacing = 3 + CustomStyles.tabSize,
                RowSpacing = 0,
                Padding = 0
            };

            // The draw image sits next to the home winner image in the first column, and the
            // second column holds only the away winner image.
            StackLayout Player1StatusButton = new StackLayout
            {
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                Spacing = 3 + CustomStyles.tabSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children =
                {
                    Player1WinnerImage,
                    DrawImage
                }
            };

            StackLayout Player2StatusButton = new StackLayout
            {
                Padding = 0,
                Spacing = 3 + CustomStyles.tabSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    Player2WinnerImage
                }
            };

            StatusButtonGrid.Children.Add(Player1StatusButton, 0, 0);
            StatusButtonGrid.Children.Add(Player2StatusButton, 2, 0);
            Grid Innergrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(CustomStyles.GridCheckBoxSize, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(3, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(CustomStyles.GridCheckBoxSize, GridUnitType.Absolute)}
                },
                ColumnSpacing = 0,
                RowSpacing = 0
            };


            // Selecting an item only recolours the name labels; the chosen value is read again at
            // save time.
            WinnerTypePicker.ItemSelected += WinnerTypePicker_SelectedIndexChanged;
            // Values equal their titles, so the result is later recognised by text equality. If
            // both sides share a name, both winner strings match and the home checks, which run
            // first, decide.
            List<ListData> ItemSource = new List<ListData>
            {
                new ListData { Title = HomeWinText, Value = HomeWinText },
                new ListData { Title =  AwayWinText, Value = AwayWinText},
                new ListData { Title = "Draw", Value = "Draw" }
            };

            WinnerTypePicker.ItemSource(ItemSource);

            Innergrid.Children.Add(Player1WinnerCheckbox, 0, 0);
            Innergrid.Children.Add(WinnerTypePicker, 1, 0);
            Innergrid.Children.Add(Player2WinnerCheckbox, 2, 0);

            // One handler serves both checkboxes and keeps at most one of them checked.
            Player1WinnerCheckbox.CheckedChanged += WinnerCheckbox_CheckedChanged;
            Player2WinnerCheckbox.CheckedChanged += WinnerCheckbox_CheckedChanged;


            StackLayout TopOfStackLayout = new StackLayout
            {
                Children = { TopWinnerGrid },
                Spacing = 0,
                Padding = 0
            };

            StackLayout innerstack = new StackLayout
            {
                Children = { TopOfStackLayout, Innergrid },
                Padding = new Thickness(10),
                Spacing = 10,
                BackgroundColor = CustomColors.ListPickerBgColorHex
            };

            CustomFrameBorder ResultFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.ListPickerBgColorHex,
                Radius = 7,
                Padding = new Thickness(5),
                BorderWidth = 1,
                BorderColor = CustomColors.ListPickerBgColorHex,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = innerstack
            };

            //Set Grid
            Grid innergrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = 10,
                RowSpacing = 10,
                BackgroundColor = CustomColors.ListPickerBgColorHex
            };

            // Headers and score rows are built only when sets are expected; otherwise innergrid
            // and SetsLayout stay empty.
            if (NumberOfMRU != 0)
            {
                int RowIndex = 0;

                MyLabel HomeMyLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = gamesheadertext };
                MyLabel AwayMyLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = gamesheadertext };
                ContentView homecv = new ContentView { Content = HomeMyLabel, Padding = new Thickness(10, 5), BackgroundColor = CustomColors.ListPickerBgColorHex };
                ContentView awaycv = new ContentView { Content = AwayMyLabel, Padding = new Thickness(10, 5), BackgroundColor = CustomColors.ListPickerBgColorHex };

                innergrid.Children.Add(homecv, 0, 0);
                innergrid.Children.Add(awaycv, 1, 0);

                // Example: NumberOfMRU = 3 gives SetsLayout children home0, away0, home1, away1,
                // home2, away2, so row i is at indices 2i and 2i+1.
                for (int i = 0; i < NumberOfMRU; i++)
                {
                    MyEntry homeentry = new MyEntry { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Numeric, bgColor = Color.White };
                    ContentView homecv1 = new ContentView { Content = homeentry, BackgroundColor = CustomColors.CustomGrayBackgroundHex, Padding = 10 };
                    MyEntry awayentry = new MyEntry { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Numeric, bgColor = Color.White };
                    ContentView awaycv11 = new ContentView { Content = awayentry, BackgroundColor = CustomColors.CustomGrayBackgroundHex, Padding = 10 };
                    // RowIndex matches i, so each set gets its own grid row with home in column 0
                    // and away in column 1.
                    SetsLayout.Children.Add(homecv1, 0, RowIndex);
                    SetsLayout.Children.Add(awaycv11, 1, RowIndex);
                    RowIndex++;
                }
            }

            // Column headers (innergrid) are kept in a separate grid above the score rows, so
            // SetsLayout holds only score cells and its child indices stay 2i / 2i+1.
            StackLayout StackForSets = new StackLayout
            {
                Children = {innergrid, SetsLayout},
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.ListPickerBgColorHex
            };


            CustomFrameBorder SetsFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.ListPickerBgColorHex,
                Radius = 7,
                Padding = new Thickness(5),
                BorderWidth = 1,
                BorderColor = CustomColors.ListPickerBgColorHex,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = StackForSets
            };

            Grid DetailsGrid = new Grid
            {
                ColumnDefinitions =
                {
                   new ColumnDefinition { Width = new GridLength(CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 10,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex
            };

            CustomFrameBorder DetailsFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.ListPickerBgColorHex,
                Radius = 7,
                Padding = new Thickness(5),
                BorderWidth = 1,
                BorderColor = CustomColors.ListPickerBgColorHex,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = DetailsGrid
            };

            // The editor spans columns 0 to 2 of row 0, so it fills the full width of the details
            // grid.
            DetailsGrid.Children.Add(NotesEditor, 0, 3,0,1);

            StackLayout FramesLayout = new StackLayout
            {
                Children = { ResultFrame, SetsFrame, DetailsFrame },
                Spacing = 10,
                Padding = 10
            };

            #region 4.  Footer button

            // Save goes through validation before anything is sent, and Cancel just leaves the
            // page.
            MyButton btnSave = new MyButton { Text = "Save", Style = CustomStyles.SaveButtonStyle };
            
            btnSave.Clicked += SaveButton_Clicked;
            MyButton btnCancel = new MyButton { Text = "Cancel", Style = CustomStyles.CancelButtonStyle };
            btnCancel.Clicked += CancelButton_Clicked;

            Grid ButtonGrid = new Grid
            {
                ColumnDefinitions =
                 {
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)}
                    },
                ColumnSpacing = 20,
                Padding = 10
            };

            ButtonGrid.Children.Add(btnSave, 0, 0);
            ButtonGrid.Children.Add(btnCancel, 1, 0);

            #endregion

            //Footer.
            HeaderWithLableView headerWithLable;
            headerWithLable = new HeaderWithLableView();
            // The banner above the form shows the current community name with a " - Match Result"
            // suffix.
            headerWithLable.HeaderlblText.Text = Settings.CurrentCommunityName +" - Match Result";
            headerWithLable.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
            headerWithLable.LeftImageStack.IsVisible = false;

            FooterView footer = new FooterView { VerticalOptions = LayoutOptions.EndAndExpand };

            StackLayout MainCallLogLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children = { ContentGrid, TopGrid, FramesLayout, ButtonGrid }
            };

            ScrollView MainScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Children = { headerWithLable,MainCallLogLayout }
                },
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Final page order: shared header, the scrolling form, then the footer pinned by
            // EndAndExpand.
            PageContent = new StackLayout
            {

                Children = { MyHeader, MainScrollView, footer },
                Spacing = 0,
                BackgroundColor = Color.White

            };

            #region Content Update Start
            // Called after PageContent is assigned.
            UpdateContent();
            Content.SizeChanged += (sender, e) => {

            };
            #endregion

        }

        /// <summary>
        /// Resets both winner images to disabled, then, if the box that fired is now checked,
        /// unchecks the other box and enables its own image. Unchecking a box leaves both images
        /// disabled.
        /// </summary>
        private void WinnerCheckbox_CheckedChanged(object sender, EventArgs<Boolean> e)
        {
            Player1WinnerImage.Source = CustomImages.WinnerDisableImageSource;
            Player2WinnerImage.Source = CustomImages.WinnerDisableImageSource;

            // The sender is cast directly, so this handler expects to be attached only to the two
            // CheckBox fields.
            CheckBox theCheckBox = (CheckBox)sender;

            if(theCheckBox.Checked )
            {
                if(theCheckBox.ClassId == "1")
                {
                    // Clearing the opposite box is what keeps the two winner choices mutually
                    // exclusive.
                    Player2WinnerCheckbox.Checked = false;
                    Player1WinnerImage.Source = CustomImages.WinnerEnableImageSource;
                }
                else if(theCheckBox.ClassId == "2")
                {
                    Player1WinnerCheckbox.Checked = false;
                    Player2WinnerImage.Source = CustomImages.WinnerEnableImageSource;
                }
            }
        }


        /// <summary>
        /// Highlights the chosen winner's name label; choosing Draw leaves both labels in the
        /// default colour.
        /// </summary>
        void WinnerTypePicker_SelectedIndexChanged(object sender, ListData e)
        {
            // Both colours are reset first so a previous highlight does not remain after the
            // choice changes.
            Player1NameLabel.TextColor = CustomColors.CustomLabelColor;
            Player2NameLabel.TextColor = CustomColors.CustomLabelColor;
            // The picker value is compared with the static winner text built in the constructor.
            if (WinnerTypePicker.SelectedItem.Value == HomeWinText)
            {
                Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
           
            }

            if (WinnerTypePicker.SelectedItem.Value == AwayWinText )
            {
                Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }
        }

        /// <summary>
        /// Returns to the previous page without saving.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }


        /// <summary>
        /// Validates the form, builds the request from the fields, shows the loading popup while
        /// SaveMatch runs, then pops the page when the returned string is exactly "Success" or
        /// shows that string as an error.
        /// </summary>
        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            // ValidateForm must run first: besides checking the input, it is what fills
            // ParticipantOneSet and ParticipantTwoSet read below.
            if (ValidateForm())
            {

                var Model = new LadderMatchInput();

                Model.CurrentUser = Settings.UserName;
                Model.CommunityId = Settings.CurrentCommunityId;
                Model.LadderId = LadderId;

                // The same text comparisons as ValidateForm decide which result is sent.
                bool homewinner = WinnerTypePicker.SelectedItem.Value == HomeWinText;
                bool awaywinner = WinnerTypePicker.SelectedItem.Value == AwayWinText;

                // The result is given from the home side: home chosen gives Win, away chosen gives
                // Loss, and "Draw" gives Draw.
                if (homewinner) { Model.Result = MatchResult.Win; }
                else if (awaywinner) { Model.Result = MatchResult.Loss; }
                else if (WinnerTypePicker.SelectedItem.Value == "Draw") { Model.Result = MatchResult.Draw; }

                Model.ParticipantOne = participantone;
                Model.ParticipantOneSet = ParticipantOneSet;
                Model.ParticipantTwoSet = ParticipantTwoSet;
                Model.ParticipantTwo = participanttwo;
                // Sent as dd-MM-yyyy, e.g. 05-03-2024, regardless of the picker's display format.
                Model.PlayedOn = DatePicker.SelectedDate.ToString("dd-MM-yyyy");
                Model.Notes = NotesEditor.Text;
                LadderServices services = new LadderServices();
                string result = "";
                // The popup covers the page while the request is awaited and is closed before the
                // result is checked.
                ShowPopup(ProgressLoadingView, true);
                result = await services.SaveMatch(Model);
                ClosePopup();

                // Any other reply, including an empty one, is shown as the error message and the
                // page stays open.
                if (result == "Success")
                { await Application.Current.MainPage.Navigation.PopAsync(); }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result);
                }


            }

        }

        /// <summary>
        /// Reads every score row, fills the per-set arrays, counts sets won by each side and checks
        /// them against the chosen result. It returns false after showing a message on the first
        /// problem found; any exception, such as non-numeric text failing Convert.ToDecimal, ends
        /// in "Please enter valid data".
        /// </summary>
        private bool ValidateForm()
        {
            try {

                // The arrays are rebuilt on each call, so a failed earlier attempt leaves no old
                // scores behind.
                ParticipantOneSet = new decimal?[NumberOfMRU];
                ParticipantTwoSet = new decimal?[NumberOfMRU];
                decimal homescore = 0;
                decimal awayscore = 0;
                int homescoremorethanaway = 0;
                int awayscoremorethanhome = 0;

                var setsnumb = NumberOfMRU;

                // Each pass reads the home and away entries of one row, relying on the order in
                // which the constructor added them.
                for (int i = 0; i < setsnumb; i++)
                {
                    // Each score cell is a ContentView wrapping the entry, so the entry is reached
                    // through Content.
                    var homecv = (ContentView)SetsLayout.Children[2 * i];
                    var awaycv = (ContentView)SetsLayout.Children[2 * i + 1];
                    var homebox = (Entry)homecv.Content;
                    var awaybox = (Entry)awaycv.Content;
                    string homescord = homebox.Text;
                    string awayscord = awaybox.Text;
                    decimal home;
                    decimal away;

                    // A row with both values counts; a row with both empty is skipped and its
                    // slots stay null.
                    if (!String.IsNullOrEmpty(homescord) && !String.IsNullOrEmpty(awayscord))
                    {
                        // Example: "6" and "4" give home 6, away 4; home is higher, so
                        // homescoremorethanaway grows by one and totals become 6 and 4. Equal
                        // scores add to the totals but to neither set count.
                        away = Convert.ToDecimal(awayscord);
                        home = Convert.ToDecimal(homescord);

                        ParticipantOneSet[i] = home;
                        ParticipantTwoSet[i] = away;

                        homescore = homescore + home;
                        awayscore = awayscore + away;

                        if (home > away)
                        {
                            homescoremorethanaway++;
                        }
                        else if (home < away)
                        {
                            awayscoremorethanhome++;
                        }
                    }
                    else if (!String.IsNullOrEmpty(homescord) || !String.IsNullOrEmpty(awayscord))
                    {
                        // Reached when only one side of a row is filled; validation stops at that
                        // row.
                        MethodExtensions.ErrorMessage(null, "You must set the score on for both home and away");
                        return false;
                    }
                }

                // Despite their names, these flags are true when the side's set count rules it out
                // as winner. Example with Winninghasmorepoints true and sets won 2 to 1: home flag
                // 2 <= 1 is false, away flag 1 <= 2 is true, so only choosing away is rejected.
                bool homewinneratleastoneset = false;
                bool awaywinneratleastoneset = false;

                // With higher-is-better, a chosen winner must have won strictly more sets; with
                // lower-is-better, strictly fewer sets with the higher score.
                if (Winninghasmorepoints)
                {
                    homewinneratleastoneset = homescoremorethanaway <= awayscoremorethanhome;
                    awaywinneratleastoneset = awayscoremorethanhome <= homescoremorethanaway;
                }

                else
                {
                    homewinneratleastoneset = homescoremorethanaway >= awayscoremorethanhome;
                    awaywinneratleastoneset = awayscoremorethanhome >= homescoremorethanaway;
                }

                // Re-reads the picker here so the winner checks below use the current selection.
                bool homewinner = WinnerTypePicker.SelectedItem.Value == HomeWinText;
                bool awaywinner = WinnerTypePicker.SelectedItem.Value == AwayWinText;

                // A chosen winner whose set count does not back it up is rejected, and the message
                // says "less" or "greater" to match the scoring rule.
                if (homewinner && homewinneratleastoneset)
                {
                    MethodExtensions.ErrorMessage(null, "You have set " + homeNames + " as the winner but their score is " + (Winninghasmorepoints ? "less" : "greater") + " than the score of " + awayNames);
                    return false;
                }
                else if (awaywinner && awaywinneratleastoneset)
                {
                    MethodExtensions.ErrorMessage(null, "You have set " + awayNames + " as the winner but their score is " + (Winninghasmorepoints ? "less" : "greater") + " than the score of " + homeNames);
                    return false;
                }
                else if (participantone.Length == 0 || participanttwo.Length == 0)
                {
                    // Shown when either participant id is empty; a null id throws here and ends in
                    // the catch instead.
                    MethodExtensions.ErrorMessage(null, "Sorry an error has occurred getting the participants involved.  Please close the window and try again.");
                    return false;
                }

                // A draw passes only when the sets won are equal or the summed scores are equal;
                // example: sets won 1 to 1 passes even with totals 10 to 8.
                if (WinnerTypePicker.SelectedItem.Value == "Draw")
                {
                    // Draws that meet neither test fall through to the next check and, because
                    // neither side is chosen as winner, get "Please set a winner".
                    if ( (homescoremorethanaway == awayscoremorethanhome) || (homescore == awayscore) )
                    {
                        return true;
                    }
                }
                
                // Anything other than a home or away winner reaching this point fails here,
                // including a draw that did not pass the test above.
                if (!(homewinner ||awaywinner))
            {
                    MethodExtensions.ErrorMessage(null, "Please set a winner");
                    return false;

                }

            return true;

            }
            catch (Exception)
            {
                // Catches conversion errors from the score entries and any other exception raised
                // during validation.
                MethodExtensions.ErrorMessage(null, "Please enter valid data");
                return false;
            }


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection after the base class has handled the page leaving.
            GC.Collect();
        }
    }
}
