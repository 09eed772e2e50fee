/*
 * Reads the score-component grid into home and away value lists, and lets the user add and remove
 * rows of suspension details for each team. ValidateForm walks the grid children at fixed
 * positions and converts each entry to a nullable integer. It appends one ScoreComponentValue per
 * row to HomeScoreComponents and AwayScoreComponents, and sets IsHomeAwayValueChange when a value
 * differs from Model.Match. The add handlers build a header row on the first tap, then add one
 * labelled row of three numeric entries per tap, with HomeTeamSuspentionCount or
 * AwayTeamSuspentionCount counting those rows. The remove handlers reverse this, dropping the
 * header along with the last row so that the next add rebuilds it.
 */
using System;
using Xamarin.Forms;
using System.Runtime.ExceptionServices;
using RenraRix.Common;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        /// <summary>
        /// Returns true when the grid walk finishes. Unparsable values never fail the form; they
        /// just stay null. Only an exception outside the per-value try blocks, such as a grid child
        /// that is not a ContentView wrapping the expected label or entry, is logged, reported
        /// through ErrorMessage and makes the result false.
        /// </summary>
        bool ValidateForm()
        {
            try
            {
                int MatchesWon = 0;
                int MatchesPlayed = 0;
                int RubbersWon = 0;
                int ManualScore = 0;
                int MatchesWonOld = 0;
                int MatchesPlayedOld = 0;
                int RubbersWonOld = 0;
                int ManualScoreOld = 0;

                // Stays empty when nothing is picked, so none of the outcome flags below can be
                // true.
                string result = "";
                if (WinnerTypePicker.SelectedItem != null)
                    result = WinnerTypePicker.SelectedItem.Value;

                // These are exact string comparisons, so the picker values must match HomeWinText,
                // AwayWinText and the literal outcome texts.
                bool isHomeTeamWin = result == HomeWinText;
                bool isAwayTeamWin = result == AwayWinText;
                bool isDraw = result == "Draw";

                bool isVoid = WinnerTypePicker.SelectedItem != null ? WinnerTypePicker.SelectedItem.Value == "Void" : false;

                bool isAbandoned = WinnerTypePicker.SelectedItem != null ? WinnerTypePicker.SelectedItem.Value == "Abandoned" : false;

                bool isInvoluntaryWalkover = WinnerTypePicker.SelectedItem != null ? WinnerTypePicker.SelectedItem.Value == "Involuntary Walkover" : false;
                
                // Only a home win, away win or draw reads the first participant's entries; for any
                // other outcome these counters remain 0.
                if (isHomeTeamWin || isAwayTeamWin || isDraw)
                {
                    // TryParse writes 0 when the text is null, empty or not an integer, so a bad
                    // entry leaves its counter at 0 instead of throwing.
                    Int32.TryParse(Participant1Entry.Text, out MatchesWon);
                    Int32.TryParse(Match1Entry.Text, out MatchesPlayed);
                    Int32.TryParse(Participant1RubbersEntry.Text, out RubbersWon);
                    Int32.TryParse(ManualScore1Entry.Text, out ManualScore);
                    Int32.TryParse(Participant1Entry.Text, out MatchesWonOld);
                    Int32.TryParse(Match1Entry.Text, out MatchesPlayedOld);
                    Int32.TryParse(Participant1RubbersEntry.Text, out RubbersWonOld);
                    Int32.TryParse(ManualScore1Entry.Text, out ManualScoreOld);
                }
                if (ScoreComponentsGridLayout.Children.Count > 0)
                {
                    int i = 0;
                    // The grid holds the home half first and the away half second, and each row
                    // takes three children: label, entry and one skipped child. With 12 children,
                    // k starts at 6 and the loop runs twice: home reads children 0,1 and 3,4, and
                    // away reads 6,7 and 9,10.
                    int k = ScoreComponentsGridLayout.Children.Count / 2;
                    for (int j = 0; j < ScoreComponentsGridLayout.Children.Count / 6; j++)
                    {
                        // Stays null when the entry is empty or not an integer.
                        int? component1Value = null;

                        var component1Label = (MyLabel)((ContentView)ScoreComponentsGridLayout.Children[i++]).Content;
                        var component1Entry = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[i++]).Content;
                        
                        try
                        {
                            // Once any value differs, the flag stays true and later rows skip this
                            // comparison. Convert.ToInt32 throws FormatException for empty or
                            // non-numeric text, which jumps to the empty catch and leaves the
                            // value null. A row index past the model's ScoreComponents also ends
                            // up there.
                            if (IsHomeAwayValueChange == false)
                            {
                                // Compares model position j with this row's entry, so grid rows
                                // must follow the same order as Model.Match.Home.ScoreComponents.
                                if (Model.Match.Home.ScoreComponents[j].Value != Convert.ToInt32(component1Entry.Text))
                                    IsHomeAwayValueChange = true;
                            }
                            if (!string.IsNullOrEmpty(component1Entry.Text))
                            {
                                component1Value = Convert.ToInt32(component1Entry.Text);
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // The row is appended even when its value is null, so each side gets one
                        // item per row, in grid order.
                        HomeScoreComponents.Add(new ScoreComponentValue() { Label = component1Label.Text, Value = component1Value });
                        // Skips the home row's third child so that i lands on the next row's
                        // label.
                        i++;

                        // Away labels and entries come from the second half of the children, at
                        // the same row offset as the home ones.
                        var component2Label = (MyLabel)((ContentView)ScoreComponentsGridLayout.Children[k++]).Content;
                        var component2Entry = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[k++]).Content;

                        int? component2Value = null;
                        try
                        {
                            if (IsHomeAwayValueChange == false)
                            {
                                // Same change check against the away side, at the same row index
                                // j.
                                if (Model.Match.Away.ScoreComponents[j].Value != Convert.ToInt32(component2Entry.Text))
                                    IsHomeAwayValueChange = true;                            
                            }
                            if (!string.IsNullOrEmpty(component2Entry.Text))
                            {
                                component2Value = Convert.ToInt32(component2Entry.Text);
                            }
                        }
                        catch (Exception)
                        {

                        }
                        AwayScoreComponents.Add(new ScoreComponentValue() { Label = component2Label.Text, Value = component2Value });
                        // Skips the away row's third child, keeping k aligned with the next away
                        // label.
                        k++;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Logs the failure first, then shows the generic error message.
                ExceptionHelper.CommanException(ex);
                MethodExtensions.ErrorMessage(null, null);
                return false;
            }
        }

        private void HomeTeamAddTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                HomeTeamExpandImage.IsVisible = true;
                // The arrow image doubles as the expanded or collapsed state, and the two sources
                // are compared through their string forms. When the panel is collapsed, this tap
                // expands it before adding a row.
                if (HomeTeamExpandImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                {
                    HomeTeamExpandImage.Source = CustomImages.UpArrowImageSource;
                    HomeTeamSuspensionDetailStackLayout.IsVisible = true;
                    HomeTeamSuspensionRemoveIcon.IsVisible = HomeTeamSuspensionDetailStackLayout.Children.Count > 0 ? true : false;
                }
                // Shown on each add, since this tap puts a row into the panel.
                HomeTeamSuspensionRemoveIcon.IsVisible = true;

                // A count of zero means the panel is empty, so the column header goes in first. It
                // stays at child 0 until the remove handler clears everything.
                if (HomeTeamSuspentionCount == 0)
                {

                    #region Header
                    var RemainingOver = new MyLabel()
                    {
                        Style = CustomStyles.TeamSuspensionMyLabelStyle,
                        Text = $"Overs left"
                    };
                    var HomeTeamRunsCountLabel = new MyLabel()
                    {
                        Style = CustomStyles.TeamSuspensionMyLabelStyle,
                        Text = $"Runs"
                    };

                    var HomeTeamWicketsCountLabel = new MyLabel()
                    {
                        Style = CustomStyles.TeamSuspensionMyLabelStyle,
                        Text = $"Wickets"
                    };
                    // Four equal columns matching the data rows. Column 0 is left empty so it sits
                    // above the Start/Stop label.
                    var TitleGridLayout = new Grid()
                    {
                        Padding = 0,
                        RowSpacing = 0,
                        ColumnSpacing = 5,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                        },
                        HeightRequest = CustomStyles.EntryHeight - 10,
                        MinimumHeightRequest = CustomStyles.EntryHeight - 10
                    };
                    TitleGridLayout.Children.Add(RemainingOver, 1, 0);
                    TitleGridLayout.Children.Add(HomeTeamRunsCountLabel, 2, 0);
                    TitleGridLayout.Children.Add(HomeTeamWicketsCountLabel, 3, 0);
                    var TitleStackLayout = new StackLayout()
                    {
                        Padding = new Thickness(0, 0, 5, 5),
                        Children = { TitleGridLayout }
                    };
                    HomeTeamSuspensionDetailStackLayout.Children.Add(TitleStackLayout);
                    #endregion
                }

                var StartStopLabel = new MyLabel()
                {
                    Style = CustomStyles.TeamSuspensionMyLabelStyle
                };
                // Rows alternate by count: the first tap (count 0) gives Stop, the second (count
                // 1) gives Start, the third gives Stop again.
                if (HomeTeamSuspentionCount % 2 == 0)
                {
                    StartStopLabel.Text = "Stop";
                }
                else
                {
                    StartStopLabel.Text = "Start";
                }

                // Each of the three numeric entries is editable only when CanEdit is true.
                var Entry1 = new MyEntry()
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = CanEdit
                };
                var Entry2 = new MyEntry()
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = CanEdit
                };
                var Entry3 = new MyEntry()
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = CanEdit
                };
                var stackLayout1 = new StackLayout()
                {
                    Padding = new Thickness(0, 0, 5, 5),
                    Children = {
                        new Grid()
                        {
                            Padding = 0,
                            RowSpacing = 0,
                            ColumnSpacing = 5,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                            },
                            Children={{StartStopLabel,0,0},{Entry1,1,0},{Entry2,2,0},{Entry3,3,0} }
                        }
                    }
                };
                HomeTeamSuspensionDetailStackLayout.Children.Add(stackLayout1);
                // The count now equals the number of data rows, so the panel holds count + 1
                // children, including the header.
                HomeTeamSuspentionCount++;
            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage(null, null);
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Mirrors the home handler for the away panel and AwayTeamSuspentionCount. Its catch only
        /// shows the error message and does not pass the exception to ExceptionHelper.
        /// </summary>
        private void AwayTeamAddTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                AwayTeamExpandImage.IsVisible = true;
                if (AwayTeamExpandImage.Source.ToString().Equals(CustomImages.DownArrowImageSource.ToString()))
                {
                    AwayTeamExpandImage.Source = CustomImages.UpArrowImageSource;
                    AwayTeamSuspensionDetailStackLayout.IsVisible = true;
                    AwayTeamSuspensionRemoveIcon.IsVisible = AwayTeamSuspensionDetailStackLayout.Children.Count > 0 ? true : false;
                }
                AwayTeamSuspensionRemoveIcon.IsVisible = true;

                if (AwayTeamSuspentionCount == 0)
                {

                    #region Header
                    var RemainingOver = new MyLabel()
                    {
                        Style = CustomStyles.TeamSuspensionMyLabelStyle,
                        Text = $"Overs left"
                    };
                    var HomeTeamRunsCountLabel = new MyLabel()
                    {
                        Style = CustomStyles.TeamSuspensionMyLabelStyle,
                        Text = $"Runs"
                    };

                    var HomeTeamWicketsCountLabel = new MyLabel()
                    {
                        Style = CustomStyles.TeamSuspensionMyLabelStyle,
                        Text = $"Wickets"
                    };
                    var TitleGridLayout = new Grid()
                    {
                        Padding = 0,
                        RowSpacing = 0,
                        ColumnSpacing = 5,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                        },
                        HeightRequest = CustomStyles.EntryHeight - 10,
                        MinimumHeightRequest = CustomStyles.EntryHeight - 10
                    };
                    TitleGridLayout.Children.Add(RemainingOver, 1, 0);
                    TitleGridLayout.Children.Add(HomeTeamRunsCountLabel, 2, 0);
                    TitleGridLayout.Children.Add(HomeTeamWicketsCountLabel, 3, 0);
                    var TitleStackLayout = new StackLayout()
                    {
                        Padding = new Thickness(0, 0, 5, 5),
                        Children = { TitleGridLayout }
                    };
                    AwayTeamSuspensionDetailStackLayout.Children.Add(TitleStackLayout);
                    #endregion
                }

                var StartStopLabel = new MyLabel()
                {
                    Style = CustomStyles.TeamSuspensionMyLabelStyle
                };
                if (AwayTeamSuspentionCount % 2 == 0)
                {
                    StartStopLabel.Text = "Stop";
                }
                else
                {
                    StartStopLabel.Text = "Start";
                }

                var Entry1 = new MyEntry()
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = CanEdit
                };
                var Entry2 = new MyEntry()
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = CanEdit
                };
                var Entry3 = new MyEntry()
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = CanEdit
                };
                var stackLayout1 = new StackLayout()
                {
                    Padding = new Thickness(0, 0, 5, 5),
                    Children = {
                        new Grid()
                        {
                            Padding = 0,
                            RowSpacing = 0,
                            ColumnSpacing = 5,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                            },
                            Children={{StartStopLabel,0,0},{Entry1,1,0},{Entry2,2,0},{Entry3,3,0} }
                        }
                    }
                };
                AwayTeamSuspensionDetailStackLayout.Children.Add(stackLayout1);
                AwayTeamSuspentionCount++;
            }
            catch (Exception)
            {
                MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Relies on the layout the add handler builds: a header at child 0 followed by the data
        /// rows.
        /// </summary>
        private void HomeTeamSuspensionRemoveTGR_Tapped(object sender, EventArgs e)
        {
            // Two children means the header plus a single row, so both go, both icons hide and the
            // count resets to 0. The next add then rebuilds the header and starts again at Stop.
            if (HomeTeamSuspensionDetailStackLayout.Children.Count == 2)
            {
                HomeTeamSuspensionDetailStackLayout.Children.Clear();
                HomeTeamSuspensionRemoveIcon.IsVisible = false;
                HomeTeamExpandImage.IsVisible = false;
                HomeTeamSuspentionCount = 0;
            }
            else
            {
                // With more rows, only the last one is removed, and the decrement keeps the
                // Start/Stop alternation in step. For example, removing the third row (count 3 to
                // 2) makes the next added row Stop again.
                HomeTeamSuspensionDetailStackLayout.Children.RemoveAt(HomeTeamSuspensionDetailStackLayout.Children.Count - 1);
                HomeTeamSuspentionCount--;
            }
        }

        /// <summary>
        /// Same removal rules, applied to the away panel and its count.
        /// </summary>
        private void AwayTeamSuspensionRemoveTGR_Tapped(object sender, EventArgs e)
        {
            if (AwayTeamSuspensionDetailStackLayout.Children.Count == 2)
            {
                AwayTeamSuspensionDetailStackLayout.Children.Clear();
                AwayTeamSuspensionRemoveIcon.IsVisible = false;
                AwayTeamExpandImage.IsVisible = false;
                AwayTeamSuspentionCount = 0;
            }
            else
            {
                AwayTeamSuspensionDetailStackLayout.Children.RemoveAt(AwayTeamSuspensionDetailStackLayout.Children.Count - 1);
                AwayTeamSuspentionCount--;
            }
        }
    }
}
