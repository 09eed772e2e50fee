/*
 * Builds the result summary of a match score card and collects its score components before saving.
 * CalculateResult either restores stored totals and the winner from the model, or rebuilds them
 * from the per-set game entries: games decide each set, sets decide each rubber, and rubbers
 * decide the match. The totals go into six entry fields, and the winning team's title is
 * highlighted. The button handlers run that recalculation or leave the screen. validForm reads
 * each row of the score-components grid into HomeScoreComponents and AwayScoreComponents and sets
 * IsHomeAwayValueChange when a value differs from the model.
 */
using System;
using System.Linq;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using RenraRix.Api;
using FFImageLoading.Forms;
using Application = Xamarin.Forms.Application;

namespace RenraRix
{
    public partial class ScoreCard : ContentView
    {
        /// <summary>
        /// When isInit is true, the fields show what is already stored in Model.Match. Otherwise
        /// every result field is overwritten with values computed from the set entries.
        /// </summary>
        private void CalculateResult(bool isInit)
        {
            // Both titles go back to the plain colour first, so a highlight left by an earlier
            // call is cleared and only the current winner ends up red.
            HomeTitle.TextColor = CustomColors.CustomLabelColor;
            AwayTitle.TextColor = CustomColors.CustomLabelColor;

            #region "Calculation"
            if (isInit)
            {
                // A null stored value gives a blank field. SubMatch fills the rubber fields, MRU
                // the sets fields and MRUValue the games fields.
                HomeTeamRubberEntry.Text = Model.Match.Home.SubMatch == null ? "" : Convert.ToInt32(Model.Match.Home.SubMatch).ToString();
                AwayTeamRubberEntry.Text = Model.Match.Away.SubMatch == null ? "" : Convert.ToInt32(Model.Match.Away.SubMatch).ToString();
                HomeTeamSetsEntry.Text = Model.Match.Home.MRU == null ? "" : Convert.ToInt32(Model.Match.Home.MRU).ToString();
                AwayTeamSetsEntry.Text = Model.Match.Away.MRU == null ? "" : Convert.ToInt32(Model.Match.Away.MRU).ToString();
                HomeTeamGamesEntry.Text = Model.Match.Home.MRUValue == null ? "" : Convert.ToInt32(Model.Match.Home.MRUValue).ToString();
                AwayTeamGamesEntry.Text = Model.Match.Away.MRUValue == null ? "" : Convert.ToInt32(Model.Match.Away.MRUValue).ToString();

                // A result not matched below leaves the picker unchanged. Draw and involuntary
                // walkover set the picker but highlight neither title.
                if (Model.Match.Result == RenraRix.Common.MatchResult.HOME)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = HomeWinText, Value = HomeWinText });
                    HomeTitle.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == RenraRix.Common.MatchResult.AWAY)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = AwayWinText, Value = AwayWinText });
                    AwayTitle.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == RenraRix.Common.MatchResult.HOMEWALKOVER)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = HomeWalkOverText, Value = HomeWalkOverText });
                    HomeTitle.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == RenraRix.Common.MatchResult.AWAYWALKOVER)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = AwayWalkOverText, Value = AwayWalkOverText });
                    AwayTitle.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (Model.Match.Result == RenraRix.Common.MatchResult.DRAW)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = "Draw", Value = "Draw" });
                }
                else if (Model.Match.Result == RenraRix.Common.MatchResult.INVOLUNTARYWALKOVER)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = InvoluntaryWalkoverText, Value = InvoluntaryWalkoverText });
                }
            }
            else
            {
                // Every rubber has the same number of sets. For example, 2 doubles and 3 singles
                // give 5 rubbers, each looped over SetsInRubberCount sets.
                int iDoubleRubber = DoubleRubberCount;
                int iSingleRubber = SingleRubberCount;
                int iTotalRubbers = iDoubleRubber + iSingleRubber;
                int iSetsInRubber = SetsInRubberCount;

                int iWinnerHomeTeamCount = 0;
                int iWinnerAwayTeamCount = 0;
                int iTotalSetsWinHomeCount = 0;
                int iTotalSetsWinAwayCount = 0;
                int iTotalSetsWinHomeGamesCount = 0;
                int iTotalSetsWinAwayGamesCount = 0;

                // Both counters start at 1 because they are built into the ClassIds of the set
                // entries.
                for (int rubber = 1; rubber <= iTotalRubbers; rubber++)
                {
                    int iSetCount = iSetsInRubber;

                    var iHomeSetsWon = 0;
                    var iAwaySetsWon = 0;
                    for (int set = 1; set <= iSetCount; set++)
                    {
                        // Each set looks up its two entries again in the list held by objsetEntry.
                        var setEntries = objsetEntry.lstEntry;

                        // Set entries are found by ClassId "match_{rubber}-homeset_{set}", both
                        // counters starting at 1. A missing or empty entry counts as 0.
                        // Non-numeric text also counts as 0.
                        var iHomeSetGamesCount = setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-homeset_" + set.ToString()) != null && !string.IsNullOrEmpty(setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-homeset_" + set.ToString()).Text) ? (int.TryParse(string.IsNullOrEmpty(setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-homeset_" + set.ToString()).Text) ? "0" : setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-homeset_" + set.ToString()).Text, out var iParsedHomeSet) ? iParsedHomeSet : 0) : 0;
                        var iAwaySetGamesCount = setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-awayset_" + set.ToString()) != null && !string.IsNullOrEmpty(setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-awayset_" + set.ToString()).Text) ? (int.TryParse(string.IsNullOrEmpty(setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-awayset_" + set.ToString()).Text) ? "0" : setEntries.FirstOrDefault(m => m.ClassId == "match_" + rubber.ToString() + "-awayset_" + set.ToString()).Text, out var iParsedAwaySet) ? iParsedAwaySet : 0) : 0;

                        // Equal game counts, including two empty entries (0-0), credit the set to
                        // neither side, so unplayed sets leave the set tally unchanged.
                        if (iHomeSetGamesCount > iAwaySetGamesCount)
                        {
                            iHomeSetsWon += 1;
                        }
                        else if (iAwaySetGamesCount > iHomeSetGamesCount)
                        {
                            iAwaySetsWon += 1;
                        }

                        // Games are added for every set whether that side won it or not, so the
                        // games totals count all games played. For example, sets 6-4, 3-6, 7-5
                        // give home 16 games and away 15.
                        if (iHomeSetGamesCount > 0)
                        {
                            iTotalSetsWinHomeGamesCount = iTotalSetsWinHomeGamesCount + iHomeSetGamesCount;
                        }

                        if (iAwaySetGamesCount > 0)
                        {
                            iTotalSetsWinAwayGamesCount = iTotalSetsWinAwayGamesCount + iAwaySetGamesCount;
                        }

                    }
                   
                    // The set totals add up sets won across all rubbers. In the example above home
                    // adds 2 and away adds 1.
                    iTotalSetsWinHomeCount += iHomeSetsWon;
                    iTotalSetsWinAwayCount += iAwaySetsWon;

                    // A rubber whose sets are level, such as 1-1 in a two-set rubber, counts as a
                    // win for neither side.
                    if (iHomeSetsWon > iAwaySetsWon)
                    {
                        iWinnerHomeTeamCount += 1;
                    }
                    else if (iAwaySetsWon > iHomeSetsWon)
                    {
                        iWinnerAwayTeamCount += 1;
                    }

                }

                // These values replace anything typed in the six result fields.
                HomeTeamRubberEntry.Text = iWinnerHomeTeamCount.ToString();
                AwayTeamRubberEntry.Text = iWinnerAwayTeamCount.ToString();
                HomeTeamSetsEntry.Text = iTotalSetsWinHomeCount.ToString();
                AwayTeamSetsEntry.Text = iTotalSetsWinAwayCount.ToString();
                HomeTeamGamesEntry.Text = iTotalSetsWinHomeGamesCount.ToString();
                AwayTeamGamesEntry.Text = iTotalSetsWinAwayGamesCount.ToString();

                // The winner is decided only by rubbers won. Walkover results are never chosen
                // here. With level rubbers and HasDraws off, the picker keeps its previous value
                // and neither title is highlighted.
                if (iWinnerHomeTeamCount > iWinnerAwayTeamCount)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = HomeWinText, Value = HomeWinText });
                    HomeTitle.TextColor = CustomColors.CustomLightRedHex;

                }
                else if (iWinnerHomeTeamCount < iWinnerAwayTeamCount)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = AwayWinText, Value = AwayWinText });
                    AwayTitle.TextColor = CustomColors.CustomLightRedHex;
                }
                else if (iWinnerHomeTeamCount == iWinnerAwayTeamCount && Model.ActivitySettings.HasDraws)
                {
                    WinnerTypePicker.SetItemValue(new ListData { Title = "Draw", Value = "Draw" });
                }

            }
            #endregion

        }

        /// <summary>
        /// Rebuilds the totals and winner from the current set entries.
        /// </summary>
        private void btnCalculateResult_Clicked(object sender, EventArgs e)
        {
            CalculateResult(false);
        }
        /// <summary>
        /// Errors from removing the result screen are ignored, so the page is popped from the
        /// navigation stack in every case.
        /// </summary>
        private async void btnCancelResult_Clicked(object sender, EventArgs e)
        {
            try
            {
                await MethodExtensions.RemoveResultScreen();
            }
            catch (Exception ex)
            {
            }

            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Returns true unless an exception reaches the outer catch. That happens, for example,
        /// when Single finds zero or several grid children with a given ClassId, or when a child's
        /// content is not of the type it is cast to.
        /// </summary>
        private bool validForm()
        {
            try
            {
                int iHomeSetCount = 0, iHomeGameCount = 0, iHomeRubberCount = 0, iHomeManual1 = 0;
                int iAwaySetCount = 0, iAwayGameCount = 0, iAwayRubberCount = 0, iAwayManual1 = 0;

                var strSelectedValue = "";
                // With no selection the value stays empty, and none of the three flags below is
                // set.
                if (WinnerTypePicker.SelectedItem != null)
                {
                    strSelectedValue = WinnerTypePicker.SelectedItem.Value;
                }
                var isHomeWinnerSelected = strSelectedValue == HomeWinText;
                var isAwayWinnerSelected = strSelectedValue == AwayWinText;
                var isDrawSelected = strSelectedValue == "Draw";

                // Totals are read only for a win or draw. int.TryParse leaves 0 when a field is
                // blank or not a number.
                if (isHomeWinnerSelected || isAwayWinnerSelected || isDrawSelected)
                {
                    int.TryParse(HomeTeamSetsEntry.Text, out iHomeSetCount);
                    int.TryParse(HomeTeamGamesEntry.Text, out iHomeGameCount);
                    int.TryParse(HomeTeamRubberEntry.Text, out iHomeRubberCount);
                    int.TryParse(ManualScore1Entry.Text, out iHomeManual1);

                    int.TryParse(AwayTeamSetsEntry.Text, out iAwaySetCount);
                    int.TryParse(AwayTeamGamesEntry.Text, out iAwayGameCount);
                    int.TryParse(AwayTeamRubberEntry.Text, out iAwayRubberCount);
                    int.TryParse(ManualScore1Entry.Text, out iAwayManual1);
                }

                // Each grid row i holds one score component. Its children are found by ClassId
                // "homelabel{i}", "home{i}" and "away{i}", and row i is compared with
                // ScoreComponents[i] of the model.
                if (ScoreComponentsGridLayout.Children.Count > 0)
                {
                    for (int i = 0; i < ScoreComponentsGridLayout.RowDefinitions.Count(); i++)
                    {
                        Xamarin.Forms.Label lbHomeLabel = ((Xamarin.Forms.Label)(((Xamarin.Forms.ContentView)ScoreComponentsGridLayout.Children.Single(x => x.ClassId == "homelabel" + i)).Content));
                        MyEntry entryHome = (MyEntry)((Xamarin.Forms.ContentView)ScoreComponentsGridLayout.Children.Single(x => x.ClassId == "home" + i)).Content;

                        int? iValueHome = null;
                        try
                        {

                            // Once IsHomeAwayValueChange is true it stays true, and no further
                            // comparisons are made for later rows or the away side.
                            if (!IsHomeAwayValueChange)
                            {
                                // If the entry is empty or not a number, Convert.ToInt32 throws
                                // here before iValueHome is assigned, so the inner catch leaves
                                // the value null. A model with fewer components than grid rows
                                // ends the same way.
                                IsHomeAwayValueChange = Model.Match.Home.ScoreComponents[i].Value != Convert.ToInt32(entryHome.Text);
                            }
                            if (!string.IsNullOrEmpty(entryHome.Text))
                            {
                                iValueHome = Convert.ToInt32(entryHome.Text);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        // Values are appended to HomeScoreComponents, with one item added per row
                        // on each call.
                        HomeScoreComponents.Add(new ScoreComponentValue { Label = lbHomeLabel.Text, Value = iValueHome });

                        MyEntry entryAway = (MyEntry)((Xamarin.Forms.ContentView)ScoreComponentsGridLayout.Children.Single(x => x.ClassId == "away" + i)).Content;

                        int? iValueAway = null;
                        try
                        {
                            if (!IsHomeAwayValueChange)
                            {
                                IsHomeAwayValueChange = Model.Match.Away.ScoreComponents[i].Value != Convert.ToInt32(entryAway.Text);
                            }
                            if (!string.IsNullOrEmpty(entryAway.Text))
                            {
                                iValueAway = Convert.ToInt32(entryAway.Text);
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        // Each away value is stored under the label read from that row's home
                        // label.
                        AwayScoreComponents.Add(new ScoreComponentValue { Label = lbHomeLabel.Text, Value = iValueAway });

                    }

                }


                return true;


            }
            catch (System.Exception ex)
            {
                // The error message is shown before false is returned.
                MethodExtensions.ErrorMessage();
                return false;
            }
        }
    }

}
