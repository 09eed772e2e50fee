/*
 * Builds a view that shows a match's per-player action values for the home and away teams, one
 * team panel at a time. It can also show a read-only team-sheet approval status with notes, and
 * approve and dispute buttons. The constructor builds the fixed layout and calls LoadData, which
 * fills the panels through GeneratePlayerDetailUI and GenerateStatusUI. Edited values live in
 * static dictionaries keyed by control ClassId: the unfocus and check handlers update them, and
 * CalculatePlayerScore and CalculateTeamSheetApproval copy them back into the records passed in.
 * The dictionaries are cleared by every constructor, so they only hold values from the most
 * recently built instance. Approve and dispute send the match state to
 * PlayerLeagueServices.SaveMatchStateDetails and show the reply.
 */
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// All layout sits in Content. The home panel is visible by default and the away panel hidden;
    /// ShowHomeTeamDetail and ShowAwayTeamDetail swap them.
    /// </summary>
    public class PlayersRecordSubView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Popup shown on the current page while SaveMatchStateDetails runs. It is created once and
        /// reused for every approve or dispute click.
        /// </summary>
        private LoadingView ProgressLoadingView = null;
        private MyLabel homeTeamNameLabel, awayTeamNameLabel, homePlayersHeaderNamelbl, awayPlayersHeaderNamelbl;
        private StackLayout homeTeamNameLabelSL, awayTeamNameLabelSL;
        private Grid teamHeaderNameGrid;
        /// <summary>
        /// Thin bars in row 1 of teamHeaderNameGrid, under the team names. The visible bar marks
        /// the team whose panel is shown, and both bars also accept taps.
        /// </summary>
        private readonly BoxView homeTeamActiveBox, awayTeamActiveBox;
        /// <summary>
        /// Replaced by the constructor's model argument; this initial instance is only a default
        /// until then.
        /// </summary>
        public MatchResultView Model = new MatchResultView();
        /// <summary>
        /// Per-team containers. The players detail holds player rows and the approval detail holds
        /// the status block from GenerateStatusUI; the away ones start hidden.
        /// </summary>
        private StackLayout homeTeamPlayersDetail, awayTeamPlayersDetail, homeApprovalDetail, awayApprovalDetail;
        /// <summary>
        /// Three equal columns: column 1 holds the "Players" header, leaving columns 0 and 2 for
        /// the approve and dispute buttons when LoadData adds them.
        /// </summary>
        private Grid homeTeamHeaderNameGrid, awayTeamHeaderNameGrid;

        /// <summary>
        /// Each button's ClassId, "Approved" or "Rejected", is sent as OpposingTS by
        /// ApproveButton_Clicked, which both buttons end up running.
        /// </summary>
        private MyButton approveButton, disputeButton;
        /// <summary>
        /// Static edit stores keyed by control ClassId. Player values use
        /// "playerId|actionName|variableType|playerType", for example
        /// "p7|Goals|Integer|HomePlayer". Approval values use "HomeApproval|notes" or
        /// "HomeApproval|status". Being static, they are shared across instances.
        /// </summary>
        public static Dictionary<string, string> playerStringStringValue = new Dictionary<string, string>();
        public static Dictionary<string, string> awayApprovalStringStringValue = new Dictionary<string, string>();
        public static Dictionary<string, string> homeAwayApprovalStringStringValue = new Dictionary<string, string>();
        /// <summary>
        /// Integer and bool counterparts of playerStringStringValue, with the same key format.
        /// </summary>
        public static Dictionary<string, int> playerStringIntValue = new Dictionary<string, int>();
        public static Dictionary<string, bool> playerStringBoolValue = new Dictionary<string, bool>();
        public List<PlayerRecord> HomePlayer;
        /// <summary>
        /// Column indices for the team headers: element 0 is the home team's column and element 1
        /// the away team's. For example, [1, 0] puts the home name on the right.
        /// </summary>
        private List<int> OneZeroHomeAwayTeamIndex { get; set; }
        private List<int> TwoZeroHomeTeamTeamIndex { get; set; }
        /// <summary>
        /// When false, the constructor opens on the away panel instead of the home panel.
        /// </summary>
        private bool HomeParticipantIsHomeTeam { get; set; }
        /// <summary>
        /// Builds the fixed layout, wires taps and buttons, resets the static stores, picks the
        /// starting panel, then fills rows through LoadData. The column index list needs at least
        /// two elements, or the indexing below throws outside any try.
        /// </summary>
        public PlayersRecordSubView(MatchResultView model,List<int> _oneZeroHomeAwayTeamIndex, List<int> _twoZeroHomeTeamTeamIndex, bool _homeParticipantIsHomeTeam)
        {
            // Created up front so ApproveButton_Clicked can show it without building it on each
            // click.
            ProgressLoadingView = new LoadingView("Loading");

            homeTeamNameLabel = new MyLabel { HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Style = CustomStyles.MyLabelStyle };
            awayTeamNameLabel = new MyLabel { HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Style = CustomStyles.MyLabelStyle };

            homePlayersHeaderNamelbl = new MyLabel { Style = CustomStyles.MatchCardHeaderTxtLabelStyle, Text = "Players" };
            awayPlayersHeaderNamelbl = new MyLabel { Style = CustomStyles.MatchCardHeaderTxtLabelStyle, Text = "Players" };

            homeTeamNameLabelSL = new StackLayout { Padding = 0, Spacing = 0 };
            awayTeamNameLabelSL = new StackLayout { Padding = 0, Spacing = 0 };

            // Two equal columns, one per team name. Row 0 sizes to the names and row 1 is 3 units
            // tall for the active bars.
            teamHeaderNameGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition {Height = new GridLength(3, GridUnitType.Absolute) },
                },
                Padding = new Thickness(5, 5, 5, 0)
            };

            // The home bar starts visible, matching the home panel being shown by default.
            homeTeamActiveBox = new BoxView { BackgroundColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex) };
            awayTeamActiveBox = new BoxView { BackgroundColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex), IsVisible = false };

            homeTeamPlayersDetail = new StackLayout { Spacing = 0, Padding = new Thickness(5, 0, 5, 0) };
            awayTeamPlayersDetail = new StackLayout { Spacing = 0, Padding = new Thickness(5, 0, 5, 0), IsVisible = false };

            homeApprovalDetail = new StackLayout { Spacing = 0, Padding = new Thickness(5, 0, 5, 0) };
            awayApprovalDetail = new StackLayout { Spacing = 0, Padding = new Thickness(5, 0, 5, 0), IsVisible = false };

            homeTeamHeaderNameGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = 0
            };
            awayTeamHeaderNameGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = 0,
                IsVisible = false,
            };

            // Height is 15 below the standard save-button height, with a fixed width of 90; the
            // dispute button below uses the same sizes.
            approveButton = new MyButton { Text = "Approve", Style = CustomStyles.SaveButtonStyleforTeam, HeightRequest = CustomStyles.SaveButtonHeight - 15, MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15, FontSize = CustomFonts.H2 };
            approveButton.BorderColor = CustomColors.IXVODEXGreenColorHex;
            approveButton.BackgroundColor = CustomColors.IXVODEXGreenColorHex;
            approveButton.TextColor = Color.White;
            approveButton.MinimumWidthRequest = 90;
            approveButton.WidthRequest = 90;
            approveButton.BorderRadius = 10;
            approveButton.CornerRadius = 10;
            approveButton.BorderWidth = 1;
            approveButton.Margin = 5;
            approveButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            approveButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            approveButton.ClassId = "Approved";

            disputeButton = new MyButton { Text = "Dispute", Style = CustomStyles.SaveButtonStyleforTeam, HeightRequest = CustomStyles.SaveButtonHeight - 15, MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15, FontSize = CustomFonts.H2 };
            disputeButton.BorderColor = CustomColors.DarkRedColor;
            disputeButton.BackgroundColor = CustomColors.DarkRedColor;
            disputeButton.TextColor = Color.White;
            disputeButton.MinimumWidthRequest = 90;
            disputeButton.WidthRequest = 90;
            disputeButton.BorderRadius = 10;
            disputeButton.CornerRadius = 10;
            disputeButton.BorderWidth = 1;
            disputeButton.Margin = 5;
            disputeButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            disputeButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            disputeButton.ClassId = "Rejected";

            // Reset the static stores so keys from an earlier instance don't mix with this match's
            // values. LoadData adds the keys again.
            playerStringStringValue = new Dictionary<string, string>();
            awayApprovalStringStringValue = new Dictionary<string, string>();
            homeAwayApprovalStringStringValue = new Dictionary<string, string>();
            playerStringIntValue = new Dictionary<string, int>();
            playerStringBoolValue = new Dictionary<string, bool>();

            Model = model;
            OneZeroHomeAwayTeamIndex = _oneZeroHomeAwayTeamIndex;
            TwoZeroHomeTeamTeamIndex = _twoZeroHomeTeamTeamIndex;
            HomeParticipantIsHomeTeam = _homeParticipantIsHomeTeam;
            HomePlayer = model.HomePlayers;
            homeTeamNameLabel.Text = model.HomeName;
            awayTeamNameLabel.Text = model.AwayName;

            homeTeamNameLabelSL.Children.Add(homeTeamNameLabel);
            awayTeamNameLabelSL.Children.Add(awayTeamNameLabel);

            // Place each name and bar in the column chosen for its team: row 0 holds names and row
            // 1 holds bars.
            teamHeaderNameGrid.Children.Add(homeTeamNameLabelSL, OneZeroHomeAwayTeamIndex[0], 0);
            teamHeaderNameGrid.Children.Add(awayTeamNameLabelSL, OneZeroHomeAwayTeamIndex[1], 0);

            teamHeaderNameGrid.Children.Add(homeTeamActiveBox, OneZeroHomeAwayTeamIndex[0], 1);
            teamHeaderNameGrid.Children.Add(awayTeamActiveBox, OneZeroHomeAwayTeamIndex[1], 1);

            approveButton.Clicked += ApproveButton_Clicked;
            disputeButton.Clicked += DisputeButton_Clicked;

            // Tapping a team's name or its bar shows that team's panel and hides the other.
            TapGestureRecognizer homeTeamTap = new TapGestureRecognizer();
            homeTeamTap.Tapped += (sender, e) =>
            {
                ShowHomeTeamDetail();
            };
            TapGestureRecognizer awayTeamTap = new TapGestureRecognizer();
            awayTeamTap.Tapped += (sender, e) =>
            {
                ShowAwayTeamDetail();
            };

            homeTeamNameLabelSL.GestureRecognizers.Add(homeTeamTap);
            homeTeamActiveBox.GestureRecognizers.Add(homeTeamTap);
            awayTeamNameLabelSL.GestureRecognizers.Add(awayTeamTap);
            awayTeamActiveBox.GestureRecognizers.Add(awayTeamTap);

            // The "Players" header goes in the middle column so the buttons can take columns 0 and
            // 2.
            homeTeamHeaderNameGrid.Children.Add(homePlayersHeaderNamelbl, 1, 0);
            awayTeamHeaderNameGrid.Children.Add(awayPlayersHeaderNamelbl, 1, 0);


            // Vertical order is the team names, then the home header, rows and approval, then the
            // away counterparts. Only one team's three parts are visible at a time.
            var playerRecordGrid = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children =
                {
                    teamHeaderNameGrid,
                    homeTeamHeaderNameGrid,
                    homeTeamPlayersDetail,
                    homeApprovalDetail,
                    awayTeamHeaderNameGrid,
                    awayTeamPlayersDetail,
                    awayApprovalDetail,
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Wraps the stack in an inner ContentView that fills this view.
            Content = new Xamarin.Forms.ContentView { Content = playerRecordGrid, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            // Switch panels before rows exist. Rows are later added into containers whose
            // visibility is already set, so no second switch is needed.
            if (!HomeParticipantIsHomeTeam)
            {
                ShowAwayTeamDetail();
            }
            // Rows are filled last, once every container they go into exists.
            LoadData();
        }
        /// <summary>
        /// Builds player rows for each non-empty list, then approval blocks and buttons depending
        /// on the model's flags. An exception stops the remaining steps, and whatever was already
        /// built stays on screen.
        /// </summary>
        private void LoadData()
        {
            try
            {
                if (Model.HomePlayers.IsNotNullAndEmpty())
                {
                    GeneratePlayerDetailUI(PlayerTypeEnum.HomePlayer, Model.HomePlayers);
                }
                if (Model.AwayPlayers.IsNotNullAndEmpty())
                {
                    GeneratePlayerDetailUI(PlayerTypeEnum.AwayPlayer, Model.AwayPlayers);
                }
                // Reserve lists are processed too, which records their values in the static stores
                // under the HomeReserve and AwayReserve types.
                if (Model.HomeReserves.IsNotNullAndEmpty())
                {
                    GeneratePlayerDetailUI(PlayerTypeEnum.HomeReserve, Model.HomeReserves);
                }
                if (Model.AwayReserves.IsNotNullAndEmpty())
                {
                    GeneratePlayerDetailUI(PlayerTypeEnum.AwayReserve, Model.AwayReserves);
                }
                // The home team's approval block is built for IsAwayCaptainOrTm and the away
                // team's for IsHomeCaptainOrTm. Each therefore appears in the panel of the other
                // team, and both also need CanApprove.
                if (Model.IsAwayCaptainOrTm && Model.CanApprove)
                {
                    GenerateStatusUI(Model.HomeApproval, PlayerTypeEnum.HomeApproval);
                }
                if (Model.IsHomeCaptainOrTm && Model.CanApprove)
                {
                    GenerateStatusUI(Model.AwayApproval, PlayerTypeEnum.AwayApproval);
                }
                // Buttons go into the header of the other team's panel, in columns 0 and 2. They
                // are added only when MatchResultStateDetails exists and EnableApproveTeamSheet is
                // set.
                if (Model.IsAwayCaptainOrTm && Model.MatchResultStateDetails.IsNotNull() && Model.MatchResultStateDetails.EnableApproveTeamSheet)
                {
                    homeTeamHeaderNameGrid.Children.Add(approveButton, 0, 0);
                    homeTeamHeaderNameGrid.Children.Add(disputeButton, 2, 0);
                }
                if (Model.IsHomeCaptainOrTm && Model.MatchResultStateDetails.IsNotNull() && Model.MatchResultStateDetails.EnableApproveTeamSheet)
                {
                    awayTeamHeaderNameGrid.Children.Add(approveButton, 0, 0);
                    awayTeamHeaderNameGrid.Children.Add(disputeButton, 2, 0);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// For each player, builds a tappable name row and a hidden, horizontally scrolling card
        /// with one column per action from Model.PlayerActions that the player has a result for.
        /// Each value control is seeded from the result and recorded in the matching static store
        /// under its ClassId, so the handlers and CalculatePlayerScore can find it.
        /// </summary>
        public void GeneratePlayerDetailUI(PlayerTypeEnum playerTypeEnum, List<PlayerRecord> players)
        {
            try
            {
                foreach (var player in players)
                {
                    // Next free column in ActionsScoresGrid. It advances only when an action is
                    // shown, so skipped actions leave no gap.
                    int playerScoreCounter = 0;

                    MyLabel playerNameLabel = new MyLabel { Text = player.Player.Name, Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout playerNameStackLayout = new StackLayout
                    {
                        Padding = 0,
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            playerNameLabel
                        }
                    };

                    // The up arrow means collapsed; the tap handler swaps it to the down arrow
                    // when the card opens.
                    MyImage PlayerExpandCollapseImage = new MyImage
                    {
                        Source = CustomImages.UpArrowImageSource,
                        HorizontalOptions = LayoutOptions.End
                    };

                    // Columns are a 5-unit margin, the name (star), a zero-width column, 20 units
                    // for the arrow, and a 5-unit margin. The row is RoundButtonHeight + 5 tall.
                    var playerPanel = new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition() {Width = new GridLength(5, GridUnitType.Absolute)},
                            new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition() {Width = new GridLength(0, GridUnitType.Absolute)},
                            new ColumnDefinition() {Width = new GridLength(20, GridUnitType.Absolute)},
                            new ColumnDefinition() {Width = new GridLength(5, GridUnitType.Absolute)},
                        },
                        RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength(CustomStyles.RoundButtonHeight+5, GridUnitType.Absolute) },
                        },
                        BackgroundColor = CustomColors.CalenderDaySelectedBackgroundGrayColor
                    };

                    Grid ActionsScoresGrid = new Grid
                    {
                        Padding = 0,
                        BackgroundColor = Color.White,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    // The card's content scrolls horizontally, so many action columns stay
                    // reachable on a narrow screen.
                    ScrollView ActionsScoresGridScrollView = new ScrollView();

                    StackLayout ActionsScoresGridScrollViewHorizontalStackLayout = new StackLayout
                    {
                        Spacing = 0,
                        Padding = 0,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    ActionsScoresGridScrollViewHorizontalStackLayout.Children.Add(ActionsScoresGrid);

                    ActionsScoresGridScrollView.Content = ActionsScoresGridScrollViewHorizontalStackLayout;

                    ActionsScoresGridScrollView.HorizontalOptions = LayoutOptions.FillAndExpand;
                    ActionsScoresGridScrollView.Orientation = ScrollOrientation.Horizontal;
                    ActionsScoresGridScrollView.BackgroundColor = Color.White;


                    CustomFrameBorder frmPlayerScore = new CustomFrameBorder
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = ActionsScoresGridScrollView,
                        BorderWidth = 1,
                        Radius = 10,
                        BorderColor = Color.Black,
                        BackgroundColor = Color.White
                    };

                    // The wrapper starts hidden; the tap handler toggles it together with the
                    // frame inside it.
                    StackLayout frmPlayerScoreSL = new StackLayout
                    {
                        Padding = 0,
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =  { frmPlayerScore},
                        BackgroundColor = CustomColors.CalenderDaySelectedBackgroundGrayColor,
                        IsVisible = false
                    };

                    // Iterates the model's action list, not the player's results. Column order
                    // therefore follows Model.PlayerActions, and a result whose name matches no
                    // action gets no column.
                    if (Model.PlayerActions.IsNotNullAndEmpty())
                    {
                        foreach (var action in Model.PlayerActions)
                        {

                            // Takes the first result with the same ActionName; a player with none
                            // for this action gets no column for it. A null PlayerActionResults
                            // makes this throw, and the outer catch ends the whole method.
                            var results = player.PlayerActionResults.FirstOrDefault(x => x.ActionName == action.ActionName);

                            if (results != null)
                            {
                                MyLabel PlayerActionNameLabel = new MyLabel { Text = action.ActionName, Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };

                                // Row 0 holds the action name and row 1 the value control.
                                var PlayerActionLabelAndScoreGrid = new Grid
                                {
                                    RowDefinitions =
                                    {
                                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto) },
                                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
                                    },
                                    Padding = 5
                                };
                                PlayerActionLabelAndScoreGrid.Children.Add(PlayerActionNameLabel, 0, 0);

                                // Each branch adds a control whose ClassId is the same key that
                                // CalculatePlayerScore rebuilds, and stores the result's value
                                // under it. An existing key is overwritten rather than added
                                // twice, so building the same rows again keeps one entry. A type
                                // outside these three cases shows only the name label.
                                switch (action.VariableType)
                                {

                                    case VariableType.String:
                                        // String edits reach the store only on Unfocused, through
                                        // ActionStringEntry_Unfocused.
                                        MyEntry PlayerActionStringValueEntry = new MyEntry
                                        {
                                            Style = CustomStyles.MyEntryStyle,
                                            Text = results.StringValue,
                                            WidthRequest = 60,
                                            MinimumWidthRequest = 60,
                                            ClassId = player.Player.Id + "|" + action.ActionName + "|" + action.VariableType.ToString() + "|" + playerTypeEnum
                                        };
                                        PlayerActionStringValueEntry.Unfocused += ActionStringEntry_Unfocused;
                                        PlayerActionLabelAndScoreGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        PlayerActionLabelAndScoreGrid.Children.Add(PlayerActionStringValueEntry, 0, 1);
                                        if (playerStringStringValue.ContainsKey(PlayerActionStringValueEntry.ClassId))
                                        {
                                            playerStringStringValue[PlayerActionStringValueEntry.ClassId] = results.StringValue;
                                        }
                                        else
                                        {
                                            playerStringStringValue.Add(PlayerActionStringValueEntry.ClassId, results.StringValue);
                                        }
                                        break;
                                    case VariableType.Integer:
                                        // Numeric keyboard only. The Unfocused handler still
                                        // parses the text and ignores input that does not parse.
                                        MyEntry PlayerActionIntegerValueEntry = new MyEntry
                                        {
                                            Style = CustomStyles.MyEntryStyle,
                                            Text = results.IntValue.ToString(),
                                            Keyboard = Keyboard.Numeric,
                                            WidthRequest = 60,
                                            MinimumWidthRequest = 60,
                                            ClassId = player.Player.Id + "|" + action.ActionName + "|" + action.VariableType.ToString() + "|" + playerTypeEnum
                                        };
                                        PlayerActionIntegerValueEntry.Unfocused += ActionIntergerEntry_Unfocused;
                                        PlayerActionLabelAndScoreGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        PlayerActionLabelAndScoreGrid.Children.Add(PlayerActionIntegerValueEntry, 0, 1);
                                        if (playerStringIntValue.ContainsKey(PlayerActionIntegerValueEntry.ClassId))
                                        {
                                            playerStringIntValue[PlayerActionIntegerValueEntry.ClassId] = results.IntValue;
                                        }
                                        else
                                        {
                                            playerStringIntValue.Add(PlayerActionIntegerValueEntry.ClassId, results.IntValue);
                                        }
                                        break;
                                    case VariableType.Bool:
                                        // The checkbox reports changes immediately through
                                        // CheckedChanged rather than on unfocus.
                                        RenraRix.Controls.CheckBox playerActionBooleanValueCheckBox = new RenraRix.Controls.CheckBox
                                        {
                                            Style = CustomStyles.MyCheckBoxStyle,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            WidthRequest = 30,
                                            MinimumWidthRequest = 30,
                                            Checked = results.BoolValue,
                                            ClassId = player.Player.Id + "|" + action.ActionName + "|" + action.VariableType.ToString() + "|" + playerTypeEnum
                                        };
                                        playerActionBooleanValueCheckBox.CheckedChanged += CheckBox_CheckedChanged;
                                        if (playerStringBoolValue.ContainsKey(playerActionBooleanValueCheckBox.ClassId))
                                        {
                                            playerStringBoolValue[playerActionBooleanValueCheckBox.ClassId] = results.BoolValue;
                                        }
                                        else
                                        {
                                            playerStringBoolValue.Add(playerActionBooleanValueCheckBox.ClassId, results.BoolValue);
                                        }
                                        PlayerActionLabelAndScoreGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        PlayerActionLabelAndScoreGrid.Children.Add(playerActionBooleanValueCheckBox, 0, 1);
                                        break;
                                }
                                // One equal-width column per shown action: three matched actions
                                // give columns 0, 1 and 2.
                                ActionsScoresGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                ActionsScoresGrid.Children.Add(PlayerActionLabelAndScoreGrid, playerScoreCounter++, 0);
                            }
                        }
                    }
                    playerPanel.Children.Add(playerNameStackLayout, 1, 0);
                    playerPanel.Children.Add(PlayerExpandCollapseImage, 3, 0);

                    TapGestureRecognizer PlayerNameStackLayoutTapGestureRecognizer = new TapGestureRecognizer();
                    // Toggles the card's wrapper, the frame and the arrow together, keeping all
                    // three in step.
                    PlayerNameStackLayoutTapGestureRecognizer.Tapped += (sender, e) =>
                    {
                        if (frmPlayerScoreSL.IsVisible)
                        {
                            frmPlayerScoreSL.IsVisible = false;
                            frmPlayerScore.IsVisible = false;
                            PlayerExpandCollapseImage.Source = CustomImages.UpArrowImageSource;
                        }
                        else
                        {
                            frmPlayerScoreSL.IsVisible = true;
                            frmPlayerScore.IsVisible = true;
                            PlayerExpandCollapseImage.Source = CustomImages.DownArrowImageSource;
                        }
                    };

                    playerNameStackLayout.GestureRecognizers.Add(PlayerNameStackLayoutTapGestureRecognizer);
                    // The same recognizer is on the name stack and the whole row, so a tap
                    // anywhere on the row toggles the card.
                    playerPanel.GestureRecognizers.Add(PlayerNameStackLayoutTapGestureRecognizer);

                    // Each player adds three children in order: row, card, separator. Types other
                    // than HomePlayer and AwayPlayer match no case, so their rows are not placed
                    // in a container.
                    switch (playerTypeEnum)
                    {
                        case PlayerTypeEnum.HomePlayer:
                            homeTeamPlayersDetail.Children.Add(playerPanel);
                            homeTeamPlayersDetail.Children.Add(frmPlayerScoreSL);
                            homeTeamPlayersDetail.Children.Add(new SeparatorView());
                            break;
                        case PlayerTypeEnum.AwayPlayer:
                            awayTeamPlayersDetail.Children.Add(playerPanel);
                            awayTeamPlayersDetail.Children.Add(frmPlayerScoreSL);
                            awayTeamPlayersDetail.Children.Add(new SeparatorView());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Builds one team's approval block: a read-only status picker and a notes editor, with the
        /// "type|notes" and "type|status" entries seeded in homeAwayApprovalStringStringValue. The
        /// block is appended to the home or away approval container. The entries are added rather
        /// than overwritten, so a second call for the same type throws at the first Add and that
        /// call adds no block.
        /// </summary>
        public void GenerateStatusUI(TeamSheetApproval teamSheetApproval, PlayerTypeEnum playerTypeEnum)
        {
            try
            {
                // The label takes 1.5 parts of the width and the picker 1 part.
                var playerRecordGrid = new Grid
                {
                    ColumnDefinitions =
                        {
                            new ColumnDefinition() {Width = new GridLength(1.5, GridUnitType.Star)},
                            new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Star)}
                        },
                    Padding = 10,
                    ColumnSpacing = 5
                };

                StackLayout playerRecordGridSL = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Spacing = 0,
                    Children =
                    {
                       playerRecordGrid
                    }
                };

                MyLabel PlayerActionNameLabel = new MyLabel { Style = CustomStyles.GroupPlayTeamPlayStatusLabelStyle, Text = "Current Status:" };

                // The editor starts empty, showing the "Notes" placeholder, and is filled only when
                // the saved note is non-empty. The dictionary is seeded from teamSheetApproval.Note, not from the
                // editor text, until the editor first loses focus.
                MyEditor NotesEditor = new MyEditor
                {
                    Style = CustomStyles.MySmallEditorStyle,
                    Text = string.Empty,
                    Placeholder = "Notes",
                    BgColor = Color.White,
                    ClassId = playerTypeEnum.ToString() + "|notes"
                };

                // Stored before the editor text is set, so the store starts with the saved note,
                // which may be empty or null.
                homeAwayApprovalStringStringValue.Add(NotesEditor.ClassId, teamSheetApproval.Note);
                // Editor text replaces the stored note each time focus leaves, including when the
                // user clears it.
                NotesEditor.Unfocused += (sender, e) =>
                {
                    homeAwayApprovalStringStringValue[NotesEditor.ClassId] = NotesEditor.Text;
                };

                var NotesEditorGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = 10
                };
                NotesEditorGrid.Children.Add(NotesEditor);
                // Notes are hidden while the status is Pending and shown for any other status.
                Frame NotesFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                    HasShadow = false,
                    Padding = 0,
                    Margin = new Thickness(10, 0, 10, 0),
                    CornerRadius = 5,
                    Content = NotesEditorGrid,
                    IsVisible = teamSheetApproval.Status != TeamSheetApprovalStatus.Pending
                };

                // The picker is disabled, so the current status is displayed but cannot be
                // chosen here.
                CustomListPicker StatusPicker = new CustomListPicker("Select",
                              null,
                              Color.Black)
                {
                    IsEnabled = false,
                    ClassId = playerTypeEnum.ToString() + "|status"
                };
                // Status is stored as "0", "1" or "2" (Pending, Rejected, Approved). Any other
                // status is stored as an empty string, which CalculateTeamSheetApproval maps back
                // to Pending.
                homeAwayApprovalStringStringValue.Add(StatusPicker.ClassId, GetStatusEnumToStringValue(teamSheetApproval.Status));
                // Keeps the stored status and the notes visibility in step with the picker; value
                // "0" (Pending) hides the notes.
                StatusPicker.ItemSelected += (sender, e) =>
                {
                    if (StatusPicker.SelectedItem != null)
                    {
                        homeAwayApprovalStringStringValue[StatusPicker.ClassId] = StatusPicker.SelectedItem.Value;
                        NotesFrame.IsVisible = StatusPicker.SelectedItem.Value != "0";
                    }
                };

                var YesNoCollection = new List<ListData>();
                playerRecordGrid.Children.Add(PlayerActionNameLabel, 0, 0);
                playerRecordGrid.Children.Add(StatusPicker, 1, 0);

                // Values match GetStatusEnumToStringValue, so each entry carries the same code
                // that is stored for that status.
                YesNoCollection.Add(new ListData() { Title = TeamSheetApprovalStatus.Pending.ToString(), Value = "0" });
                YesNoCollection.Add(new ListData() { Title = TeamSheetApprovalStatus.Rejected.ToString(), Value = "1" });
                YesNoCollection.Add(new ListData() { Title = TeamSheetApprovalStatus.Approved.ToString(), Value = "2" });

                // The current status as a list item, used to preselect the picker. Its Title is
                // the enum name, like the titles of the entries above.
                ListData playerActionYesNoList = new ListData() { Title = teamSheetApproval.Status.ToString(), Value = GetStatusEnumToStringValue(teamSheetApproval.Status) };

                StatusPicker.ItemSource(YesNoCollection);
                StatusPicker.SetItemValue(playerActionYesNoList);

               
                playerRecordGridSL.Children.Add(NotesFrame);

                if (teamSheetApproval.Note.IsNotNullOrEmpty())
                {
                    NotesEditor.Text = teamSheetApproval.Note;
                }
                // HomeApproval goes to the home container; any other type, including AwayApproval,
                // goes to the away one.
                if (playerTypeEnum == PlayerTypeEnum.HomeApproval)
                {
                    homeApprovalDetail.Children.Add(playerRecordGridSL);
                }
                else
                {
                    awayApprovalDetail.Children.Add(playerRecordGridSL);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Copies the entry's text into playerStringStringValue when focus leaves and ignores
        /// entries whose ClassId is not a key. App.IsSaveStatsValueChange is set the first time a
        /// value differs from the stored one. Once true it is not re-evaluated, so an edit that
        /// later restores the original value leaves it true.
        /// </summary>
        public void ActionStringEntry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                MyEntry teamscoreEntry = (MyEntry)sender;
                if (playerStringStringValue.ContainsKey(teamscoreEntry.ClassId))
                {
                    if (!App.IsSaveStatsValueChange)
                    {
                        // For example, stored "A" and text "B" sets the flag true, while stored
                        // "A" and text "A" leaves it false.
                        App.IsSaveStatsValueChange = playerStringStringValue[teamscoreEntry.ClassId] != teamscoreEntry.Text ? true : false;
                    }
                    playerStringStringValue[teamscoreEntry.ClassId] = teamscoreEntry.Text;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Works like the string handler, but parses the text with Convert.ToInt32 for both the
        /// comparison and the store. Text that does not parse, such as an empty string or "3.5",
        /// throws; the catch then leaves both the flag and the stored value unchanged.
        /// </summary>
        public void ActionIntergerEntry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                MyEntry teamscoreEntry = (MyEntry)sender;
                if (playerStringIntValue.ContainsKey(teamscoreEntry.ClassId))
                {
                    if (!App.IsSaveStatsValueChange)
                    {
                        App.IsSaveStatsValueChange = playerStringIntValue[teamscoreEntry.ClassId] != Convert.ToInt32(teamscoreEntry.Text) ? true : false;
                    }
                    playerStringIntValue[teamscoreEntry.ClassId] = Convert.ToInt32(teamscoreEntry.Text);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on every check change: compares the new Checked state with the stored one, then
        /// stores it. For example, stored false and now checked sets App.IsSaveStatsValueChange to
        /// true.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs<bool> e)
        {
            try
            {
                RenraRix.Controls.CheckBox teamstatsCheckBox = (RenraRix.Controls.CheckBox)sender;
                if (playerStringBoolValue.ContainsKey(teamstatsCheckBox.ClassId))
                {
                    if (!App.IsSaveStatsValueChange)
                    {
                        App.IsSaveStatsValueChange = playerStringBoolValue[teamstatsCheckBox.ClassId] != teamstatsCheckBox.Checked;
                    }
                    playerStringBoolValue[teamstatsCheckBox.ClassId] = teamstatsCheckBox.Checked;
                }

            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// Writes edited values from the static stores into each player's PlayerActionResults,
        /// changing the list in place and returning it. Each key is rebuilt from the player Id,
        /// action name, the action's VariableType and playerTypeEnum, so playerTypeEnum must match
        /// the type used when the rows were generated.
        /// </summary>
        public List<PlayerRecord> CalculatePlayerScore(List<PlayerRecord> playerRecords, PlayerTypeEnum playerTypeEnum)
        {
            try
            {
                if (playerRecords.IsNotNullAndEmpty())
                {
                    for (int i = 0; i < playerRecords.Count(); i++)
                    {
                        for (int j = 0; j < playerRecords[i].PlayerActionResults.Count(); j++)
                        {
                            // The type is looked up in Model.PlayerActions by name. If no action
                            // has that name, FirstOrDefault returns null and the access throws;
                            // the outer catch then ends processing for every remaining result and
                            // player.
                            var variableType = Model.PlayerActions.FirstOrDefault(x => x.ActionName.Equals(playerRecords[i].PlayerActionResults[j].ActionName)).VariableType;
                            switch (variableType)
                            {
                                case VariableType.String:
                                    // Each lookup has its own try, so a missing key, such as an
                                    // action the player's card never showed, leaves just that
                                    // value as it was and the loop continues.
                                    try
                                    {
                                        playerRecords[i].PlayerActionResults[j].StringValue = playerStringStringValue[playerRecords[i].Player.Id + "|" + playerRecords[i].PlayerActionResults[j].ActionName + "|" + variableType.ToString() + "|" + playerTypeEnum];
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    break;
                                case VariableType.Integer:
                                    try
                                    {
                                        playerRecords[i].PlayerActionResults[j].IntValue = playerStringIntValue[playerRecords[i].Player.Id + "|" + playerRecords[i].PlayerActionResults[j].ActionName + "|" + variableType.ToString() + "|" + playerTypeEnum];
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    break;
                                case VariableType.Bool:
                                    try
                                    {
                                        playerRecords[i].PlayerActionResults[j].BoolValue = playerStringBoolValue[playerRecords[i].Player.Id + "|" + playerRecords[i].PlayerActionResults[j].ActionName + "|" + variableType.ToString() + "|" + playerTypeEnum];
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    break;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Returned even after an exception, possibly with only some values written.
            return playerRecords;
        }
        /// <summary>
        /// Copies the stored note and status for playerTypeEnum into teamSheetApproval in place and
        /// returns it. A null argument comes back unchanged. If GenerateStatusUI never ran for this
        /// type, the lookup throws on the missing key and the object comes back without changes.
        /// </summary>
        public TeamSheetApproval CalculateTeamSheetApproval(TeamSheetApproval teamSheetApproval, PlayerTypeEnum playerTypeEnum)
        {
            try
            {
                if (teamSheetApproval != null)
                {
                    teamSheetApproval.Note = homeAwayApprovalStringStringValue[playerTypeEnum.ToString() + "|notes"];
                    // The stored code is mapped back with GetStatusStringToEnumValue: "1" gives
                    // Rejected, and an unknown code gives Pending.
                    teamSheetApproval.Status = GetStatusStringToEnumValue(homeAwayApprovalStringStringValue[playerTypeEnum.ToString() + "|status"]);
                }
            }
            catch (Exception ex)
            {

            }
            return teamSheetApproval;
        }
        /// <summary>
        /// Encodes a status as its picker value: Pending "0", Rejected "1", Approved "2", anything
        /// else an empty string.
        /// </summary>
        private string GetStatusEnumToStringValue(TeamSheetApprovalStatus teamSheetApproval)
        {
            switch (teamSheetApproval)
            {
                case TeamSheetApprovalStatus.Pending:
                    return "0";
                case TeamSheetApprovalStatus.Rejected:
                    return "1";
                case TeamSheetApprovalStatus.Approved:
                    return "2";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Inverse of GetStatusEnumToStringValue; any string other than "0", "1" or "2" becomes
        /// Pending.
        /// </summary>
        private TeamSheetApprovalStatus GetStatusStringToEnumValue(string value)
        {
            switch (value)
            {
                case "0":
                    return TeamSheetApprovalStatus.Pending;
                case "1":
                    return TeamSheetApprovalStatus.Rejected;
                case "2":
                    return TeamSheetApprovalStatus.Approved;
                default:
                    return TeamSheetApprovalStatus.Pending;
            }
        }
        /// <summary>
        /// Sends the match state to SaveMatchStateDetails with the clicked button's ClassId as
        /// OpposingTS, showing the loading popup on the current page during the call, then displays
        /// the service reply. DisputeButton_Clicked also calls it with the dispute button as
        /// sender, which gives OpposingTS "Rejected".
        /// </summary>
        async void ApproveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                MyButton button =sender as MyButton;
                ActivityType activityType = ActivityType.NotSet;
                // Case-insensitive match, so "League" or "TOURNAMENT" maps to its enum value; any
                // other or empty value leaves NotSet.
                if (Model.ActivityType.IsNotNullOrEmpty())
                {
                    switch (Model.ActivityType.ToLower())
                    {
                        case "league":
                            activityType = ActivityType.League;
                            break;
                        case "tournament":
                            activityType = ActivityType.Tournament;
                            break;
                        case "ladder":
                            activityType = ActivityType.Ladder;
                            break;
                        default:
                            break;
                    }
                }

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                // MatchResultStateDetails may be null: the opposing team id then falls back to an
                // empty string and both membership flags to false.
                var response = await PlayerLeagueServices.SaveMatchStateDetails(new SaveMatchStateDetailInput()
                {
                    MatchId = Model.Match.Id,
                    OpposingTS = button.ClassId,
                    ActivityId = Model.ActivityId,
                    ActivityType = activityType,
                    OppositionTeamId = Model.MatchResultStateDetails.IsNotNull() ? Model.MatchResultStateDetails.OppositionTeamid : string.Empty,
                    IsHomeTeamMember = Model.MatchResultStateDetails.IsNotNull() ? Model.MatchResultStateDetails.IsHomeTeamMember : false,
                    IsAwayTeamMember = Model.MatchResultStateDetails.IsNotNull() ? Model.MatchResultStateDetails.IsAwayTeamMember : false,
                    Username = Helpers.Settings.UserName,
                    Id = Helpers.Settings.CurrentCommunityId.StripCollectionName()
                });
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // The service's reply text is shown as the alert message.
                await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", response, "OK");

            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }
        /// <summary>
        /// Asks for confirmation first and runs the approve handler, with this button as sender,
        /// only when the user picks Dispute. That handler is async void, so it is not awaited and
        /// deals with its own errors and popup.
        /// </summary>
        async void DisputeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var flag = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "By clicking dispute, you must now complete a play under protest form.", "Dispute", "Cancel");
                if (flag)
                {
                    ApproveButton_Clicked(sender, e);
                }

            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }

        }
        /// <summary>
        /// Hides every home part and shows every away part. The check on the away players container
        /// makes a repeated tap on the active team do nothing.
        /// </summary>
        private void ShowAwayTeamDetail()
        {
            if (!awayTeamPlayersDetail.IsVisible)
            {
                homeTeamHeaderNameGrid.IsVisible = false;
                homeTeamPlayersDetail.IsVisible = false;
                homeTeamActiveBox.IsVisible = false;
                homeApprovalDetail.IsVisible = false;

                awayTeamPlayersDetail.IsVisible = true;
                awayTeamActiveBox.IsVisible = true;
                awayApprovalDetail.IsVisible = true;
                awayTeamHeaderNameGrid.IsVisible = true;
            }
        }

        /// <summary>
        /// Mirror of ShowAwayTeamDetail for the home team, guarded by the home players container's
        /// visibility.
        /// </summary>
        private void ShowHomeTeamDetail()
        {
            if (!homeTeamPlayersDetail.IsVisible)
            {
                homeTeamHeaderNameGrid.IsVisible = true;
                homeTeamPlayersDetail.IsVisible = true;
                homeTeamActiveBox.IsVisible = true;
                homeApprovalDetail.IsVisible = true;

                awayTeamPlayersDetail.IsVisible = false;
                awayTeamActiveBox.IsVisible = false;
                awayApprovalDetail.IsVisible = false;
                awayTeamHeaderNameGrid.IsVisible = false;

            }
        }
    }
}
