/*
 * Builds a card for a single fixture between two participants, showing home and away names with
 * icons, an optional score row and, in some cases, an "ENTER RESULT" button. The constructor
 * copies its arguments into fields and properties, then builds three grids (home, away, score) and
 * stacks them as the view's content. The home and away grids get a light-blue background when the
 * item's MatchResult favours that side or marks it with " W/O". When the button is pressed, the
 * tap handler checks subscription state and may raise ShowSubscriptionUpgradePopup for the hosting
 * page to handle.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix
{
    public class FixtureSubView : ContentView
    {
        /// <summary>
        /// Season state copied from the constructor; IsCurrentSeason, together with the inprogress
        /// argument, decides whether the result-entry column and button are added.
        /// </summary>
        bool IsCurrentSeason,IsFinished,IsProgress;
        public string HeaderText
        {
            get;
            set;
        }
        public string gamesHeaderText
        {
            get;
            set;
        }
        string LeagueId
        {
            set;
            get;
        }
        int DivisionTab
        {
            set;
            get;
        }
        string DivisionId
        {
            set;
            get;
        }
        string Season
        {
            set;
            get;
        }
        int Numberofmru
        {
            set;
            get;
        }
        bool Winninghasmorepoints
        {
            set;
            get;
        }
        /// <summary>
        /// The fixture passed to the constructor; the tap handler reads its IsTeamMatch flag for
        /// the free score-entry check.
        /// </summary>
        private DivisionParticipantView data
        {
            get;
            set;
        }
        public bool IsDrawAllowed { get; set; }
        public bool IsWalkOverAllowed { get; set; }
        private SharedActivityListItem SharedItem { get; set; }
        /// <summary>
        /// Raised with true from the tap handler when neither a user or community subscription nor
        /// free team score entry covers this match; nothing is raised when no handler is attached.
        /// </summary>
        public event EventHandler<bool> ShowSubscriptionUpgradePopup;
        public bool LockFixtureDates { get; set; }
        public bool RecordPlayers { get; set; }
        public int PlayerPerTeam { get; set; }
        public bool IsSingleMRUSport { get; set; }
        /// <summary>
        /// Every layout decision is made here, once, from the item's MatchResult, Score and
        /// CurrentUserCanEditMatch together with the flags passed in, so the card does not update
        /// if item changes later.
        /// </summary>
        public FixtureSubView(DivisionParticipantView item, bool isAdmin, string leagueId, int divisionTab, string divisionId, string season, int numberofmru, bool winninghasmorepoints, bool isDrawAllowed, bool isWalkOverAllowed, bool isCurrentSeason, bool inprogress, bool isFinished, SharedActivityListItem shareItem,bool _recordPlayers,int _playerPerTeam,bool _IsSingleMRUSport, bool _LockFixtureDates)
        {
            this.data = item;
            this.LeagueId = leagueId;
            this.DivisionTab = divisionTab;
            this.DivisionId = divisionId;
            this.Season = season;
            this.Numberofmru = numberofmru;
            this.Winninghasmorepoints = winninghasmorepoints;
            this.IsCurrentSeason = isCurrentSeason;
            this.IsFinished = isFinished;
            this.IsProgress = IsFinished;
            this.IsDrawAllowed = isDrawAllowed;
            this.IsWalkOverAllowed = isWalkOverAllowed;
            SharedItem = shareItem;
            PlayerPerTeam = _playerPerTeam;
            RecordPlayers = _recordPlayers;
            IsSingleMRUSport = _IsSingleMRUSport;
            LockFixtureDates = _LockFixtureDates;
            // A home win and the AWalkoverBHa result both highlight the home grid, but only the
            // walkover appends " W/O" to the home name.
            bool walkoverHome = item.MatchResult == MatchResult.AWalkoverBHa;
            // Columns are an icon slot of MyGridIconSize, a fixed 5-unit gap and a star column
            // that takes the remaining width for the name; the away and score grids reuse this
            // layout so their icons and text line up.
            var homeGrid = new Grid
            {
                ColumnDefinitions ={
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                Padding = 5,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = ((item.MatchResult == MatchResult.Home || walkoverHome) ? CustomColors.CustomLightBlueHex : Color.Transparent)
            };

            var poweredLabel = new MyLabelWithUnderLine
            {
                Style = CustomStyles.MyLabelStyle,
                Text = walkoverHome ? item.ParticipantOneName + " W/O" : item.ParticipantOneName
            };
            var poweredImage = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.HomeIconImageSource,
                HeightRequest = CustomStyles.MyGridIconSize,
            };
            homeGrid.Children.Add(poweredImage, 0, 0);
            homeGrid.Children.Add(poweredLabel, 2, 0);

            // Mirrors the home side: an Away result or the HomeTeam result highlights the away
            // grid, and only HomeTeam adds " W/O" to the away name.
            bool walkoverAway = item.MatchResult == MatchResult.HomeTeam;
            var awayGrid = new Grid
            {
                ColumnDefinitions ={
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                Padding = 5,
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = ((item.MatchResult == MatchResult.Away || walkoverAway) ? CustomColors.CustomLightBlueHex : Color.Transparent)
            };

            var soundcloudLabel = new MyLabelWithUnderLine
            {
                Style = CustomStyles.MyLabelStyle,
                Text = walkoverAway ? item.ParticipantTwoName + " W/O" : item.ParticipantTwoName
            };
            var soundcloudImage = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.AwayIconImageSource,
                HeightRequest = CustomStyles.MyGridIconSize,
            };
            awayGrid.Children.Add(soundcloudImage, 0, 0);
            awayGrid.Children.Add(soundcloudLabel, 2, 0);

            // Has no background colour, and if Score is null or empty nothing is placed in it, so
            // only its padding shows under the teams.
            var scoreGrid = new Grid
            {
                ColumnDefinitions ={
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                Padding = 5,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            if (!string.IsNullOrEmpty(item.Score))
            {

                var matchscoreImage = new MyImage
                {
                    TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                    Source = CustomImages.SoundIconImageSource,
                    HeightRequest = CustomStyles.MyGridIconSize,
                };

                // Spaces become commas and one trailing comma is dropped, so "6-4 6-3 " is shown
                // as "6-4,6-3"; a double space such as "6-4  6-3" still gives "6-4,,6-3".
                var containmatchscore = item.Score.Replace(" ",",");
                // Only one trailing comma is removed, so a score ending in two spaces keeps a
                // comma at the end.
                if (containmatchscore.EndsWith(","))
                {
                    containmatchscore = containmatchscore.Substring(0, containmatchscore.Length - 1); 
                }
                var matchscoreLabel = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    Text = containmatchscore
                };
                scoreGrid.Children.Add(matchscoreImage, 0, 0);
                scoreGrid.Children.Add(matchscoreLabel, 2, 0);
            }

            // Two equal star columns split the row evenly between home (column 0) and away (column
            // 1), separated by FormBoxViewSize.
            var teamsGrid = new Grid
            {
                ColumnDefinitions ={
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },

                ColumnSpacing = CustomStyles.FormBoxViewSize,
            };

            teamsGrid.Children.Add(homeGrid, 0, 0);

            teamsGrid.Children.Add(awayGrid, 1, 0);
            // Cards built with a shared activity item never get the result-entry column or button,
            // whatever the admin or edit rights.
            if (SharedItem==null)
            {
                // Adds a fourth column of width PostedByDateTimeLabel so the button placed below
                // at column index 3 has its own slot and does not overlap the score text in the
                // star column.
                if (IsCurrentSeason && inprogress)
                {
                    if (isAdmin || item.CurrentUserCanEditMatch)
                    {
                        var coldefination = new ColumnDefinition { Width = new GridLength(CustomStyles.PostedByDateTimeLabel, GridUnitType.Absolute) };
                        scoreGrid.ColumnDefinitions.Add(coldefination);
                    }
                }
                // Uses the same condition as the column step above; the two must stay in sync, or
                // the button ends up in a column the grid does not define.
                if (IsCurrentSeason && inprogress)
                {
                    if (isAdmin || item.CurrentUserCanEditMatch)
                    {
                        var button = new MyButton()
                        {
                            Text = "ENTER RESULT",
                            TextColor = Color.White,
                            BackgroundColor = CustomColors.CustomGreenButtonHex,
                            BorderColor = CustomColors.CustomGreenButtonHex,
                            Style = CustomStyles.AdminButtonStyle,
                            WidthRequest = CustomStyles.PostedByDateTimeLabel
                        };
                        // Column 3 is the column added a few lines earlier under the same
                        // condition.
                        scoreGrid.Children.Add(button, 3, 0);
                        button.Clicked += MenuIconTGR_Tapped;
                    }
                }
            }
            // The teams row sits above the score row, both on a light-gray panel with
            // FormBoxViewSize spacing and padding, and a minimum height of 100.
            var stackview = new StackLayout
            {
                Children ={
                    teamsGrid, scoreGrid
                },
                Spacing = CustomStyles.FormBoxViewSize,
                Padding = CustomStyles.FormBoxViewSize,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                MinimumHeightRequest = 100
            };

            Content = stackview;
        }
        /// <summary>
        /// Handles the "ENTER RESULT" button; the popup is shown only when all three parts of the
        /// condition hold.
        /// </summary>
        void MenuIconTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Raises the popup when neither a user nor a community subscription is enabled,
                // the free team score entry check for data.IsTeamMatch returns false, and at least
                // one handler is attached. Any exception thrown while checking is caught here.
                if (!RenraRix.SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled && !RenraRix.SubscriptionHelper.IsEnableFreeTeamScoreEntry(data.IsTeamMatch) && ShowSubscriptionUpgradePopup != null)
                {
                    ShowSubscriptionUpgradePopup(this, true);
                }
            }
            catch (Exception e1)
            {
            }
        }
    }
}
