/*
 * Builds the rubber entry area of the score card. Each rubber gets a white two-column grid:
 * doubles rubbers go into DoubleLayoutGrid and singles rubbers follow in SingleLayoutGrid.
 * CreateRubber first turns the names chosen in the home and away team pickers into two option
 * lists. It then gives every rubber player pickers fed from those lists and one pair of numeric
 * entries per set. Every picker it makes is collected in objCLP.lstEntry and every set entry in
 * objsetEntry.lstEntry; both lists are cleared and refilled on each call, and saved data in
 * Model.Match.ScoreCard.Rubbers is read by position, doubles first and singles after them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common;
using RenraRix.Services;
using RenraRix.ViewModels.PopupLayoutModel;
using Unity;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels;
using LabelHtml.Forms.Plugin.Abstractions;
using DLToolkit.Forms.Controls;


namespace RenraRix
{
    public partial class ScoreCard : ContentView
    {
        /// <summary>
        /// Rebuilds all rubber grids from scratch while the loading popup of the current page is
        /// shown. With isInit true, saved player picks are restored from Model.Match.ScoreCard;
        /// with isInit false, each picker starts on the first name of its team list. Set scores are
        /// restored from the saved card in both cases. Both popup calls cast MainPage to
        /// NavigationPage and its CurrentPage to CustomContentPage, so they expect that page shape.
        /// </summary>
        void CreateRubber(bool isInit)
        {
            ((CustomContentPage)((NavigationPage) Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

            
            // Old rubber grids are removed before new ones are added, so calling this again
            // replaces the layout rather than appending to it.
            DoubleLayoutGrid.Children.Clear();
            SingleLayoutGrid.Children.Clear();

            
            // The two shared control lists are emptied for the same reason. After the call they
            // hold only the controls of the new layout, in the order those controls are created
            // below.
            objsetEntry.lstEntry.Clear();
            objCLP.lstEntry.Clear();

            

            // These option lists feed every rubber picker, and each entry's Title and Value hold
            // the same display name.
            List<ListData> lstHomeTeamData = new List<ListData>();
            List<ListData> lstAwayTeamData = new List<ListData>();
            int index = 0;
            // Reads one name per player slot from each team. The containers may hold extra
            // children whose ClassId is "pluslable"; those are filtered out, so position j-1 in
            // the rest is the j-th player picker. Each container needs at least PlayersPerTeam
            // such children, each a CustomListPicker, or the indexing fails.
            for (int j = 1; j <= PlayersPerTeam; j++)
            {
                //HomeTeam
                int i = index + 1;
                // An empty or missing selection falls back to a numbered name, so with no pick in
                // slot 3 the option reads "Player 3". The home side uses i and the away side j,
                // but the two are always equal here, because index starts at 0 and rises with j.
                var tHome = (string.IsNullOrEmpty((HomeTeamListEntry.Children.ToList().Where(ch=>ch.ClassId!="pluslable").ToList()[(i) - 1] as CustomListPicker).SelectedItem?.Title)
                            ? "Player " + i
                            : (HomeTeamListEntry.Children.ToList().Where(ch=>ch.ClassId!="pluslable").ToList()[(i) - 1] as CustomListPicker).SelectedItem.Title);
                //AwayTeam
                var tAway = (string.IsNullOrEmpty((AwayTeamListEntry.Children.ToList().Where(ch=>ch.ClassId!="pluslable").ToList()[(j) - 1] as CustomListPicker).SelectedItem?.Title)
                            ? "Player " + j
                            : (AwayTeamListEntry.Children.ToList().Where(ch=>ch.ClassId!="pluslable").ToList()[(j) - 1] as CustomListPicker).SelectedItem.Title);

                lstHomeTeamData.Add(new ListData
                {
                    Title = tHome,
                    Value = tHome
                });

                lstAwayTeamData.Add(new ListData
                {
                    Title = tAway,
                    Value = tAway
                });

                
                index++;
            }

            // ind numbers the match inside ClassIds, and rubberCountIndex is the position in the
            // saved Rubbers list. Both run on from the doubles into the singles. With two doubles
            // and three singles, the doubles take ind 1 and 2 and indexes 0 and 1, and the singles
            // take ind 3 to 5 and indexes 2 to 4.
            int ind = 0;
            int rubberCountIndex = -1;
            // The doubles block runs only for a positive count; zero or a negative value goes to
            // the else branch.
            if (DoubleRubberCount > 0)
            {
                for (int i = 1; i <= DoubleRubberCount; i++)
                {
                    rubberCountIndex++;
                    var rowidx = 0;
                    // Each doubles rubber gets its own grid with two equal star columns. Home and
                    // away controls are placed in them through OneZeroHomeAwayTeamIndex.
                    var grdMain = new Grid();
                    grdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grdMain.ColumnSpacing = 15;
                    grdMain.RowSpacing = 10;
                    grdMain.BackgroundColor = Color.White;

                    ind++;
                    // j is the player slot within the pair and goes into the picker ClassIds. For
                    // the third match this gives "match_3-homePlayerset_1" and, after j++ below,
                    // "match_3-homePlayerset_2".
                    int j = 1;
                    // Pickers are disabled when IsAuthorise is false, and the set entries below
                    // follow the same rule.
                    var PlayerHomeSet01 = new CustomListPicker("Select", null, null, true)
                    {
                        ClassId = "match_" + ind + "-" + "homePlayerset_" + j,
                        IsEnabled = IsAuthorise
                    };

                    PlayerHomeSet01.ItemSource(lstHomeTeamData);
                    // The pick built here is handed to SetItemValue as the picker's starting
                    // value, with Title and Value set alike.
                    ListData homeFirstPick = new ListData();

                    // Saved picks are restored only on first load. On a rebuild from the button,
                    // every picker falls back to the first player in its team list.
                    // Rubbers[rubberCountIndex] is read only when the saved card holds an entry
                    // for this rubber.
                    if (isInit == true && Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count > 0)
                    {
                        homeFirstPick.Title = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair[0];
                        homeFirstPick.Value = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair[0];
                    }
                    else if (lstHomeTeamData != null && lstHomeTeamData.Count > 0)
                    {
                        homeFirstPick.Title = lstHomeTeamData[0].Title;
                        homeFirstPick.Value = lstHomeTeamData[0].Value;
                    }
                    else
                    {
                        homeFirstPick.Title = "Please Select";
                        homeFirstPick.Value = "Please Select";
                    }
                    // The picker starts on the chosen pick and is then recorded in
                    // objCLP.lstEntry. Per doubles rubber the order there is home first, away
                    // first, home second, away second.
                    PlayerHomeSet01.SetItemValue(homeFirstPick);
                    objCLP.lstEntry.Add(PlayerHomeSet01);

                    var PlayerAwaySet01 = new CustomListPicker("Select", null, null, true)
                    {
                        ClassId = "match_" + ind + "-" + "awayPlayerset_" + j,
                        IsEnabled = IsAuthorise
                    };

                    PlayerAwaySet01.ItemSource(lstAwayTeamData);
                    ListData awayFirstPick = new ListData();

                    // The away first pick makes the same three-way choice as the home side: saved
                    // AwayPair[0] on first load, else the first away option, else "Please Select".
                    if (isInit == true && Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count > 0)
                    {
                        awayFirstPick.Title = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair[0];
                        awayFirstPick.Value = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair[0];
                    }
                    else if (lstAwayTeamData != null && lstAwayTeamData.Count > 0)
                    {
                        awayFirstPick.Title = lstAwayTeamData[0].Title;
                        awayFirstPick.Value = lstAwayTeamData[0].Value;
                    }
                    else
                    {
                        awayFirstPick.Title = "Please Select";
                        awayFirstPick.Value = "Please Select";
                    }
                    PlayerAwaySet01.SetItemValue(awayFirstPick);
                    objCLP.lstEntry.Add(PlayerAwaySet01);

                    // j moves to slot 2 so the second pair of pickers get distinct ClassIds.
                    j++;


                    var PlayerHomeSet02 = new CustomListPicker("Select", null, null, true)
                    {
                        ClassId = "match_" + ind + "-" + "homePlayerset_" + j,
                        IsEnabled = IsAuthorise
                    };

                    PlayerHomeSet02.ItemSource(lstHomeTeamData);

                    // The second home picker uses the same home option list as the first, so both
                    // members of a pair can be any home player.
                    ListData homeSecondPick = new ListData();

                    // The restored value is HomePair[1], the second player of the pair. A saved
                    // pair holding a single name falls back to the default.
                    if (isInit == true && Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count > 1)
                    {
                        homeSecondPick.Title = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair[1];
                        homeSecondPick.Value = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair[1];
                    }
                    else if (lstHomeTeamData != null && lstHomeTeamData.Count > 0)
                    {
                        homeSecondPick.Title = lstHomeTeamData[0].Title;
                        homeSecondPick.Value = lstHomeTeamData[0].Value;
                    }
                    else
                    {
                        homeSecondPick.Title = "Please Select";
                        homeSecondPick.Value = "Please Select";
                    }
                    PlayerHomeSet02.SetItemValue(homeSecondPick);
                    objCLP.lstEntry.Add(PlayerHomeSet02);

                    var PlayerAwaySet02 = new CustomListPicker("Select", null, null, true)
                    {
                        ClassId = "match_" + ind + "-" + "awayPlayerset_" + j,
                        IsEnabled = IsAuthorise
                    };

                    PlayerAwaySet02.ItemSource(lstAwayTeamData);
                    ListData awaySecondPick = new ListData();

                    // This reads AwayPair[1], the second away player, under the same
                    // guard as the home side.
                    if (isInit == true && Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count > 1)
                    {
                        awaySecondPick.Title = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair[1];
                        awaySecondPick.Value = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count == 0 ? "Please Select" : Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair[1];
                    }
                    else if (lstAwayTeamData != null && lstAwayTeamData.Count > 0)
                    {
                        awaySecondPick.Title = lstAwayTeamData[0].Title;
                        awaySecondPick.Value = lstAwayTeamData[0].Value;
                    }
                    else
                    {
                        awaySecondPick.Title = "Please Select";
                        awaySecondPick.Value = "Please Select";
                    }
                    PlayerAwaySet02.SetItemValue(awaySecondPick);
                    objCLP.lstEntry.Add(PlayerAwaySet02);

                    // Rows are added top to bottom, and rowidx tracks the next free row: team
                    // names, first players, second players, the Model.MRU label, then one row per
                    // set. With three sets a doubles grid has seven rows, 0 to 6.
                    MyLabel Hometeam = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, Text = homeTeam };
                    MyLabel Awayteam = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, Text = awayTeam };
                    // The header row sizes to its labels, while the picker, label and entry rows
                    // are fixed at 40.
                    grdMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grdMain.Children.Add(Hometeam, OneZeroHomeAwayTeamIndex[0], rowidx);
                    grdMain.Children.Add(Awayteam, OneZeroHomeAwayTeamIndex[1], rowidx);
                    rowidx++;


                    grdMain.RowDefinitions.Add(new RowDefinition { Height = 40 });
                    grdMain.Children.Add(PlayerHomeSet01, OneZeroHomeAwayTeamIndex[0], rowidx);
                    grdMain.Children.Add(PlayerAwaySet01, OneZeroHomeAwayTeamIndex[1], rowidx);
                    rowidx++;

                    grdMain.RowDefinitions.Add(new RowDefinition { Height = 40 });
                    grdMain.Children.Add(PlayerHomeSet02, OneZeroHomeAwayTeamIndex[0], rowidx);
                    grdMain.Children.Add(PlayerAwaySet02, OneZeroHomeAwayTeamIndex[1], rowidx);
                    rowidx++;

                    // This row shows Model.MRU on both sides above the set entries, and the same
                    // text starts each set entry's placeholder.
                    MyLabel HomeJuniorSet = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = Model.MRU };
                    MyLabel AwayJuniorSet = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = Model.MRU };
                    grdMain.RowDefinitions.Add(new RowDefinition { Height = 40 });
                    grdMain.Children.Add(HomeJuniorSet, OneZeroHomeAwayTeamIndex[0], rowidx);
                    grdMain.Children.Add(AwayJuniorSet, OneZeroHomeAwayTeamIndex[1], rowidx);
                    rowidx++;


                    // Adds one row of score entries per set, with index1 running from 1 to
                    // SetsInRubberCount.
                    for (int index1 = 1; index1 <= SetsInRubberCount; index1++)
                    {

                        string hGames = "";
                        string aGames = "";
                        // Saved set scores are read whenever the card has an entry for this
                        // rubber, whatever isInit is. A rebuild from the button therefore keeps
                        // the scores while resetting the players. HomeSets and AwaySets hold
                        // nullable values and need at least SetsInRubberCount items, and a set
                        // without a value leaves its entry empty.
                        if (Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null)
                        {
                            if (Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomeSets[index1 - 1].HasValue)
                            {
                                hGames = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomeSets[index1 - 1].ToString();
                            }
                        }
                        if (Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null)
                        {
                            if (Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwaySets[index1 - 1].HasValue)
                            {
                                aGames = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwaySets[index1 - 1].ToString();
                            }
                        }
                        // Entry ClassIds carry the match and set numbers; for example,
                        // "match_2-awayset_3" is the away score of set 3 in match 2. The
                        // placeholder joins Model.MRU and the set number, as in "<MRU> 3".
                        MyEntry HomeRubberScore09 = new MyEntry()
                        {
                            Placeholder = Model.MRU + " " + index1.ToString(),
                            HorizontalTextAlignment = TextAlignment.Center,
                            ClassId = "match_" + ind + "-" + "homeset_" + index1,
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            Text = string.IsNullOrEmpty(hGames) ? "" : hGames,
                            IsEnabled = IsAuthorise
                        };

                        // Set entries go into objsetEntry.lstEntry in the order home set 1, away
                        // set 1, home set 2, and so on, rubber by rubber, doubles before singles.
                        objsetEntry.lstEntry.Add(HomeRubberScore09);

                        MyEntry AwayRubberScore09 = new MyEntry()
                        {
                            Placeholder = Model.MRU + " " + index1.ToString(),
                            HorizontalTextAlignment = TextAlignment.Center,
                            ClassId = "match_" + ind + "-" + "awayset_" + index1,
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            Text = string.IsNullOrEmpty(aGames) ? "" : aGames,
                            IsEnabled = IsAuthorise
                        };
                        objsetEntry.lstEntry.Add(AwayRubberScore09);

                        grdMain.RowDefinitions.Add(new RowDefinition { Height = 40});
                        grdMain.Children.Add(HomeRubberScore09, OneZeroHomeAwayTeamIndex[0], rowidx);
                        grdMain.Children.Add(AwayRubberScore09, OneZeroHomeAwayTeamIndex[1], rowidx);
                        rowidx++;
                    }
                    rowidx++;

                    // The finished grid is appended, so rubbers appear in DoubleLayoutGrid in
                    // match order.
                    DoubleLayoutGrid.Children.Add(grdMain);
                }
            }
            else
            {
                // With no doubles rubbers, the doubles header and grid are hidden and nothing is
                // added to DoubleLayoutGrid.
                DoubleRubberHeader.IsVisible = false;
                DoubleLayoutGrid.IsVisible = false;
            }
            // Singles follow the same pattern with one picker per side. Their rubberCountIndex and
            // ind carry on from where the doubles stopped, so saved singles data sits after all
            // doubles entries in Rubbers.
            if (SingleRubberCount > 0)
            {
                for (int i = 1; i <= SingleRubberCount; i++)
                {

                    rubberCountIndex++;
                    var rowidx = 0;
                    var grdMain = new Grid();
                    grdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grdMain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grdMain.ColumnSpacing = 15;
                    grdMain.RowSpacing = 10;
                    grdMain.BackgroundColor = Color.White;

                    ind++;
                    // j stays 1 for singles, so each singles match has only "homePlayerset_1" and
                    // "awayPlayerset_1" pickers.
                    int j = 1;
                    var PlayerHomeSet01 = new CustomListPicker("Select", null, null, true)
                    {
                        ClassId = "match_" + ind + "-" + "homePlayerset_" + j,
                        IsEnabled = IsAuthorise
                    };

                    PlayerHomeSet01.ItemSource(lstHomeTeamData);
                    ListData homeFirstPick = new ListData();

                    // The saved name is used directly here, since the guard already requires
                    // HomePair to hold at least one item.
                    if (isInit == true && Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair.Count > 0)
                    {
                        homeFirstPick.Title = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair[0];
                        homeFirstPick.Value = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomePair[0];
                    }
                    else if (lstHomeTeamData != null && lstHomeTeamData.Count > 0)
                    {
                        homeFirstPick.Title = lstHomeTeamData[0].Title;
                        homeFirstPick.Value = lstHomeTeamData[0].Value;
                    }
                    else
                    {
                        homeFirstPick.Title = "Please Select";
                        homeFirstPick.Value = "Please Select";
                    }
                    PlayerHomeSet01.SetItemValue(homeFirstPick);
                    objCLP.lstEntry.Add(PlayerHomeSet01);



                    var PlayerAwaySet01 = new CustomListPicker("Select", null, null, true)
                    {
                        ClassId = "match_" + ind + "-" + "awayPlayerset_" + j,
                        IsEnabled = IsAuthorise
                    };

                    PlayerAwaySet01.ItemSource(lstAwayTeamData);
                    ListData awayFirstPick = new ListData();

                    // The away pick makes the same choice: saved AwayPair[0] on first load, else
                    // the first away option, else "Please Select".
                    if (isInit == true && Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair != null && Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair.Count > 0)
                    {
                        awayFirstPick.Title = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair[0];
                        awayFirstPick.Value = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwayPair[0];
                    }
                    else if (lstAwayTeamData != null && lstAwayTeamData.Count > 0)
                    {
                        awayFirstPick.Title = lstAwayTeamData[0].Title;
                        awayFirstPick.Value = lstAwayTeamData[0].Value;
                    }
                    else
                    {
                        awayFirstPick.Title = "Please Select";
                        awayFirstPick.Value = "Please Select";
                    }
                    PlayerAwaySet01.SetItemValue(awayFirstPick);
                    // Per singles rubber, objCLP.lstEntry gains the home picker and then the away
                    // picker.
                    objCLP.lstEntry.Add(PlayerAwaySet01);


                    // A singles grid has team names, one picker row, a "Sets" label row, then one
                    // row per set; with three sets that makes six rows.
                    MyLabel Hometeam = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, Text = homeTeam };
                    MyLabel Awayteam = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, Text = awayTeam };
                    grdMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grdMain.Children.Add(Hometeam, OneZeroHomeAwayTeamIndex[0], rowidx);
                    grdMain.Children.Add(Awayteam, OneZeroHomeAwayTeamIndex[1], rowidx);
                    rowidx++;


                    grdMain.RowDefinitions.Add(new RowDefinition { Height = 40 });
                    grdMain.Children.Add(PlayerHomeSet01, OneZeroHomeAwayTeamIndex[0], rowidx);
                    grdMain.Children.Add(PlayerAwaySet01, OneZeroHomeAwayTeamIndex[1], rowidx);
                    rowidx++;

                    MyLabel HomeJuniorSet = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = "Sets" };
                    MyLabel AwayJuniorSet = new MyLabel() { HorizontalOptions = LayoutOptions.CenterAndExpand, Style = CustomStyles.MyLabelStyle, Text = "Sets" };
                    grdMain.RowDefinitions.Add(new RowDefinition { Height = 40 });
                    // The "Sets" labels are placed in grid columns 0 and 1 given directly, while
                    // the other controls use OneZeroHomeAwayTeamIndex.
                    grdMain.Children.Add(HomeJuniorSet, 0, rowidx);
                    grdMain.Children.Add(AwayJuniorSet, 1, rowidx);
                    rowidx++;


                    for (int index1 = 1; index1 <= SetsInRubberCount; index1++)
                    {
                        string hGames = "";
                        string aGames = "";
                        // Saved singles scores are restored by the same rule as doubles: by
                        // position and regardless of isInit.
                        if (Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null)
                        {
                            if (Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomeSets[index1 - 1].HasValue)
                            {
                                hGames = Model.Match.ScoreCard.Rubbers[rubberCountIndex].HomeSets[index1 - 1].ToString();
                            }
                        }
                        if (Model.Match.ScoreCard != null && Model.Match.ScoreCard.Rubbers.Count > rubberCountIndex && Model.Match.ScoreCard.Rubbers[rubberCountIndex] != null)
                        {
                            if (Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwaySets[index1 - 1].HasValue)
                            {
                                aGames = Model.Match.ScoreCard.Rubbers[rubberCountIndex].AwaySets[index1 - 1].ToString();
                            }
                        }
                        // Singles set entries use "---" as placeholder instead of the Model.MRU
                        // text, but they share the doubles ClassId pattern and list order.
                        MyEntry HomeRubberScore09 = new MyEntry()
                        {
                            Placeholder = "---",
                            HorizontalTextAlignment = TextAlignment.Center,
                            ClassId = "match_" + ind + "-" + "homeset_" + index1,
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            Text = string.IsNullOrEmpty(hGames) ? "" : hGames,
                            IsEnabled = IsAuthorise
                        };

                        objsetEntry.lstEntry.Add(HomeRubberScore09);

                        MyEntry AwayRubberScore09 = new MyEntry()
                        {
                            Placeholder = "---",
                            HorizontalTextAlignment = TextAlignment.Center,
                            ClassId = "match_" + ind + "-" + "awayset_" + index1,
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            Text = string.IsNullOrEmpty(aGames) ? "" : aGames,
                            IsEnabled = IsAuthorise
                        };
                        objsetEntry.lstEntry.Add(AwayRubberScore09);


                        grdMain.RowDefinitions.Add(new RowDefinition { Height = 40 });
                        grdMain.Children.Add(HomeRubberScore09, OneZeroHomeAwayTeamIndex[0], rowidx);
                        grdMain.Children.Add(AwayRubberScore09, OneZeroHomeAwayTeamIndex[1], rowidx);
                        rowidx++;
                    }
                    rowidx++;
                    SingleLayoutGrid.Children.Add(grdMain);
                }
            }
            else
            {
                // With no singles rubbers, their header and grid are hidden.
                SingleRubberHeader.IsVisible = false;
                SingleLayoutGrid.IsVisible = false;
            }
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }

        #region Button Event

        /// <summary>
        /// Rebuilds the rubbers without restoring saved player picks. Choices made in the current
        /// pickers are lost, while set scores saved in the model are put back.
        /// </summary>
        private void btnCreateRubbers_Clicked(object sender, EventArgs e)
        {
            CreateRubber(false);
        }

         

        /// <summary>
        /// Returns to the main section by showing it and hiding the rubber and result sections. The
        /// rubber controls and their lists are left as they are.
        /// </summary>
        private void btnBackMainsection_Clicked(object sender, EventArgs e)
        {
            MainSection.IsVisible = true;
            RubberSection.IsVisible = false;
            ResultSection.IsVisible = false; 
        }


        #endregion
    }
}
