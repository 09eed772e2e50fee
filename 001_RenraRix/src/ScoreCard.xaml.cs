/*
 * Builds a match result from the score card form and sends it to the tournament or league service.
 * OnSaveScoreCard reads the team player pickers, the per-rubber pair pickers and the set score
 * entries into a score card. The pair pickers and set entries are found by ClassId strings in
 * objCLP.lstEntry and objsetEntry.lstEntry. It then fills both match sides, the result type, the
 * date and the notes into a Match and wraps it in a MatchResultView. The service chosen by
 * Model.ActivityType saves that view while a loading popup is shown, and on success the fixture
 * list is flagged for refresh and the page is left. The back handler only switches which form
 * section is visible.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using RenraRix.Common;
using RenraRix.Helpers;
using System.ComponentModel;
using FFImageLoading.Transformations;
using FFImageLoading;
using FFImageLoading.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels;
using System.Runtime.CompilerServices;
using RenraRix.ViewModels.PopupLayoutModel;
using Plugin.DeviceInfo;

namespace RenraRix
{
    public partial class ScoreCard : ContentView
    {
        /// <summary>
        /// Save handler shared by the save and approve buttons. The sender must be a Button,
        /// because its Text decides the Approve flag further down. Nothing is built unless
        /// validForm passes. Any exception thrown while building or saving, including a failed
        /// cast, is handed to ExceptionHelper.CommanException by the outer catch.
        /// </summary>
        async void OnSaveScoreCard(object sender, EventArgs e)
        {
            Button btn= (Button)sender;
            try
            {
                // When validation fails the method ends silently here; any message to the user has
                // to come from validForm itself.
                if (validForm())
                {
                    #region
                    var scoreCards = new RenraRix.Common.ScoreCard();

                    // Both lists are searched by ClassId below, and FirstOrDefault means only the
                    // first control with a given ClassId is read.
                    var setEntries = objsetEntry.lstEntry;
                    var setCustomListPicker = objCLP.lstEntry;

                    var players = new List<Rubber>();
                    int getPlayerID = 0;
                    for (int i = 0; i < Model.ActivitySettings.PlayersPerTeam; i++)
                    {
                        // The layouts also hold a child with ClassId "pluslable", so it is
                        // filtered out before indexing. The remaining children must be at least
                        // PlayersPerTeam CustomListPickers, otherwise the index or the cast throws
                        // into the outer catch.
                        string homeplayer = ((CustomListPicker)HomeTeamListEntry.Children.Where(ch => ch.ClassId != "pluslable").ToList()[i]).SelectedItem?.Title;
                        string awayplayer = ((CustomListPicker)AwayTeamListEntry.Children.Where(ch => ch.ClassId != "pluslable").ToList()[i]).SelectedItem?.Title;
                        // A picker with nothing selected adds null, so HomePlayers and AwayPlayers
                        // always get PlayersPerTeam entries, in picker order.
                        scoreCards.HomePlayers.Add(homeplayer);
                        scoreCards.AwayPlayers.Add(awayplayer);
                    }


                    // Rubbers are numbered from 1 and doubles and singles share one sequence. For
                    // example, 2 doubles and 3 singles give i = 1..5, matching ClassIds "match_1"
                    // to "match_5".
                    for (var i = 1; i <= (Model.ActivitySettings.NumberDoublesRubbers + Model.ActivitySettings.NumberSinglesRubbers); i++)
                    {
                        if (getPlayerID >= PlayersPerTeam)
                        {
                            getPlayerID = 0;
                        }
                        getPlayerID++;
                        var homeSets = new List<int?>();
                        var awaySets = new List<int?>();
                        var listHomePair = new List<string>();
                        var listAwayPair = new List<string>();
                        // Each side can have up to two pair pickers per rubber, with ClassIds
                        // ending "Playerset_1" and "Playerset_2". A pair list gets one entry for
                        // each picker that exists, so its length is 0, 1 or 2.
                        int playerCount = 1;
                        if (setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homePlayerset_" + playerCount.ToString()) != null)
                        {
                            // The placeholder title "Please Select" is stored as an empty string,
                            // so an unchosen player is sent as "" rather than as the placeholder
                            // text.
                            var homeplayerid = setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homePlayerset_" + playerCount.ToString()).SelectedItem.Title == "Please Select" ? ""
                                        : setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homePlayerset_" + playerCount.ToString()).SelectedItem.Title;
                            listHomePair.Add(homeplayerid);

                        }

                        if (setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayPlayerset_" + playerCount.ToString()) != null)
                        {
                            var awayplayerid = setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayPlayerset_" + playerCount.ToString()).SelectedItem.Title == "Please Select" ? ""
                                    : setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayPlayerset_" + playerCount.ToString()).SelectedItem.Title;
                            listAwayPair.Add(awayplayerid);
                        }
                        // Moves on to the second picker of the pair, for example
                        // "match_3-homePlayerset_2".
                        playerCount++;
                        if (setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homePlayerset_" + playerCount.ToString()) != null)
                        {
                            var homeplayerid = setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homePlayerset_" + playerCount.ToString()).SelectedItem.Title == "Please Select" ? ""
                                 : setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homePlayerset_" + playerCount.ToString()).SelectedItem.Title;
                            listHomePair.Add(homeplayerid);

                        }
                        if (setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayPlayerset_" + playerCount.ToString()) != null)
                        {
                            var awayplayerid = setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayPlayerset_" + playerCount.ToString()).SelectedItem.Title == "Please Select" ? ""
                                 : setCustomListPicker.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayPlayerset_" + playerCount.ToString()).SelectedItem.Title;
                            listAwayPair.Add(awayplayerid);
                        }

                        // Every set slot gets a value, so HomeSets and AwaySets always have
                        // NumberSetsInRubber entries each.
                        for (var j = 1; j <= Model.ActivitySettings.NumberSetsInRubber; j++)
                        {
                            // A missing entry or text that does not parse as an int stores 0. For
                            // example, with 3 sets and home texts "6", "4" and "" the list becomes
                            // [6, 4, 0].
                            if (setEntries.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homeset_" + j.ToString()) != null
                                && int.TryParse(setEntries.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-homeset_" + j.ToString()).Text, out int setscores1))
                            {
                                homeSets.Add(setscores1);
                            }
                            else
                            {
                                homeSets.Add(0);
                            }
                            if (setEntries.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayset_" + j.ToString()) != null
                                && int.TryParse(setEntries.FirstOrDefault(m => m.ClassId == "match_" + i.ToString() + "-awayset_" + j.ToString()).Text, out int setscores2))
                            {
                                awaySets.Add(setscores2);
                            }
                            else
                            {
                                awaySets.Add(0);
                            }

                        }

                        // One Rubber is appended per loop pass, so Rubbers keeps the same order as
                        // the match numbers in the ClassIds.
                        players.Add(new Rubber()
                        {
                            HomeSets = homeSets,
                            AwaySets = awaySets,
                            HomePair = listHomePair,
                            AwayPair = listAwayPair,

                        });
                    }

                    scoreCards.Rubbers = players;

                    // Team 1
                    var home = new MatchSide();
                    // With no home team selected, the id is sent as an empty string.
                    home.ParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value;
                    home.PreviousMatchId = null;
                    home.Seed = null;
                    home.Members = null;
                    home.MRUValuePlural = null;
                    home.PlayerRecords = null;
                    home.ScoreComponents = HomeScoreComponents;
                    // The sets entry fills MRU, the games entry fills MRUValue and the rubber
                    // entry fills SubMatch. An empty box leaves the property at its default.
                    // Non-numeric text makes Convert.ToDecimal throw, which goes to the outer
                    // catch and stops the save.
                    if (!string.IsNullOrEmpty(HomeTeamSetsEntry.Text))
                    {
                        home.MRU = Convert.ToDecimal(HomeTeamSetsEntry.Text);
                    }
                    if (!string.IsNullOrEmpty(HomeTeamGamesEntry.Text))
                    {
                        home.MRUValue = Convert.ToDecimal(HomeTeamGamesEntry.Text);
                    }
                    if (!string.IsNullOrEmpty(HomeTeamRubberEntry.Text))
                    {
                        home.SubMatch = Convert.ToDecimal(HomeTeamRubberEntry.Text);
                    }

                    if (!string.IsNullOrEmpty(ManualScore1Entry.Text))
                    {
                        home.ManualScore = Convert.ToDecimal(ManualScore1Entry.Text);
                    }

                    // Get team 2 
                    var away = new MatchSide();
                    try
                    {
                        // The away team is not picked directly. It is the only participant with a
                        // non-empty Value that differs from the home id. If none qualifies the
                        // result is null, and if more than one qualifies SingleOrDefault throws
                        // and the catch below also sets null.
                        var newvalue = Model.ParticipantList.SingleOrDefault(x => x.Value != null && x.Value != "" && x.Value != home.ParticipantId);
                        if (newvalue != null)
                        {
                            away.ParticipantId = newvalue.Value;
                        }
                        else
                        {
                            away.ParticipantId = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        away.ParticipantId = null;
                    }
                    away.PreviousMatchId = null;
                    away.Seed = null;
                    away.Members = null;
                    away.MRUValuePlural = null;
                    away.PlayerRecords = null;
                    away.ScoreComponents = AwayScoreComponents;
                    if (!string.IsNullOrEmpty(AwayTeamSetsEntry.Text))
                    {
                        away.MRU = Convert.ToDecimal(AwayTeamSetsEntry.Text);
                    }
                    if (!string.IsNullOrEmpty(AwayTeamGamesEntry.Text))
                    {
                        away.MRUValue = Convert.ToDecimal(AwayTeamGamesEntry.Text);
                    }
                    if (!string.IsNullOrEmpty(AwayTeamRubberEntry.Text))
                    {
                        away.SubMatch = Convert.ToDecimal(AwayTeamRubberEntry.Text);
                    }

                    if (!string.IsNullOrEmpty(ManualScore2Entry.Text))
                    {
                        away.ManualScore = Convert.ToDecimal(ManualScore2Entry.Text);
                    }

                    var match = new Match();
                    // Each flag compares the selected winner value against a text from this class.
                    // With no selection all of them are false and match.Result keeps its default.
                    var home_win = WinnerTypePicker.SelectedItem?.Value == HomeWinText;
                    var away_win = WinnerTypePicker.SelectedItem?.Value == AwayWinText;
                    var draw_win = WinnerTypePicker.SelectedItem?.Value == "Draw";
                    var home_walkoverwin = WinnerTypePicker.SelectedItem?.Value == HomeWalkOverText;
                    var away_walkoverwin = WinnerTypePicker.SelectedItem?.Value == AwayWalkOverText;
                    var home_involuntarywalkoverwin = WinnerTypePicker.SelectedItem?.Value == InvoluntaryWalkoverText;

                    if (home_win)
                    {
                        match.Result = MatchResult.Win;
                    }
                    else if (away_win)
                    {
                        match.Result = MatchResult.Loss;
                    }

                    // This second chain runs after the win/loss chain, so a walkover, draw or
                    // involuntary walkover choice sets Result here. A plain home or away win
                    // matches none of these branches and keeps the value set above.
                    if (home_walkoverwin)
                    {
                        match.Result = MatchResult.HomeWalkover;
                    }
                    else if (away_walkoverwin)
                    {
                        match.Result = MatchResult.AwayWalkover;
                    }
                    else if (WinnerTypePicker.SelectedItem?.Value == "Draw")
                    {
                        match.Result = MatchResult.Draw;
                    }
                    else if (home_involuntarywalkoverwin)
                    {
                        match.Result = MatchResult.HomeInvoluntaryWalkover;
                    }

                    string PlayedOn = "";
                    DateTime date = OnDatePicker.SelectedDate;

                    // An unset date picker reports DateTime.MinValue, and in that case PlayedOn
                    // stays "".
                    if (date != DateTime.MinValue)
                    {
                        try
                        {
                            date = this.OnDatePicker.SelectedDate;
                            // The format pads the day but not the month: day 5 of month 3 becomes
                            // "05/3/" followed by the four-digit year. Invariant culture keeps the
                            // separators as slashes regardless of device locale.
                            PlayedOn = date.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception s)
                        {

                        }
                    }

                    // The existing match id is reused, so the save targets the match the model was
                    // loaded for.
                    match.Id = Model.Match.Id;
                    match.Type = MatchType.Normal;
                    match.Home = home;
                    match.Away = away;
                    match.Locked = false;
                    match.Time = this.OnTimePicker.SelectedTime.ToString();
                    match.Notes = Notes_Entry.Text;
                    match.HomeParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value;
                    match.TournamentScoreCard = null;
                    match.VenueId = drpSelectHomeVenue.SelectedItem == null ? "" : drpSelectHomeVenue.SelectedItem.Value;
                    match.IsTournamentMatch = false;
                    match.TournamentName = null;
                    match.ScoreCard = scoreCards;
                    match.LeagueScoreCard = null;
                    match.FixtureState = FixtureState.Current;
                    match.ChangeRequest = null;
                    match.HomeApproval = null;
                    match.AwayApproval = null;
                    match.DivisionId = null;
                    match.SeasonId = null;
                    match.LadderId = null;
                    #endregion
                    // Most fields are sent as null or false. Only the indexes, permissions,
                    // activity data, match, user details and date string come from the model or
                    // form.
                    var result = new MatchResultView();

                    // Only a button whose text is exactly "Approve" marks the result as an
                    // approval; any other caption leaves Approve at its default.
                    if (btn.Text.Equals("Approve"))
                    {
                        result.Approve = true;
                    }
                    result.MatchIndex = Model.MatchIndex;
                    result.RoundIndex = Model.RoundIndex;
                    result.ReadOnly = Model.ReadOnly;
                    result.Reset = false;
                    result.MRUPlural = null;
                    result.ActivityId = Model.ActivityId;
                    result.MatchId = null;
                    result.ParticipantList = null;
                    result.VenueList = null;
                    result.VenueNotes = null;
                    result.HomeCaptain = null;
                    result.AwayCaptain = null;
                    result.MRU = null;
                    result.SubMatchPlural = null;
                    result.SubMatch = null;
                    result.MRUValuePlural = null;
                    result.IsOrganiser = false;
                    result.AwayTeam = null;
                    result.HomeTeam = null;
                    result.CanEdit = true;
                    result.ActivityType = Model.ActivityType;
                    result.PlayerTermPlural = null;
                    result.SportsConfig = null;
                    result.IsCompMgmt = false;
                    result.Match = match;
                    result.HomeName = null;
                    result.AwayName = null;
                    result.HomePlayers = null;
                    result.HomeReserves = null;
                    result.AwayPlayers = null;
                    result.AwayReserves = null;
                    result.HomeTmId = null;
                    result.AwayTmId = null;
                    result.IsLinkedTeamManager = false;
                    result.League = null;
                    result.ResultHeading = null;
                    result.IsHomeCaptainOrTm = false;
                    result.IsAwayCaptainOrTm = false;
                    result.HomeApproval = null;
                    result.AwayApproval = null;
                    result.PlayerActions = null;
                    result.CurrentUserCanEditDate = Model.CurrentUserCanEditDate;
                    result.CurrentUserCanEditResult = Model.CurrentUserCanEditResult;
                    // Keeps the part of the community id after its first "/": "communities/42"
                    // gives "42". Without a "/", IndexOf returns -1, so Substring(0) sends the
                    // whole id.
                    result.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                    result.Username = Settings.UserName;
                    result.PlayedOnforMobile = PlayedOn;
                    result.ScoreCardInitialised = Model.ScoreCardInitialised;
                    result.CurrentUserCanEditDate = Model.CurrentUserCanEditDate;
                    result.CurrentUserCanEditResult = Model.CurrentUserCanEditResult;
                    result.IsDeleteMatchCard = this.IsDeleteMatchCard;
                    result.NameUserIdPair = Model.NameUserIdPair;
                    // OnlySaveStats is true only when the home/away values did not change and the
                    // app-wide stats flag is set.
                    if (!IsHomeAwayValueChange && App.IsSaveStatsValueChange)
                    {
                        result.OnlySaveStats = true;
                    }
                    else
                    {
                        result.OnlySaveStats = false;
                    }
                    // The app-wide flag is cleared here, before the activity type is checked. It
                    // is therefore reset even when neither save branch below runs.
                    App.IsSaveStatsValueChange = false;
                    #region Save for competition
                    // Model.ActivityType is compared with lower-case enum names. Team tournaments
                    // also take this branch, with result.ActivityType set to "tournament" while
                    // the original lower-case type is still passed to the service.
                    if (Model.ActivityType == ActivityType.tournament.ToString().ToLower() || Model.ActivityType == ActivityType.teamtournament.ToString().ToLower())
                    {
                        result.ActivityType = ActivityType.tournament.ToString();
                        TournamentServices tournamentService = new TournamentServices();
                        string status = "";

                        ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                        // ClosePopup runs even if this await throws, so the loading popup does
                        // not stay open.
                        try
                        {
                            // The selected media file is sent along with the result, and the
                            // service returns a status string instead of throwing for a rejected
                            // save.
                            status = await tournamentService.SaveMatchWithMatchCard(result, SelectedMediaFile,Model.ActivityType);
                        }
                        finally
                        {
                            ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                        }
                        // Tournament saves report success as "success", compared without regard to
                        // case; any other text is shown as the error message.
                        if (status.ToLower() == "success")
                        {
                            MethodExtensions.RefreshFixtureList = true;
                            try
                            {
                                // The refresh flag is set first, and a failure while removing the
                                // result screen is swallowed. This lets the pop and the toast
                                // still happen after a save that succeeded.
                                await MethodExtensions.RemoveResultScreen();
                            }
                            catch { }
                            // When opened from the team hub the current page is not popped; only
                            // the result screen removal above applies.
                            if (!isFromTeamHub)
                            {
                                await App.Current.MainPage.Navigation.PopAsync();
                            }
                            DependencyService.Get<IToastNotification>().ShowMessage("Match saved", true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, status);
                        }
                    }
                    #endregion
                    #region Save for league
                    else if (Model.ActivityType == ActivityType.league.ToString().ToLower())
                    {
                        result.ActivityType = ActivityType.league.ToString();
                        PlayerLeagueServices leagueService = new PlayerLeagueServices();
                        string status = "";
                        ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                        try
                        {
                            status = await leagueService.SaveMatchWithMatchCard(result, SelectedMediaFile);
                        }
                        finally
                        {
                            ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                        }
                        // League saves report success with the text "match saved" instead of
                        // "success", also compared without regard to case.
                        if (status.ToLower() == "match saved")
                        {
                            MethodExtensions.RefreshFixtureList = true;
                            try
                            {
                                await MethodExtensions.RemoveResultScreen();
                            }
                            catch { }
                            if (!isFromTeamHub)
                            {
                                await App.Current.MainPage.Navigation.PopAsync();
                            }
                            DependencyService.Get<IToastNotification>().ShowMessage("Match saved", true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, status);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // This catch receives exceptions from the cast, the picker indexing, the decimal
                // conversions and the service calls. In each case nothing further is saved.
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Returns from the result section to the rubber entry section by showing only
        /// RubberSection. The form values are left as they are.
        /// </summary>
        async void btnBackRubberSection_Clicked(object sender, EventArgs e)
        {
            MainSection.IsVisible = false;
            RubberSection.IsVisible = true;
            ResultSection.IsVisible = false;
        }
    }
}
