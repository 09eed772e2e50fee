/*
 * Builds the whole match result editor for one team league fixture in code, from the
 * MatchResultView passed to the constructor. The constructor first works out which grid column
 * each side uses. It then fills, in order: date and time, home participant and venue, the result
 * picker, the sub-match, MRU, MRU value, manual score and score component entries, the cricket DL
 * and suspension panels, the payment gate, notes and the Save and Cancel buttons, and finally sets
 * Content. Controls are kept in fields so the event handlers wired here can reach them after
 * construction. CanEdit and the result already stored on the match decide which entries accept
 * input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.League;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        /// <summary>
        /// Obtained from DependencyService as soon as the view is created; the constructor later
        /// attaches Downloader_OnFileDownloaded to its OnFileDownloaded event.
        /// </summary>
        IDownloader downloader = DependencyService.Get<IDownloader>();
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        AlertPopupView popupview = new AlertPopupView();

        /// <summary>
        /// Help icons, one per heading label on each side. Each home and away pair is given one
        /// shared visibility value, taken from whether SportsConfig has the matching help text, so
        /// both icons of a pair appear or neither does.
        /// </summary>
        MyImage imgSubMatchHelpTextHome = new MyImage { Style = CustomStyles.CricketHelpTextImageStyle };
        MyImage imgMRUHelpTextHome = new MyImage { Style = CustomStyles.CricketHelpTextImageStyle };
        MyImage imgMRUValueHelpTextHome = new MyImage { Style = CustomStyles.CricketHelpTextImageStyle };
        MyImage imgSubMatchHelpTextAway = new MyImage { Style = CustomStyles.CricketHelpTextImageStyle };
        MyImage imgMRUHelpTextAway = new MyImage { Style = CustomStyles.CricketHelpTextImageStyle };
        MyImage imgMRUValueHelpTextAway = new MyImage { Style = CustomStyles.CricketHelpTextImageStyle };

        /// <summary>
        /// The date and time pickers are seeded from the stored match date and time. The
        /// constructor enables them only when CanEditDate and CanEditTime allow it.
        /// </summary>
        CustomDateView DatePicker = new CustomDateView("Select Date");
        CustomTimeView TimePicker = new CustomTimeView("Select Time");

        /// <summary>
        /// Offers the result choices as plain strings. Each item's value is the same text as its
        /// title, for example the home name followed by " - Winner", so a result is identified by
        /// its text.
        /// </summary>
        CustomListPicker WinnerTypePicker = new CustomListPicker(CustomStrings.ResultScreen_SelectResult, null, null, true, null, null, false, false, false, false, false);

        /// <summary>
        /// Numeric entries per side, matched to the model by the constructor. The Rubbers pair
        /// holds the SubMatch values, the Participant pair the MRU values, the Match pair the
        /// MRUValue values and the ManualScore pair the ManualScore values, home first and away
        /// second in each pair.
        /// </summary>
        MyEntry Participant1RubbersEntry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry Participant2RubbersEntry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry Participant1Entry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry Participant2Entry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry Match1Entry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry Match2Entry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry ManualScore1Entry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };
        MyEntry ManualScore2Entry = new MyEntry { Keyboard = Keyboard.Numeric, bgColor = Color.White, HeightRequest = CustomStyles.EntryHeight };

        MyEditor NotesEditor = new MyEditor
        {
            Style = CustomStyles.MySmallEditorStyle,
            Text = "",
            Placeholder = "Notes",
            BgColor = Color.White
        };
        /// <summary>
        /// Disabled, so it only displays text. Its initial "Venue Notes" text stays unless the
        /// model supplies VenueNotes and a non-empty venue list at the same time.
        /// </summary>
        MyEditor VenueNotes = new MyEditor
        {
            Style = CustomStyles.MySmallEditorStyle,
            Text = "Venue Notes",
            Placeholder = "Venue Notes",
            IsEnabled = false,
            BgColor = Color.White,
            Margin = new Thickness(25, 0, 0, 0)
        };

        /// <summary>
        /// The home picker lists the two participants with their participant ids as values, so the
        /// user can choose which one plays at home. drpVenue lists the Model.VenueList items with
        /// their Value strings.
        /// </summary>
        CustomListPicker drpSelectHomeTeam = new CustomListPicker("Home Participant", Color.White, null, true, null, null, false, false, false, false, false);
        CustomListPicker drpVenue = new CustomListPicker("Venue", Color.White, null, true, null, null, false, false, false, false, false);

        Image VenueDetailExpandArrow = new Image { Source = CustomImages.DownArrowImageSource, HorizontalOptions = LayoutOptions.End };
        Grid VenueDetailGrid1 = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{Width = new GridLength(10, GridUnitType.Absolute)},
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
            },
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = 5
        };

        /// <summary>
        /// Home markers for the first and second participant name blocks. The constructor shows at
        /// most one of them, beside the participant currently chosen as home.
        /// </summary>
        Image HomeImage = new Image { Source = CustomImages.HomeParticipantSolidIconImageSource, IsVisible = false, HeightRequest = 20, WidthRequest = 20 };
        Image HomeImage2 = new Image { Source = CustomImages.HomeParticipantSolidIconImageSource, IsVisible = false, HeightRequest = 20, WidthRequest = 20 };
        /// <summary>
        /// Payment ticks beside each participant name. They are visible only when the fixture pay
        /// gate is on and that side's payment is recorded as received.
        /// </summary>
        MyImage homePaymentImage = new MyImage { Source = CustomImages.PaymentDoneImageSource, IsVisible = false, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };
        MyImage awayPaymentImage = new MyImage { Source = CustomImages.PaymentDoneImageSource, IsVisible = false, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };

        StackLayout ScreenHeadingstk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = 10,
            Spacing = 0,
            BackgroundColor = CustomColors.ListPickerBgColorHex,
            Orientation = StackOrientation.Horizontal
        };
        MyLabel PageNamelbl = new MyLabel
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Style = CustomStyles.MyHeaderBlackTxtLabelStyle,
            HorizontalTextAlignment = TextAlignment.Start,
            Text = "Match Result"
        };

        /// <summary>
        /// Two equal columns for score components. Rows are added three at a time for each
        /// displayed home component, and the away entries reuse the same row numbers in the other
        /// column.
        /// </summary>
        Grid ScoreComponentsGridLayout = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
            },
            RowSpacing = 0,
            ColumnSpacing = 10
        };
        List<ScoreComponentValue> HomeScoreComponents = new List<ScoreComponentValue>();
        List<ScoreComponentValue> AwayScoreComponents = new List<ScoreComponentValue>();

        /// <summary>
        /// Hidden holders for each side's suspension rows. The expand arrow and a tap on the team
        /// name show and hide them, and they are disabled when CanEdit is false.
        /// </summary>
        StackLayout HomeTeamSuspensionDetailStackLayout = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };
        StackLayout AwayTeamSuspensionDetailStackLayout = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };
        /// <summary>
        /// Remove icon under a side's suspension rows. The toggles show it only while the rows are
        /// expanded, at least one row exists and CanEdit is true.
        /// </summary>
        MyImage HomeTeamSuspensionRemoveIcon = new MyImage
        {
            Source = CustomImages.MinusImageSource,
            HeightRequest = 30,
            WidthRequest = 30,
            Margin = new Thickness(15, 0, 0, 5),
            HorizontalOptions = LayoutOptions.Start,
            IsVisible = false
        };
        /// <summary>
        /// The expand arrows start hidden. Their image doubles as the panel state that the toggles
        /// read: a down arrow means collapsed and an up arrow means expanded.
        /// </summary>
        MyImage HomeTeamExpandImage = new MyImage
        {
            Source = CustomImages.DownArrowImageSource,
            HorizontalOptions = LayoutOptions.End,
            HeightRequest = 30,
            WidthRequest = 30,
            IsVisible = false
        };
        TapGestureRecognizer HomeTeamSuspensionRemoveTGR = new TapGestureRecognizer();
        MyImage AwayTeamSuspensionRemoveIcon = new MyImage
        {
            Source = CustomImages.MinusImageSource,
            HeightRequest = 30,
            WidthRequest = 30,
            Margin = new Thickness(15, 0, 0, 5),
            HorizontalOptions = LayoutOptions.Start,
            IsVisible = false
        };
        MyImage AwayTeamExpandImage = new MyImage
        {
            Source = CustomImages.DownArrowImageSource,
            HorizontalOptions = LayoutOptions.End,
            HeightRequest = 30,
            WidthRequest = 30,
            IsVisible = false
        };
        TapGestureRecognizer AwayTeamSuspensionRemoveTGR = new TapGestureRecognizer();
        /// <summary>
        /// The bat first flags are loaded from Model.DLDocument when one exists. Their holders are
        /// disabled when CanEdit is false.
        /// </summary>
        RenraRix.Controls.CheckBox AwayTeamBatFirstCheckbox = new RenraRix.Controls.CheckBox { DefaultText = "Bat first", Style = CustomStyles.BatFirstMyCheckBoxStyle };
        RenraRix.Controls.CheckBox HomeTeamBatFirstCheckbox = new RenraRix.Controls.CheckBox { DefaultText = "Bat first", Style = CustomStyles.BatFirstMyCheckBoxStyle };
        List<SuspensionData> HomeTeamSuspensionScore = new List<SuspensionData>();
        List<SuspensionData> AwayTeamSuspensionScore = new List<SuspensionData>();

        MyLabel paymentHeaderLabel = new MyLabel { Style = CustomStyles.MyHeaderSmallLabelStyle, HorizontalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// When the pay gate applies, offers one "Pay on behalf of" item per side. Any item whose
        /// payment has already been received is marked Disable.
        /// </summary>
        CustomListPicker teamPaymentPicker = new CustomListPicker("Make Payment", null, null, true, null, null, false, false, false, false, false)
        {
            Margin = new Thickness(10, 0, 10, 0)
        };

        /// <summary>
        /// Replaced by the constructor argument before any control reads it. The builders below
        /// take Model.Match, Model.ActivitySettings, the participant names and the term strings
        /// from it.
        /// </summary>
        MatchResultView Model = new MatchResultView();

        /// <summary>
        /// The constructor sets this button's text. With a stored match card URL it reads "Actions"
        /// for editors and "View match card" for others. Without one it keeps this text and is
        /// shown only when CanEdit is true.
        /// </summary>
        MyButton uploadMatchCardButton = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Upload match card",
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            MinimumWidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 50,
            WidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 50
        };
        TapGestureRecognizer LicenceCardImgTapGestureRecognizer = new TapGestureRecognizer();
        TapGestureRecognizer tgrHelpText = new TapGestureRecognizer();
        /// <summary>
        /// Tinted from AppThemeColor2, falling back to the custom green. It is shown only when
        /// Model.IsCompMgmt and Model.CanViewLicenseCards are both true, and tapping it runs
        /// LicenceCardTapGestureRecognizer_Tapped.
        /// </summary>
        MyImage LicenceCardIcon = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            Source = "user_card.png",
            HeightRequest = 40,
            WidthRequest = 40,
            IsVisible = false
        };

        #region constrctor
        /// <summary>
        /// isFromTeamHub changes the button row to a single centred Save button with no Cancel. It
        /// also makes the constructor call OnAppearing itself once Content is set.
        /// </summary>
        public AddTeamLeagueMatchResult(MatchResultView _Model, bool isFromTeamHub = false)
        {
            // Every building step runs inside this try. An exception anywhere goes to
            // ExceptionHelper.CommanException and skips the remaining steps, including the final
            // assignment to Content.
            try
            {
                BindingContext = new LeagueViewModel();
                Model = _Model;
                this.isFromTeamHub = isFromTeamHub;
                // isCricket is true only when SportsConfig exists, its Name is not empty and the
                // lower-cased Name equals "cricket". For example "Cricket" gives true, while a
                // null SportsConfig or an empty Name gives false. The flag shows the DL and
                // suspension panels and strips decimals from the MRU and MRU value texts.
                isCricket = Model.SportsConfig == null ? false : (!string.IsNullOrEmpty(Model.SportsConfig.Name) ? Model.SportsConfig.Name.ToLower() == "cricket" : false);

                tgrHelpText.Tapped += TgrHelpText_Tapped;
                // Computes the layout indexes from the match's HomeParticipantId and the Home
                // participant's id. Every grid placement below reads OneZeroHomeAwayTeamIndex,
                // TwoZeroHomeTeamTeamIndex or HomeParticipantIsHomeTeam, so this call must come
                // before any of them.
                MethodExtensions.HomeAwayTeamIndex(Model.Match.HomeParticipantId, Model.Match.Home.ParticipantId, out OneZeroHomeAwayTeamIndex, out TwoZeroHomeTeamTeamIndex, out HomeParticipantIsHomeTeam);
                playersRecordSubView = new PlayersRecordSubView(Model, OneZeroHomeAwayTeamIndex, TwoZeroHomeTeamTeamIndex, HomeParticipantIsHomeTeam);

                StackLayout ResultTypeSelectionWithLicenceCardsStkLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 0,
                    Spacing = 10,
                    BackgroundColor = CustomColors.ListPickerBgColorHex,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        LicenceCardIcon,
                        uploadMatchCardButton
                    }
                };

                // The heading row shows the page title on the left, with the licence card icon and
                // the upload button pushed to the right.
                ScreenHeadingstk.Children.Add(PageNamelbl);
                ScreenHeadingstk.Children.Add(ResultTypeSelectionWithLicenceCardsStkLayout);

                // HasVoid and HasAbandoned decide whether Void and Abandoned appear in the result
                // list. CanEdit is computed once here and gates the result picker, the score
                // entries, notes and the cricket controls built below, so it must be set before
                // they are created.
                HasVoid = Model.ActivitySettings.HasVoids;
                HasAbandoned = Model.ActivitySettings.HasAbandoned;
                CanEdit = CanEditScore();

                #region HomeHandicapRecord
                // Each side's suspension remove icon gets its own recognizer and its own handler.
                HomeTeamSuspensionRemoveTGR.Tapped += HomeTeamSuspensionRemoveTGR_Tapped;
                HomeTeamSuspensionRemoveIcon.GestureRecognizers.Add(HomeTeamSuspensionRemoveTGR);
                #endregion

                #region AwayTeamSuspensionRemove Icon
                AwayTeamSuspensionRemoveTGR.Tapped += AwayTeamSuspensionRemoveTGR_Tapped;
                AwayTeamSuspensionRemoveIcon.GestureRecognizers.Add(AwayTeamSuspensionRemoveTGR);
                #endregion

                // Detaching first means this instance's handler ends up attached only once, even
                // if the downloader already holds it.
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;
                // These four strings serve as both the titles and the values of the result picker
                // items, and the preselection below matches them again. For that reason they are
                // built from the model's names before the list is filled.
                HomeWinText = Model.HomeName + " - Winner";
                AwayWinText = Model.AwayName + " - Winner";

                HomeWalkOverText = Model.HomeName + " - WalkOver";
                AwayWalkOverText = Model.AwayName + " - WalkOver";

                uploadMatchCardButton.Clicked += UploadMatchCardButton_Clicked;

                #region Date and Time
                try
                {
                    // A stored PlayedOn date takes priority. With no stored date, today's date is
                    // filled in only when the date is editable; otherwise the picker keeps its own
                    // default. DefaultDate then records the picker's value as the last accepted
                    // date.
                    if (Model.Match.PlayedOn.HasValue)
                    {
                        DatePicker.SetDate(Model.Match.PlayedOn.Value);
                    }
                    else if (CanEditDate())
                    {
                        DatePicker.SetDate(DateTime.Now);
                    }
                    DefaultDate = DatePicker.SelectedDate;
                }
                catch (Exception)
                {
                }
                DatePicker.IsEnabled = CanEditDate();
                // Rejects a date later than the play-by end date when the fixture locks after it.
                // Only the date parts are compared: with EndDate on the 10th, picking the 11th
                // resets the picker to DefaultDate and shows a warning, while picking the 10th or
                // earlier is stored as the new DefaultDate.
                DatePicker.DateChanged += async (sender, e) =>
                {
                    try
                    {
                        if (Model.LockFixturesAfterPlayByDate)
                        {
                            if (Model.EndDate.HasValue)
                            {
                                if (e.Date > Model.EndDate.Value.Date)
                                {
                                    DatePicker.SetDate(DefaultDate);
                                    // The league message is used whenever Model.League is set, and
                                    // the tournament message otherwise.
                                    string message = Model.League != null ? Model.LeagueMessage : Model.TournamentMessage;
                                    // The warning is shown on the current page of the
                                    // NavigationPage at the application root. If the main page is
                                    // arranged differently, the cast throws and the catch below
                                    // swallows it; the picker has already been reset by then.
                                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", message, "OK");
                                    return;
                                }
                            }
                        }
                        DefaultDate = e.Date;
                    }
                    catch (Exception)
                    {
                    }
                };

                try
                {
                    // The match time is stored as a string. Anything longer than five characters
                    // is cut to its first five, so "18:30:00" becomes "18:30" before it is parsed.
                    if (!string.IsNullOrEmpty(Model.Match.Time))
                    {
                        string matchTime = Model.Match.Time;
                        if (matchTime.Length > 5)
                        {
                            matchTime = matchTime.Substring(0, 5);
                        }
                        // ParseExact with "HH:mm" requires two hour digits. A stored "9:30"
                        // therefore throws, the catch leaves the time picker unset, and the
                        // enabling step after the catch still runs.
                        TimePicker.SetTime(DateTime.ParseExact(matchTime, "HH:mm", new CultureInfo("en-GB")).TimeOfDay);
                    }
                    TimePicker.IsEnabled = CanEditTime();
                }
                catch
                {
                }
                // Repeated outside the try so the enable state is still applied when parsing
                // throws before reaching the same line inside it.
                TimePicker.IsEnabled = CanEditTime();

                // The date sits at the left with a 5-unit inset. The time picker is pushed right
                // by 60 units of left padding, and both share one horizontal row.
                StackLayout DateStkLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 0, 0, 0),
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Children = { DatePicker }
                };
                StackLayout TimeStkLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(60, 0, 0, 0),
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Children = { TimePicker }
                };
                StackLayout DateTimeStkLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Children = { DateStkLayout, TimeStkLayout }
                };
                #endregion

                #region Home participant and Venue
                // Both the venue and home participant icons use AppThemeColor1, falling back to
                // the custom blue.
                MyImage VenueIcon = new MyImage
                {
                    Source = CustomImages.LocationPinBrownIconImageSource,
                    TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                MyImage HomeParticipantIcon = new MyImage
                {
                    TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    Source = CustomImages.HomeParticipantSolidIconImageSource,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                drpSelectHomeTeam.HorizontalOptions = LayoutOptions.FillAndExpand;
                drpVenue.HorizontalOptions = LayoutOptions.FillAndExpand;

                StackLayout HomeTeamPickerStkLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = { HomeParticipantIcon, drpSelectHomeTeam }
                };
                StackLayout VenuePickerStkLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = { VenueIcon, drpVenue }
                };
                // Match details are stacked in this order: date and time, home participant, venue,
                // then the read-only venue notes. The stack is wrapped in a rounded frame.
                StackLayout MatchDetailsStkLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Spacing = 10,
                    Padding = 10,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        DateTimeStkLayout,
                        HomeTeamPickerStkLayout,
                        VenuePickerStkLayout,
                        VenueNotes
                    }
                };

                Frame MatchDetailsFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                    HasShadow = false,
                    Padding = 0,
                    CornerRadius = 5,
                    Content = MatchDetailsStkLayout
                };

                StackLayout MatchDetailsOuterStkLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(10, 10, 10, 0),
                    Children =
                    {
                        MatchDetailsFrame
                    }
                };
                #endregion

                // Heading row for the players section, showing the model's plural term for
                // players.
                var ResultFromGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)},
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 20,
                    Padding = new Thickness(10, 10, 0, 0)
                };

                if (Model.IsCompMgmt && Model.CanViewLicenseCards)
                {
                    LicenceCardIcon.IsVisible = true;
                }
                else
                {
                    LicenceCardIcon.IsVisible = false;
                }

                ResultFromGrid.Children.Add(new MyLabel { Text = Model.PlayerTermPlural, Style = CustomStyles.LabelAndNextIconCellLabelStyle }, 0, 0);
                LicenceCardIcon.GestureRecognizers.Add(LicenceCardImgTapGestureRecognizer);
                LicenceCardImgTapGestureRecognizer.Tapped += LicenceCardTapGestureRecognizer_Tapped;

                #region PlayerScoreSubmatch
                // Three columns: the two participant blocks take equal star widths on either side
                // of a 5-unit middle column. The spacing between columns grows with
                // CustomStyles.tabSize.
                var StageSubMatchGridLayout = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(5, GridUnitType.Absolute)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 3 + CustomStyles.tabSize
                };
                // A name label turns light red when the stored result makes that side the winner
                // or the walkover winner.
                Player1NameLabel = new MyLabel { Text = Model.HomeName, Style = CustomStyles.MyLabelStyle };
                Player2NameLabel = new MyLabel { Text = Model.AwayName, Style = CustomStyles.MyLabelStyle };
                // Each name sits between its home marker and its payment tick.
                StackLayout ParticipantOneLayout = new StackLayout
                {
                    Children = { HomeImage, Player1NameLabel, homePaymentImage },
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                StackLayout ParticipantTwoLayout = new StackLayout
                {
                    Children = { HomeImage2, Player2NameLabel, awayPaymentImage},
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // TwoZeroHomeTeamTeamIndex chooses the columns. Which participant appears on which
                // side therefore depends on the index result, not on the order of these two lines.
                StageSubMatchGridLayout.Children.Add(ParticipantOneLayout, TwoZeroHomeTeamTeamIndex[0], 0);
                StageSubMatchGridLayout.Children.Add(ParticipantTwoLayout, TwoZeroHomeTeamTeamIndex[1], 0);

                StackLayout ParticipantsStepOneResultPage = new StackLayout
                {
                    Children = { StageSubMatchGridLayout },
                    Spacing = 0,
                    Padding = 0
                };
                #endregion

                #region DropDown SelectWinner
                // The result picker sits in the wide middle column between two 30-unit margins.
                // The whole grid is disabled when CanEdit is false.
                var SelectTypeOfWinSelectionGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(30, GridUnitType.Absolute)},
                        new ColumnDefinition{Width = new GridLength(3, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(30, GridUnitType.Absolute)},
                    },
                    IsEnabled = CanEdit
                };

                WinnerTypePicker.ItemSelected += WinnerTypePicker_SelectedIndexChanged;
                // The list always starts with the two winner items. Walkovers, Draw, Involuntary
                // Walkover, Void and Abandoned follow only when their settings allow them, and
                // always in that order. For example, with only draws and voids enabled the list is
                // home winner, away winner, Draw, Void.
                List<ListData> WinLossList = new List<ListData>();
                // Title and value are the same text, so if both sides share a name, the two winner
                // items carry identical values.
                WinLossList.Add(new ListData { Title = HomeWinText, Value = HomeWinText });
                WinLossList.Add(new ListData { Title = AwayWinText, Value = AwayWinText });
                if (Model.ActivitySettings.HasWalkovers)
                {
                    WinLossList.Add(new ListData { Title = HomeWalkOverText, Value = HomeWalkOverText });
                    WinLossList.Add(new ListData { Title = AwayWalkOverText, Value = AwayWalkOverText });
                }
                if (Model.ActivitySettings.HasDraws)
                {
                    WinLossList.Add(new ListData { Title = "Draw", Value = "Draw" });
                }
                if (Model.ActivitySettings.HasInvoluntaryWalkovers)
                {
                    WinLossList.Add(new ListData { Title = "Involuntary Walkover", Value = "Involuntary Walkover" });
                }
                if (HasVoid)
                {
                    WinLossList.Add(new ListData { Title = "Void", Value = "Void" });
                }
                if (HasAbandoned)
                {
                    WinLossList.Add(new ListData { Title = "Abandoned", Value = "Abandoned" });
                }
                WinnerTypePicker.ItemSource(WinLossList);
                SelectTypeOfWinSelectionGrid.Children.Add(WinnerTypePicker, 1, 0);
                // Preselects the stored result by passing a ListData whose title and value equal
                // those of the list item. Home and Away also colour the winning side's name.
                if (Model.Match.Result == MatchResult.Home)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = HomeWinText, Value = HomeWinText });
                    Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == MatchResult.Away)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = AwayWinText, Value = AwayWinText });
                    Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
                }

                // A second chain covers walkovers, Draw, Void, Abandoned and Involuntary Walkover.
                // A stored Home or Away result matches none of these branches, so only one branch
                // across both chains runs.
                if (Model.Match.Result == MatchResult.WalkoverHome)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = HomeWalkOverText, Value = HomeWalkOverText });
                    Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == MatchResult.WalkoverAway)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = AwayWalkOverText, Value = AwayWalkOverText });
                    Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == MatchResult.Draw)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = "Draw", Value = "Draw" });
                }
                else if (Model.Match.Result == MatchResult.Void)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = "Void", Value = "Void" });
                }
                else if (Model.Match.Result == MatchResult.Abandoned)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = "Abandoned", Value = "Abandoned" });
                }
                else if (Model.Match.Result == MatchResult.InvoluntaryWalkover)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = "Involuntary Walkover", Value = "Involuntary Walkover" });
                }
                #endregion

                StackLayout SelectTypeOfWinSelectionStackLayout = new StackLayout
                {
                    Children =
                    {
                        ParticipantsStepOneResultPage,
                        SelectTypeOfWinSelectionGrid
                    },
                    Padding = 10,
                    Spacing = 10
                };

                CustomFrameBorder SelectWinnerFrame = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = SelectTypeOfWinSelectionStackLayout,
                    BorderWidth = 1,
                    Radius = 10,
                    BorderColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 0,
                    Margin = new Thickness(10, 0, 10, 0)
                };

                #region SubMatch
                // Sub-match heading row: one label per side with its help icon, placed by
                // OneZeroHomeAwayTeamIndex so it lines up with the entries below it.
                var SubMatch = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };

                Label HomeSubMateText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.SubMatchPlural };
                Label AwaySubMateText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.SubMatchPlural };

                // The help text is carried on ClassId. One shared tgrHelpText recognizer is
                // attached to the help labels of both sides in all three sections.
                StackLayout HomeSubMatrchText = new StackLayout()
                {
                    Children = { HomeSubMateText,imgSubMatchHelpTextHome },
                    ClassId = Model.SportsConfig?.SubMatchHelpText,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                };
                HomeSubMatrchText.GestureRecognizers.Add(tgrHelpText);
                ContentView HomeSubMatrchTextContentView = new ContentView()
                {
                    Content = HomeSubMatrchText,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };
                // Both sub-match help icons stay hidden when SportsConfig is missing or its
                // SubMatchHelpText is empty.
                imgSubMatchHelpTextHome.IsVisible = imgSubMatchHelpTextAway.IsVisible = Model.SportsConfig == null ? false : Model.SportsConfig.SubMatchHelpText.IsNotNullOrEmpty();

                StackLayout AwaySubMatrchText = new StackLayout()
                {
                    Children = { AwaySubMateText,imgSubMatchHelpTextAway },
                    ClassId = Model.SportsConfig?.SubMatchHelpText,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                };
                AwaySubMatrchText.GestureRecognizers.Add(tgrHelpText);
                ContentView AwaySubMatrchTextContentView = new ContentView()
                {
                    Content = AwaySubMatrchText,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

                SubMatch.Children.Add(HomeSubMatrchTextContentView, OneZeroHomeAwayTeamIndex[0], 0);
                SubMatch.Children.Add(AwaySubMatrchTextContentView, OneZeroHomeAwayTeamIndex[1], 0);

                Grid SubMatchScoreGridLayout = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };

                ContentView HomeTeamParticipantSubMatchEntry = new ContentView()
                {
                    Content = Participant1RubbersEntry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };
                ContentView AwayTeamParticipantSubMatchEntry = new ContentView()
                {
                    Content = Participant2RubbersEntry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };

                // A stored Void, Abandoned, walkover or Involuntary Walkover result locks both
                // entries whatever CanEdit says. Home, Away, Draw or no result leaves them to
                // CanEdit. The MRU, MRU value, manual score and score component entries below
                // follow the same rule.
                if (Model.Match.Result == MatchResult.Void || Model.Match.Result == MatchResult.Abandoned || Model.Match.Result == MatchResult.WalkoverHome || Model.Match.Result == MatchResult.WalkoverAway || Model.Match.Result == MatchResult.InvoluntaryWalkover)
                {
                    Participant1RubbersEntry.IsEnabled = false;
                    Participant2RubbersEntry.IsEnabled = false;
                }
                else
                {
                    Participant1RubbersEntry.IsEnabled = CanEdit;
                    Participant2RubbersEntry.IsEnabled = CanEdit;
                }

                // Values show up to five decimals with trailing zeros dropped: 3.50 becomes "3.5"
                // and 2 becomes "2". A missing value leaves the entry empty.
                Participant1RubbersEntry.Text = Model.Match.Home.SubMatch.HasValue ? Model.Match.Home.SubMatch.Value.ToString("0.#####") : "";
                Participant2RubbersEntry.Text = Model.Match.Away.SubMatch.HasValue ? Model.Match.Away.SubMatch.Value.ToString("0.#####") : "";
                SubMatchScoreGridLayout.Children.Add(HomeTeamParticipantSubMatchEntry, OneZeroHomeAwayTeamIndex[0], 0);
                SubMatchScoreGridLayout.Children.Add(AwayTeamParticipantSubMatchEntry, OneZeroHomeAwayTeamIndex[1], 0);

                // The sub-match block is shown only for the SubMatch, SubMatchAndMRU and
                // SubMatchMRUAndMRUValue element settings.
                StackLayout SubMatchStackLayout = new StackLayout
                {
                    Children = { SubMatch, SubMatchScoreGridLayout },
                    IsVisible = Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.SubMatchMRUAndMRUValue || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.SubMatchAndMRU || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.SubMatch,
                    Spacing = 0,
                    Padding = new Thickness(10, 0)
                };
                #endregion

                #region MRU
                var MRUGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                Label HomeMRUText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.MRUPlural };
                Label AwayMRUText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.MRUPlural };

                StackLayout HomeMRUTextlbl = new StackLayout()
                {
                    Children = { HomeMRUText, imgMRUHelpTextHome },
                    ClassId = Model.SportsConfig?.MRUHelpText,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                };
                HomeMRUTextlbl.GestureRecognizers.Add(tgrHelpText);
                ContentView HomeMRUContentView = new ContentView()
                {
                    Content = HomeMRUTextlbl,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };
                imgMRUHelpTextHome.IsVisible = imgMRUHelpTextAway.IsVisible = Model.SportsConfig == null ? false : Model.SportsConfig.MRUHelpText.IsNotNullOrEmpty();


                StackLayout AwayMRUTextlbl = new StackLayout()
                {
                    Children = { AwayMRUText, imgMRUHelpTextAway },
                    ClassId = Model.SportsConfig?.MRUHelpText,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                };
                AwayMRUTextlbl.GestureRecognizers.Add(tgrHelpText);
                ContentView AwayMRUTextContentView = new ContentView()
                {
                    Content = AwayMRUTextlbl,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

                MRUGrid.Children.Add(HomeMRUContentView, OneZeroHomeAwayTeamIndex[0], 0);
                MRUGrid.Children.Add(AwayMRUTextContentView, OneZeroHomeAwayTeamIndex[1], 0);

                Grid HomescoreGridLayout = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                ContentView HomeTeamParticipantMRUEntry = new ContentView()
                {
                    Content = Participant1Entry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };
                ContentView AwayTeamParticipantMRUEntry = new ContentView()
                {
                    Content = Participant2Entry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };

                if (Model.Match.Result == MatchResult.Void || Model.Match.Result == MatchResult.Abandoned || Model.Match.Result == MatchResult.WalkoverHome || Model.Match.Result == MatchResult.WalkoverAway || Model.Match.Result == MatchResult.InvoluntaryWalkover)
                {
                    Participant1Entry.IsEnabled = false;
                    Participant2Entry.IsEnabled = false;
                }
                else
                {
                    Participant1Entry.IsEnabled = CanEdit;
                    Participant2Entry.IsEnabled = CanEdit;
                }

                Participant1Entry.Text = Model.Match.Home.MRU.HasValue ? Model.Match.Home.MRU.Value.ToString("0.#####") : "";
                Participant2Entry.Text = Model.Match.Away.MRU.HasValue ? Model.Match.Away.MRU.Value.ToString("0.#####") : "";

                // For cricket, the text is cut at the decimal point rather than rounded: "145.9"
                // becomes "145". A text without a point is left as it is.
                if (isCricket)
                {
                    if (Participant1Entry.Text.Contains("."))
                    {
                        Participant1Entry.Text = Participant1Entry.Text.Substring(0, Participant1Entry.Text.IndexOf('.'));
                    }
                    if (Participant2Entry.Text.Contains("."))
                    {
                        Participant2Entry.Text = Participant2Entry.Text.Substring(0, Participant2Entry.Text.IndexOf('.'));
                    }
                }

                HomescoreGridLayout.Children.Add(HomeTeamParticipantMRUEntry, OneZeroHomeAwayTeamIndex[0], 0);
                HomescoreGridLayout.Children.Add(AwayTeamParticipantMRUEntry, OneZeroHomeAwayTeamIndex[1], 0);

                // The MRU block is shown for MRU, MRUAndMRUValue, SubMatchMRUAndMRUValue and
                // SubMatchAndMRU. SubMatchAndMRU therefore shows the sub-match and MRU blocks but
                // not the MRU value block.
                StackLayout HomeScoreLayoutAndMRUGridStackLayout = new StackLayout
                {
                    Children = { MRUGrid, HomescoreGridLayout },
                    IsVisible = Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.MRU || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.MRUAndMRUValue || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.SubMatchMRUAndMRUValue || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.SubMatchAndMRU,
                    Spacing = 0,
                    Padding = new Thickness(10, 0)
                };
                #endregion

                #region MRUValue
                var MRUValueGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                Label HomeMRUValueText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.MRUValuePlural };
                Label AwayMRUValueText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.MRUValuePlural };

                StackLayout HomeMRUValueTextlbl = new StackLayout()
                {
                    Children = { HomeMRUValueText, imgMRUValueHelpTextHome },
                    ClassId = Model.SportsConfig?.MRUValueHelpText,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                };
                HomeMRUValueTextlbl.GestureRecognizers.Add(tgrHelpText);
                ContentView HomeMRUValueContentView = new ContentView()
                {
                    Content = HomeMRUValueTextlbl,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };
                // The same rule as for the sub-match icons, applied to MRUValueHelpText.
                imgMRUValueHelpTextHome.IsVisible = imgMRUValueHelpTextAway.IsVisible = Model.SportsConfig == null ? false : Model.SportsConfig.MRUValueHelpText.IsNotNullOrEmpty();

                StackLayout AwayMRUValueTextlbl = new StackLayout()
                {
                    Children = { AwayMRUValueText, imgMRUValueHelpTextAway },
                    ClassId = Model.SportsConfig?.MRUValueHelpText,
                    Padding = 0,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                };
                AwayMRUValueTextlbl.GestureRecognizers.Add(tgrHelpText);
                ContentView AwayMRUValueTextContentView = new ContentView()
                {
                    Content = AwayMRUValueTextlbl,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

                MRUValueGrid.Children.Add(HomeMRUValueContentView, OneZeroHomeAwayTeamIndex[0], 0);
                MRUValueGrid.Children.Add(AwayMRUValueTextContentView, OneZeroHomeAwayTeamIndex[1], 0);

                Grid HomeScoreGridLayout1 = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                ContentView HomeTeamParticipantMRUValueEntry = new ContentView()
                {
                    Content = Match1Entry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };
                ContentView AwayTeamParticipantMRUValueEntry = new ContentView()
                {
                    Content = Match2Entry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };

                if (Model.Match.Result == MatchResult.Void || Model.Match.Result == MatchResult.Abandoned || Model.Match.Result == MatchResult.WalkoverHome || Model.Match.Result == MatchResult.WalkoverAway || Model.Match.Result == MatchResult.InvoluntaryWalkover)
                {
                    Match1Entry.IsEnabled = false;
                    Match2Entry.IsEnabled = false;
                }
                else
                {
                    Match1Entry.IsEnabled = CanEdit;
                    Match2Entry.IsEnabled = CanEdit;
                }
                Match1Entry.Text = Model.Match.Home.MRUValue.HasValue ? Model.Match.Home.MRUValue.Value.ToString("0.#####") : "";
                Match2Entry.Text = Model.Match.Away.MRUValue.HasValue ? Model.Match.Away.MRUValue.Value.ToString("0.#####") : "";

                HomeScoreGridLayout1.Children.Add(HomeTeamParticipantMRUValueEntry, OneZeroHomeAwayTeamIndex[0], 0);
                HomeScoreGridLayout1.Children.Add(AwayTeamParticipantMRUValueEntry, OneZeroHomeAwayTeamIndex[1], 0);
                // For cricket, MRU values are truncated at the point in the same way, after both
                // texts have been filled.
                if (isCricket)
                {
                    if (Match1Entry.Text.Contains("."))
                    {
                        Match1Entry.Text = Match1Entry.Text.Substring(0, Match1Entry.Text.IndexOf('.'));
                    }
                    if (Match2Entry.Text.Contains("."))
                    {
                        Match2Entry.Text = Match2Entry.Text.Substring(0, Match2Entry.Text.IndexOf('.'));
                    }
                }

                // The MRU value block is shown only for MRUAndMRUValue, MRUValue and
                // SubMatchMRUAndMRUValue.
                StackLayout HomeScoreLayoutAndMRUValueGridStackLayout = new StackLayout
                {
                    Children = { MRUValueGrid, HomeScoreGridLayout1 },
                    IsVisible = Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.MRUAndMRUValue || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.MRUValue || Model.ActivitySettings.IncludeMatchElementsInMatchScreen == MatchElement.SubMatchMRUAndMRUValue,
                    Spacing = 0,
                    Padding = new Thickness(10, 0)
                };
                #endregion

                #region ManualScore
                var ManualScoreLabelGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                // The manual score labels are fixed to "Points" and have no help icon or tap
                // handler.
                Label HomeManualScoreText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Points" };
                Label AwayManualScoreText = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Points" };

                ContentView HomeManualScoreContentView = new ContentView()
                {
                    Content = HomeManualScoreText,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

                ContentView AwayManualScoreContentView = new ContentView()
                {
                    Content = AwayManualScoreText,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

                ManualScoreLabelGrid.Children.Add(HomeManualScoreContentView, OneZeroHomeAwayTeamIndex[0], 0);
                ManualScoreLabelGrid.Children.Add(AwayManualScoreContentView, OneZeroHomeAwayTeamIndex[1], 0);

                Grid ManualScoreGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10
                };
                ContentView HomeTeamParticipantManualScoreEntry = new ContentView()
                {
                    Content = ManualScore1Entry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };
                ContentView AwayTeamParticipantManualScoreEntry = new ContentView()
                {
                    Content = ManualScore2Entry,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                    Padding = 10
                };

                if (Model.Match.Result == MatchResult.Void || Model.Match.Result == MatchResult.Abandoned || Model.Match.Result == MatchResult.WalkoverHome || Model.Match.Result == MatchResult.WalkoverAway || Model.Match.Result == MatchResult.InvoluntaryWalkover)
                {
                    ManualScore1Entry.IsEnabled = false;
                    ManualScore2Entry.IsEnabled = false;
                }
                else
                {
                    ManualScore1Entry.IsEnabled = CanEdit;
                    ManualScore2Entry.IsEnabled = CanEdit;
                }

                ManualScore1Entry.Text = Model.Match.Home.ManualScore.HasValue ? Model.Match.Home.ManualScore.Value.ToString("0.#####") : "";
                ManualScore2Entry.Text = Model.Match.Away.ManualScore.HasValue ? Model.Match.Away.ManualScore.Value.ToString("0.#####") : "";

                ManualScoreGrid.Children.Add(HomeTeamParticipantManualScoreEntry, OneZeroHomeAwayTeamIndex[0], 0);
                ManualScoreGrid.Children.Add(AwayTeamParticipantManualScoreEntry, OneZeroHomeAwayTeamIndex[1], 0);
                // Shown only when ActivitySettings.ManualScore is on. This is independent of the
                // element setting that controls the three blocks above.
                StackLayout ScoreGridLayoutAndStackLayout = new StackLayout
                {
                    Children = { ManualScoreLabelGrid, ManualScoreGrid },
                    IsVisible = Model.ActivitySettings.ManualScore,
                    Spacing = 0,
                    Padding = new Thickness(10, 0)
                };
                #endregion

                #region  Notes,Home,Away,Venue
                // The notes grid has a fixed label-width column, a 5-unit gap and a star column,
                // inside a rounded frame with a 10-unit margin.
                var Grid1 = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute)},
                        new ColumnDefinition{Width = new GridLength(5, GridUnitType.Absolute)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = 10
                };

                Frame Grid1Frame = new Frame
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = Grid1,
                    BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                    HasShadow = false,
                    Padding = 0,
                    CornerRadius = 5,
                    Margin = 10
                };
                #endregion

                #region Notes
                if (!string.IsNullOrEmpty(Model.Match.Notes))
                {
                    NotesEditor.Text = Model.Match.Notes;
                }
                // A column span of 0 to 3 and a row span of 0 to 1 place the editor across all
                // three columns of the first row.
                Grid1.Children.Add(NotesEditor, 0, 3, 0, 1);
                #endregion

                #region DropDownSelectHome
                var HomeTeamPickerData = new List<ListData>();
                // The values are participant ids, so picking an item yields the id of the
                // participant to treat as home.
                HomeTeamPickerData.Add(new ListData { Title = Model.HomeName, Value = Model.Match.Home.ParticipantId });
                HomeTeamPickerData.Add(new ListData { Title = Model.AwayName, Value = Model.Match.Away.ParticipantId });

                drpSelectHomeTeam.ItemSelected += drpSelectHomeTeam_IteamChanged;

                drpVenue.ItemSelected += drpVenue_IteamChanged;

                WinnerTypePicker.IsEnabled = CanEdit;
                // The home and venue pickers follow Model.CanEdit, while the result picker follows
                // the CanEdit computed by CanEditScore, so the two can differ.
                drpSelectHomeTeam.IsEnabled = Model.CanEdit;
                drpVenue.IsEnabled = Model.CanEdit;
                drpSelectHomeTeam.ItemSource(HomeTeamPickerData);
                // Preselects whichever participant id equals HomeParticipantId. If it matches
                // neither side, or is null, nothing is selected and both home markers stay hidden.
                if (Model.Match.HomeParticipantId != null)
                {
                    if (Model.Match.HomeParticipantId == Model.Match.Home.ParticipantId)
                    {
                        drpSelectHomeTeam.SetItemValue(new ListData { Title = Model.HomeName, Value = Model.Match.Home.ParticipantId });
                    }
                    else if (Model.Match.HomeParticipantId == Model.Match.Away.ParticipantId)
                    {
                        drpSelectHomeTeam.SetItemValue(new ListData { Title = Model.AwayName, Value = Model.Match.Away.ParticipantId });
                    }
                    // The marker goes beside the name label whose text equals the selected title.
                    // The home name shows HomeImage, and any other title shows HomeImage2.
                    if (drpSelectHomeTeam.SelectedItem != null)
                    {
                        if (drpSelectHomeTeam.SelectedItem.Title.Equals(Player1NameLabel.Text))
                        {
                            HomeImage.IsVisible = true;
                            HomeImage2.IsVisible = false;
                        }
                        else
                        {
                            HomeImage.IsVisible = false;
                            HomeImage2.IsVisible = true;
                        }
                    }
                }
                #endregion

                #region DropDownSelectVenue
                // The venue picker and the venue notes are filled only from a non-empty venue
                // list.
                if (Model.VenueList != null && Model.VenueList.Count > 0)
                {
                    var HomeVenuePickerData = new List<ListData>();
                    ListData HomeVenuePicker = new ListData();
                    // Every venue becomes an item. If several are flagged Selected, the last one
                    // wins. If none is flagged, HomeVenuePicker stays a blank ListData and is
                    // still passed to SetItemValue.
                    foreach (var list in Model.VenueList)
                    {
                        HomeVenuePickerData.Add(new ListData { Title = list.Text, Value = list.Value });
                        if (list.Selected)
                        {
                            HomeVenuePicker = new ListData { Title = list.Text, Value = list.Value };
                        }
                    }
                    drpVenue.ItemSource(HomeVenuePickerData);
                    if (HomeVenuePicker != null)
                    {
                        drpVenue.SetItemValue(HomeVenuePicker);
                    }

                    if (!string.IsNullOrEmpty(Model.VenueNotes))
                    {
                        VenueNotes.Text = Model.VenueNotes;
                    }
                }
                // A venue id stored on the match then overrides the flagged default, provided that
                // id is found in the list.
                if (!string.IsNullOrEmpty(Model.Match.VenueId) && Model.VenueList != null)
                {
                    var venueSelected = new SelectListItem();
                    var venueSelectedItemValues = new ListData();
                    // SingleOrDefault returns null when no item has this value. It throws when
                    // more than one does, which sends the constructor to its outer catch.
                    venueSelected = Model.VenueList.SingleOrDefault(i => i.Value == Model.Match.VenueId);

                    if (venueSelected != null)
                    {
                        venueSelectedItemValues.Title = venueSelected.Text;
                        venueSelectedItemValues.Value = venueSelected.Value;
                        drpVenue.SetItemValue(venueSelectedItemValues);
                        // The change handler is called directly with null arguments, so the work
                        // it does for a picked venue also happens for the preset one.
                        drpVenue_IteamChanged(null, null);
                    }
                }
                #endregion

                #region Cricket DL
                DLTargetScoreValueLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, FontSize = CustomFonts.H2, FontAttributes = FontAttributes.Bold };
                var CalculateDLButton = new Button
                {
                    Text = "Calculate DL>>>",
                    Style = CustomStyles.SaveButtonStyle,
                    WidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 40
                };

                CalculateDLButton.Clicked += CalculateDLButton_Clicked;
                // Editors see the Calculate DL button, and others see a static "Target Score >>>"
                // label instead. DLTargetScoreValueLabel sits beside it, and the row is visible
                // only for cricket.
                var DLCalculationLabelsStackLayout = new StackLayout
                {
                    Padding = new Thickness(20, 5, 10, 5),
                    Spacing = 15,
                    Orientation = StackOrientation.Horizontal,
                    IsVisible = isCricket,
                    Children =
                    {
                        CanEdit ? CalculateDLButton: new MyLabel { Style = CustomStyles.MyLabelStyle, FontSize = CustomFonts.H2, FontAttributes = FontAttributes.Bold, Text="Target Score >>>"} ,
                        DLTargetScoreValueLabel
                    }
                };

                // Header bar for the suspension panels, shown only for cricket and disabled when
                // CanEdit is false.
                var InningsLabelGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(10, GridUnitType.Absolute)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(10, GridUnitType.Absolute)},
                    },
                    Padding = 0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    IsVisible = isCricket,
                    IsEnabled = CanEdit,
                    BackgroundColor = CustomColors.ListPickerBgColorHex,
                    HeightRequest = 40
                };

                var InningsLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H2, FontAttributes = FontAttributes.Bold, Text = "Suspensions period", HorizontalOptions = LayoutOptions.StartAndExpand };
                InningsLabelGrid.Children.Add(InningsLabel, 1, 0);

                var HomeTeamNameLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H2, FontAttributes = FontAttributes.Bold, Text = Model.HomeName, HorizontalOptions = LayoutOptions.StartAndExpand };
                // The add icon is shown only when CanEdit is true; tapping it runs
                // HomeTeamAddTGR_Tapped.
                var HomeTeamAddImage = new MyImage { Source = CustomImages.AddButtonImageSource, HeightRequest = 30, WidthRequest = 30, HorizontalOptions = LayoutOptions.Center, IsVisible = CanEdit };
                var HomeTeamAddTGR = new TapGestureRecognizer();
                HomeTeamAddTGR.Tapped += HomeTeamAddTGR_Tapped;
                HomeTeamAddImage.GestureRecognizers.Add(HomeTeamAddTGR);

                var HomeTeamExpandTGR = new TapGestureRecognizer();
                // The arrow's current image is the panel state. A down arrow means collapsed, so a
                // tap flips it up, shows the rows and shows the remove icon only if rows exist and
                // CanEdit holds. An up arrow reverses all three.
                HomeTeamExpandTGR.Tapped += (sender, e) =>
                {
                    MyImage HomeTeamExpand = (MyImage)sender;
                    if (HomeTeamExpand.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                    {
                        HomeTeamExpand.Source = CustomImages.UpArrowImageSource;
                        HomeTeamSuspensionDetailStackLayout.IsVisible = true;
                        HomeTeamSuspensionRemoveIcon.IsVisible = HomeTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
                    }
                    else
                    {
                        HomeTeamExpand.Source = CustomImages.DownArrowImageSource;
                        HomeTeamSuspensionDetailStackLayout.IsVisible = false;
                        HomeTeamSuspensionRemoveIcon.IsVisible = false;
                    }
                };
                HomeTeamExpandImage.GestureRecognizers.Add(HomeTeamExpandTGR);

                var HomeTeamBatFirstStkLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                       HomeTeamBatFirstCheckbox
                    },
                    IsEnabled = CanEdit
                };
                var HomeTeamExpandImageStkLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        HomeTeamExpandImage
                    },
                    WidthRequest = 30,
                    HeightRequest = 30
                };

                StackLayout CricketHomeHeaderStackLayout = new StackLayout
                {
                    Padding = 10,
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        HomeTeamNameLabel,
                        HomeTeamBatFirstStkLayout,
                        HomeTeamAddImage,
                        HomeTeamExpandImageStkLayout
                    }
                };
                HomeTeamSuspensionDetailStackLayout.IsEnabled = CanEdit;
                var tgr1 = new TapGestureRecognizer();
                // Tapping the team name runs the same toggle as the arrow, but only while the
                // arrow is visible. The name cannot open the panel while the arrow is hidden.
                tgr1.Tapped += (sender, e) =>
                {
                    if (HomeTeamExpandImage.IsVisible)
                    {
                        if (HomeTeamExpandImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                        {
                            HomeTeamExpandImage.Source = CustomImages.UpArrowImageSource;
                            HomeTeamSuspensionDetailStackLayout.IsVisible = true;
                            HomeTeamSuspensionRemoveIcon.IsVisible = HomeTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
                        }
                        else
                        {
                            HomeTeamExpandImage.Source = CustomImages.DownArrowImageSource;
                            HomeTeamSuspensionDetailStackLayout.IsVisible = false;
                            HomeTeamSuspensionRemoveIcon.IsVisible = false;
                        }
                    }
                };
                HomeTeamNameLabel.GestureRecognizers.Add(tgr1);
                StackLayout HomeTeamHeader = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        CricketHomeHeaderStackLayout,
                        HomeTeamSuspensionDetailStackLayout,
                        HomeTeamSuspensionRemoveIcon
                    }
                };
                // Bordered card per side holding the header row, the suspension rows and the
                // remove icon. It is visible only for cricket.
                var HomeTeamHandicapRecord = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BorderWidth = 1,
                    Radius = 10,
                    BorderColor = Color.Black,
                    Content = HomeTeamHeader,
                    IsVisible = isCricket
                };

                // The away card mirrors the home card control for control, with its own add
                // handler, toggles and disabled state.
                var AwayTeamNameLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H2, FontAttributes = FontAttributes.Bold, Text = Model.AwayName, HorizontalOptions = LayoutOptions.StartAndExpand };
                var AwayTeamAddImage = new MyImage { Source = CustomImages.AddButtonImageSource, HeightRequest = 30, WidthRequest = 30, HorizontalOptions = LayoutOptions.Center, IsVisible = CanEdit };
                var AwayTeamAddTGR = new TapGestureRecognizer();
                AwayTeamAddTGR.Tapped += AwayTeamAddTGR_Tapped;
                AwayTeamAddImage.GestureRecognizers.Add(AwayTeamAddTGR);
                AwayTeamSuspensionDetailStackLayout.IsEnabled = CanEdit;

                var AwayTeamExpandTGR = new TapGestureRecognizer();
                AwayTeamExpandTGR.Tapped += (sender, e) =>
                {
                    MyImage AwayTeamExpand = (MyImage)sender;
                    if (AwayTeamExpand.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                    {
                        AwayTeamExpand.Source = CustomImages.UpArrowImageSource;
                        AwayTeamSuspensionDetailStackLayout.IsVisible = true;
                        AwayTeamSuspensionRemoveIcon.IsVisible = AwayTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
                    }
                    else
                    {
                        AwayTeamExpand.Source = CustomImages.DownArrowImageSource;
                        AwayTeamSuspensionDetailStackLayout.IsVisible = false;
                        AwayTeamSuspensionRemoveIcon.IsVisible = false;
                    }
                };
                AwayTeamExpandImage.GestureRecognizers.Add(AwayTeamExpandTGR);

                var AwayTeamBatFirstStkLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                       AwayTeamBatFirstCheckbox
                    },
                    IsEnabled = CanEdit
                };
                var AwayTeamExpandImageStkLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        AwayTeamExpandImage
                    },
                    WidthRequest = 30,
                    HeightRequest = 30
                };
                StackLayout CricketAwayHeaderStackLayout = new StackLayout
                {
                    Padding = 10,
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        AwayTeamNameLabel,
                        AwayTeamBatFirstStkLayout,
                        AwayTeamAddImage,
                        AwayTeamExpandImageStkLayout
                    }
                };

                var tgr2 = new TapGestureRecognizer();
                tgr2.Tapped += (sender, e) =>
                {
                    if (AwayTeamExpandImage.IsVisible)
                    {
                        if (AwayTeamExpandImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                        {
                            AwayTeamExpandImage.Source = CustomImages.UpArrowImageSource;
                            AwayTeamSuspensionDetailStackLayout.IsVisible = true;
                            AwayTeamSuspensionRemoveIcon.IsVisible = AwayTeamSuspensionDetailStackLayout.Children.Count > 0 && CanEdit;
                        }
                        else
                        {
                            AwayTeamExpandImage.Source = CustomImages.DownArrowImageSource;
                            AwayTeamSuspensionDetailStackLayout.IsVisible = false;
                            AwayTeamSuspensionRemoveIcon.IsVisible = false;
                        }
                    }
                };
                AwayTeamNameLabel.GestureRecognizers.Add(tgr2);
                StackLayout AwayTeamHeader = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        CricketAwayHeaderStackLayout,
                        AwayTeamSuspensionDetailStackLayout,
                        AwayTeamSuspensionRemoveIcon
                    }
                };
                var AwayTeamHandicapRecord = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BorderWidth = 1,
                    Radius = 10,
                    BorderColor = Color.Black,
                    Content = AwayTeamHeader,
                    IsVisible = isCricket
                };

                // A saved DL document restores the target score text when it is not empty, both
                // bat first flags, and the suspension data through FillSuspensionData.
                if (Model.DLDocument != null)
                {
                    if (Model.DLDocument.TargetScore.IsNotNullOrEmpty())
                    {
                        DLTargetScoreValueLabel.Text = Model.DLDocument.TargetScore;
                    }
                    HomeTeamBatFirstCheckbox.Checked = Model.DLDocument.HomeTeamBatFirst;
                    AwayTeamBatFirstCheckbox.Checked = Model.DLDocument.AwayTeamBatFirst;
                    FillSuspensionData(Model.DLDocument);
                }

                #endregion

                #region Score
                // Builds the home component rows. Each home component is looked up by Label in
                // Model.ScoreComponents, and only those whose configuration has DisplayComponent
                // set get a label, an entry and a spacer.
                if (Model.Match.Home.ScoreComponents != null && Model.Match.Home.ScoreComponents.Count > 0)
                {
                    // homeRowIndex advances by three for each displayed component. With two
                    // displayed components, the first uses rows 0 to 2 and the second rows 3 to 5.
                    int homeRowIndex = 0;
                    for (int i = 0; i < Model.Match.Home.ScoreComponents.Count; i++)
                    {
                        if (Model.ScoreComponents.FirstOrDefault(x => x.Label.Equals(Model.Match.Home.ScoreComponents[i].Label)).DisplayComponent)
                        {
                            MyLabel HomeComponentLabel = new MyLabel
                            {
                                Style = CustomStyles.MyLabelStyle,
                                Text = Model.Match.Home.ScoreComponents[i].Label == null ? "" : Model.Match.Home.ScoreComponents[i].Label.ToString()
                            };
                            ContentView HomeComponentLabelContentView = new ContentView
                            {
                                Content = HomeComponentLabel,
                                Padding = new Thickness(10, 5),
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill
                            };
                            MyEntry HomeComponentEntry = new MyEntry
                            {
                                Style = CustomStyles.MyEntryStyle,
                                Keyboard = Keyboard.Numeric,
                                IsEnabled = CanEdit,
                                bgColor = Color.White,
                                Text = Model.Match.Home.ScoreComponents[i].Value.HasValue ? Model.Match.Home.ScoreComponents[i].Value.ToString() : ""
                            };
                            // The same result lock as the other entries applies; the entry already
                            // starts disabled when CanEdit is false.
                            if (Model.Match.Result == MatchResult.Void || Model.Match.Result == MatchResult.Abandoned || Model.Match.Result == MatchResult.WalkoverHome || Model.Match.Result == MatchResult.WalkoverAway || Model.Match.Result == MatchResult.InvoluntaryWalkover)
                            {
                                HomeComponentEntry.IsEnabled = false;
                            }
                            // The wrapper around the entry is also disabled when CanEdit is false.
                            ContentView HomeComponentEntryContentView = new ContentView
                            {
                                Content = HomeComponentEntry,
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                Padding = 10,
                                IsEnabled = CanEdit
                            };
                            BoxView HomeComponentSpacer = new BoxView
                            {
                                HeightRequest = 10,
                                BackgroundColor = Color.Transparent
                            };
                            // Row definitions are added only here, three for each displayed home
                            // component: two sized to content, then a fixed 10 units. The away
                            // loop adds none and reuses the same row numbers.
                            ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Auto) });
                            ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                            ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
                            ScoreComponentsGridLayout.Children.Add(HomeComponentLabelContentView, OneZeroHomeAwayTeamIndex[0], homeRowIndex++);
                            ScoreComponentsGridLayout.Children.Add(HomeComponentEntryContentView, OneZeroHomeAwayTeamIndex[0], homeRowIndex++);
                            ScoreComponentsGridLayout.Children.Add(HomeComponentSpacer, OneZeroHomeAwayTeamIndex[0], homeRowIndex++);
                        }
                    }
                }
                if (Model.Match.Away.ScoreComponents != null && Model.Match.Away.ScoreComponents.Count > 0)
                {
                    int awayRowIndex = 0;
                    for (int i = 0; i < Model.Match.Away.ScoreComponents.Count; i++)
                    {
                        // Away components use the same lookup and DisplayComponent test. They are
                        // placed in the away column starting again at row 0, so the nth displayed
                        // away component lines up with the nth displayed home one.
                        if (Model.ScoreComponents.FirstOrDefault(x => x.Label.Equals(Model.Match.Away.ScoreComponents[i].Label)).DisplayComponent)
                        {
                            MyLabel AwayComponentLabel = new MyLabel
                            {
                                Style = CustomStyles.MyLabelStyle,
                                Text = Model.Match.Away.ScoreComponents[i].Label == null ? "" : Model.Match.Away.ScoreComponents[i].Label.ToString()
                            };
                            ContentView AwayComponentLabelContentView = new ContentView
                            {
                                Content = AwayComponentLabel,
                                Padding = new Thickness(10, 5),
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill
                            };
                            MyEntry AwayComponentEntry = new MyEntry
                            {
                                Style = CustomStyles.MyEntryStyle,
                                Keyboard = Keyboard.Numeric,
                                IsEnabled = CanEdit,
                                bgColor = Color.White,
                                Text = Model.Match.Away.ScoreComponents[i].Value.HasValue ? Model.Match.Away.ScoreComponents[i].Value.ToString() : ""
                            };
                            if (Model.Match.Result == MatchResult.Void || Model.Match.Result == MatchResult.Abandoned || Model.Match.Result == MatchResult.WalkoverHome || Model.Match.Result == MatchResult.WalkoverAway || Model.Match.Result == MatchResult.InvoluntaryWalkover)
                            {
                                AwayComponentEntry.IsEnabled = false;
                            }
                            ContentView AwayComponentEntryContentView = new ContentView
                            {
                                Content = AwayComponentEntry,
                                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                Padding = 10,
                                IsEnabled = CanEdit
                            };
                            BoxView AwayComponentSpacer = new BoxView
                            {
                                HeightRequest = 10,
                                BackgroundColor = Color.Transparent
                            };
                            ScoreComponentsGridLayout.Children.Add(AwayComponentLabelContentView, OneZeroHomeAwayTeamIndex[1], awayRowIndex++);
                            ScoreComponentsGridLayout.Children.Add(AwayComponentEntryContentView, OneZeroHomeAwayTeamIndex[1], awayRowIndex++);
                            ScoreComponentsGridLayout.Children.Add(AwayComponentSpacer, OneZeroHomeAwayTeamIndex[1], awayRowIndex++);
                        }
                    }
                }

                var ScoreComponents = new StackLayout
                {
                    Children =
                    {
                        ScoreComponentsGridLayout
                    },
                    Spacing = 0,
                    Padding = 0,
                    Margin = new Thickness(10, 0, 10, 0)
                };
                #endregion

                #region PaymentPicker
                var paymentSection = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Spacing = 10,
                    Padding = 10,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        paymentHeaderLabel,
                        teamPaymentPicker
                    },
                };

                teamPaymentPicker.ItemSelected += TeamPaymentPicker_ItemSelected;

                Frame paymentFrame = new Frame()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    OutlineColor = CustomColors.CustomGrayBackgroundHex,
                    HasShadow = false,
                    Padding = 0,
                    CornerRadius = 5,
                    Content = paymentSection
                };

                StackLayout payment = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10, 10, 10, 0),
                    IsVisible = false,
                    Children =
                    {
                        paymentFrame
                    }
                };

                // The payment section appears only when MatchPayments exists, its fixture pay gate
                // is on, the amount is present and non-zero, and there is a current member id.
                if (Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.MatchPayments.Amount.IsNotNull() && Model.MatchPayments.Amount != 0 && Model.CurrentMemberId.IsNotNullOrEmpty())
                {
                    payment.IsVisible = true;
                    FixturePaymentParticipantRules isHomeOrBoth = Model.MatchPayments.FixturePaymentParticipantRule;
                    // The header depends on the participant rule. HomeParticipantOnly gives "All
                    // participant payments need to be made before results can be entered." and
                    // Both gives "Match payment need to be made…". Any other rule leaves only the
                    // shared ending.
                    if (isHomeOrBoth == FixturePaymentParticipantRules.HomeParticipantOnly)
                    {
                        paymentHeaderLabel.Text = "All participant payments";
                    }
                    else if (isHomeOrBoth == FixturePaymentParticipantRules.Both)
                    {
                        paymentHeaderLabel.Text = "Match payment";
                    }

                    paymentHeaderLabel.Text += " need to be made before results can be entered.";

                    var paymentItems = new List<ListData>();

                    // Each item's value is the first member id of that side. The item is disabled
                    // once that side's payment is recorded as received; a missing FixturePayment
                    // or side payment leaves it enabled.
                    paymentItems.Add(new ListData
                    {
                        Title = "Pay on behalf of " + Model.HomeName,
                        Value = Model.Match.Home.Members[0],
                        Disable = Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.HomePayment.IsNotNull() ? Model.Match.FixturePayment.HomePayment.IsPaymentReceived : false,
                    });
                    paymentItems.Add(new ListData
                    {
                        Title = "Pay on behalf of " + Model.AwayName,
                        Value = Model.Match.Away.Members[0],
                        Disable = Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.AwayPayment.IsNotNull() ? Model.Match.FixturePayment.AwayPayment.IsPaymentReceived : false,
                    });
                    teamPaymentPicker.ItemSource(paymentItems);
                }

                // The name ticks check only the pay gate and the received status. They can
                // therefore show even when the section above stays hidden, for example when the
                // amount is zero.
                homePaymentImage.IsVisible = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.HomePayment.IsNotNull() ? Model.Match.FixturePayment.HomePayment.IsPaymentReceived : false;
                awayPaymentImage.IsVisible = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.AwayPayment.IsNotNull() ? Model.Match.FixturePayment.AwayPayment.IsPaymentReceived : false;

                #endregion

                // The suspension cards are ordered by HomeParticipantIsHomeTeam: the home team's
                // card first when it is true, and the away team's card first otherwise.
                var HomeScoreLayout = new StackLayout { Padding = 0, Spacing = 0 };
                if (HomeParticipantIsHomeTeam)
                {
                    HomeScoreLayout.Children.Add(HomeTeamHandicapRecord);
                    HomeScoreLayout.Children.Add(AwayTeamHandicapRecord);
                }
                else
                {
                    HomeScoreLayout.Children.Add(AwayTeamHandicapRecord);
                    HomeScoreLayout.Children.Add(HomeTeamHandicapRecord);
                }

                // Top-to-bottom order of the main body: payment, match details, players heading,
                // result, sub-match, MRU, MRU value, manual score, score components, DL row,
                // suspensions header, suspension cards, then notes.
                var StackLayoutStepTwo = new StackLayout
                {
                    Children =
                    {
                        payment,
                        MatchDetailsOuterStkLayout,
                        ResultFromGrid,
                        SelectWinnerFrame,
                        SubMatchStackLayout,
                        HomeScoreLayoutAndMRUGridStackLayout,
                        HomeScoreLayoutAndMRUValueGridStackLayout,
                        ScoreGridLayoutAndStackLayout,
                        ScoreComponents,
                        DLCalculationLabelsStackLayout,
                        InningsLabelGrid,
                        HomeScoreLayout,
                        Grid1Frame
                    },
                    Spacing = 10,
                    Padding = 0
                };

                #region Save and Cancel
                var ButtonGrid1 = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    },
                    ColumnSpacing = 20,
                    Padding = 10
                };

                // Save is shown to users who can edit either the date or the result. It does not
                // depend on CanEdit.
                var SaveBtn = new MyButton()
                {
                    Text = "Save",
                    Style = CustomStyles.SaveButtonStyle,
                    IsVisible = Model.CurrentUserCanEditDate || Model.CurrentUserCanEditResult,
                };

                SaveBtn.Clicked += SaveButton_Clicked;

                CancelButton = new MyButton()
                {
                    Text = "Cancel",
                    Style = CustomStyles.CancelButtonStyle
                };
                CancelButton.Clicked += CancelButton_Clicked;
                // From the team hub, the row becomes three columns in a 1:2:1 ratio, with Save
                // alone in the wider middle column and no Cancel. Otherwise Save and Cancel split
                // two equal columns.
                if (isFromTeamHub)
                {
                    ButtonGrid1.ColumnDefinitions.Clear();
                    ButtonGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ButtonGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                    ButtonGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    ButtonGrid1.Children.Add(SaveBtn, 1, 0);
                }
                else
                {
                    ButtonGrid1.Children.Add(SaveBtn, 0, 0);
                    ButtonGrid1.Children.Add(CancelButton, 1, 0);
                }
                #endregion

                // The notes editor accepts input only when CanEdit is true.
                NotesEditor.IsEnabled = CanEdit;
                var Grid1Inner = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                    },
                };
                // A players record view is added below the main body when IsNotNullAndEmpty holds
                // for either the home or the away players. It is built with the same column
                // indexes as the rest of the screen.
                if (Model.HomePlayers.IsNotNullAndEmpty() || Model.AwayPlayers.IsNotNullAndEmpty())
                {
                    Grid1Inner.Children.Add(new PlayersRecordSubView(Model, OneZeroHomeAwayTeamIndex, TwoZeroHomeTeamTeamIndex, HomeParticipantIsHomeTeam));
                }

                // With a stored match card URL, the button keeps its visibility and is relabelled
                // according to CanEdit. Without one, it is visible only to editors.
                if (Model.Match.MatchCardAttachment != null && Model.Match.MatchCardAttachment.Url.IsNotNullOrEmpty())
                {
                    if (CanEdit)
                    {
                        uploadMatchCardButton.Text = "Actions";
                    }
                    else
                    {
                        uploadMatchCardButton.Text = "View match card";
                    }
                }
                else
                {
                    uploadMatchCardButton.IsVisible = CanEdit;
                }

                // Body order: main content, players records, then the button row.
                var StackLayoutInner = new StackLayout
                {
                    Children =
                    {
                        StackLayoutStepTwo,
                        Grid1Inner,
                        ButtonGrid1,
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Padding = 0,
                };

                ContentView GradientContentView = new ContentView
                {
                };

                var pageStackLayout = new StackLayout()
                {
                    Children =
                    {
                        ScreenHeadingstk,
                        StackLayoutInner,
                    },
                    Spacing = 0,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The heading row sits above the body inside GradientContentView, which is wrapped
                // in a white stack and becomes this view's content.
                GradientContentView.Content = pageStackLayout;
                GradientContentView.VerticalOptions = LayoutOptions.FillAndExpand;

                var results = new StackLayout()
                {
                    Children =
                    {
                        GradientContentView
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White,
                };

                Content = results;

                // When the view is opened from the team hub, OnAppearing runs here, after Content
                // has been set.
                if (isFromTeamHub)
                {
                    OnAppearing();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ExceptionHelper.CommanException and not rethrown,
                // so the caller still receives a view object.
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion
    }
}
