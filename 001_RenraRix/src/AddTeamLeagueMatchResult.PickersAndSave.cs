/*
 * Handles the team league match result form's pickers and its save. Permission checks decide which
 * fields can be edited. Picker handlers call league services behind a progress popup: changing the
 * home team saves it and passes the reloaded result to the ReloadResult callback, and choosing a
 * venue fetches that venue's notes. The winner type picker clears and locks score entries for
 * outcomes that have no score, and it colours the winning side's name. SaveButton_Clicked gathers
 * the entries, date, time, venue, player records and, for cricket, the Duckworth-Lewis data into a
 * result view, then sends it to the tournament or ladder service depending on the activity type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.Helpers;
using RenraRix.Controls;
using RenraRix.ViewModels.League;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.Pickers;
using MediaFile = Plugin.Media.Abstractions.MediaFile;

namespace RenraRix
{
    public partial class AddTeamLeagueMatchResult : ContentView
    {
        #region Config
        /// <summary>
        /// Opens the licence card page for this match in the current community, passing null for
        /// the other arguments and false so the push is not animated.
        /// </summary>
        async void LicenceCardTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new LicenceCardDisplayPage(null, null, Model.Match.Id, Settings.CurrentCommunityIdWithoutCollection, null), false);
        }
        #region Checking Property
        /// <summary>
        /// Score entries are editable only when the user may edit the result and the model is not
        /// read-only; either condition alone makes this false.
        /// </summary>
        public bool CanEditScore()
        {
            if (!Model.CurrentUserCanEditResult || Model.ReadOnly)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Starts from the result-edit permission. A user who may edit the result but not the date
        /// loses date editing once the match already has a PlayedOn value, so that user can set a
        /// date the first time but not change it afterwards. A user without result rights never
        /// gets date editing here, even when CurrentUserCanEditDate is set.
        /// </summary>
        public bool CanEditDate()
        {
            bool edit = Model.CurrentUserCanEditResult;
            if (Model.CurrentUserCanEditDate == false && Model.CurrentUserCanEditResult == true)
            {
                if (Model.Match.PlayedOn != null)
                    edit = false;
            }
            return edit;
        }
        /// <summary>
        /// Applies the same rule as CanEditDate to the time picker, so time editing is locked under
        /// the same PlayedOn condition as the date.
        /// </summary>
        public bool CanEditTime()
        {
            bool edit = Model.CurrentUserCanEditResult;
            if (Model.CurrentUserCanEditDate == false && Model.CurrentUserCanEditResult == true)
            {
                if (Model.Match.PlayedOn != null)
                    edit = false;
            }
            return edit;

        }
        #endregion Checking Property
        #region Event Handler
        /// <summary>
        /// Fires when the home team picker changes: saves the chosen participant as the home side
        /// and gets back a refreshed result.
        /// </summary>
        async void drpSelectHomeTeam_IteamChanged(object sender, ListData e)
        {
            try
            {
                CustomContentPage customMasterDetailPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                // The popup blocks the form while the save runs; the finally below closes it even
                // when the service call throws, and the exception then reaches the outer catch.
                customMasterDetailPage.ShowPopup(ProgressLoadingView, true);

                Common.MatchResultView result;
                try
                {
                    result = await ViewModel.SaveHomeParticipantAndReloadResult(Model, drpSelectHomeTeam.SelectedItem.Value);
                }
                finally
                {
                    CustomContentPage customMasterDetailPage2 = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                    customMasterDetailPage2.ClosePopup();
                }

                // A null result means there is nothing to reload, so the handler stops without
                // notifying any listener.
                if (result == null)
                {
                    return;
                }
                // ReloadResult is an optional callback that receives this view as sender and the
                // refreshed result; with no subscriber the result is discarded.
                if (ReloadResult.IsNotNull())
                {
                    ReloadResult(this, result);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Loads the venues available to the selected home team for this match and fills drpVenue.
        /// It reads drpSelectHomeTeam.SelectedItem, so a home team must already be selected.
        /// </summary>
        async void FillVenue()
        {

            try
            {
                PlayerLeagueServices leagueservice = new PlayerLeagueServices();
                List<SelectListItem> VenueList = new List<SelectListItem>();

                // Id is the part of the community id after its first slash, so "communities/12"
                // gives "12"; an id with no slash is used whole because IndexOf returns -1 and the
                // substring starts at 0.
                VenueInput model = new VenueInput()
                {
                    Username = Settings.UserName,
                    RavenId = Settings.CurrentCommunityId,
                    Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                    Slug = Settings.CurrentCommunitySlug,
                    ParticipantId = drpSelectHomeTeam.SelectedItem.Value,
                    MatchId = Model.Match.Id,
                    InnerId = Model.ActivityId,
                    ActivityTypeName = Model.ActivityType
                };

                CustomContentPage customMasterDetailPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                customMasterDetailPage.ShowPopup(ProgressLoadingView, true);

                try
                {
                    VenueList = await leagueservice.GetVenueList(model);
                }
                finally
                {
                    CustomContentPage customMasterDetailPage2 = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                    customMasterDetailPage2.ClosePopup();
                }

                // Each venue becomes a ListData with the same title and value. If several venues
                // are flagged Selected, the last one wins; if none is, the picker gets an empty
                // ListData with null Title and Value.
                var lists = new List<ListData>();
                ListData selectedItem = new ListData();
                // A null or empty list leaves the venue picker with whatever items and selection
                // it already had.
                if (VenueList != null && VenueList.Count > 0)
                {
                    foreach (var item in VenueList)
                    {
                        lists.Add(new ListData { Title = item.Text, Value = item.Value });
                        if (item.Selected)
                        {
                            selectedItem.Title = item.Text;
                            selectedItem.Value = item.Value;
                        }
                    }
                    drpVenue.ItemSource(lists);
                    drpVenue.SetItemValue(selectedItem);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Fires when a venue is chosen: requests the notes for that venue, home team and match,
        /// then shows them in VenueNotes.
        /// </summary>
        async void drpVenue_IteamChanged(object sender, ListData e)
        {
            try
            {
                var selectedVenueId = drpVenue.SelectedItem.Value;

                string response = "";
                PlayerLeagueServices leagueservice = new PlayerLeagueServices();
                VenueNotesInput model = new VenueNotesInput()
                {
                    Username = Settings.UserName,
                    RavenId = Settings.CurrentCommunityId,
                    Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                    Slug = Settings.CurrentCommunitySlug,
                    ParticipantId = drpSelectHomeTeam.SelectedItem.Value,
                    MatchId = Model.Match.Id,
                    VenueId = drpVenue.SelectedItem.Value,
                    InnerId = Model.ActivityId,
                    ActivityTypeName = Model.ActivityType
                };

                CustomContentPage customMasterDetailPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                customMasterDetailPage.ShowPopup(ProgressLoadingView, true);

                try
                {
                    response = await leagueservice.GetVenueNote(model);
                }
                finally
                {
                    CustomContentPage customMasterDetailPage2 = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                    customMasterDetailPage2.ClosePopup();
                }

                // The service response text is shown unchanged as the venue notes.
                VenueNotes.Text = response;

            }
            catch (Exception ex)
            {
                // On any failure the notes are cleared, so notes from a previously chosen venue do
                // not stay on screen.
                VenueNotes.Text = "";
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Matches the score entries to the chosen outcome. Walkovers, void, abandoned and
        /// involuntary walkover carry no score, so every score field is emptied and locked. Other
        /// outcomes unlock the fields and also clear them unless the outcome is a home win, away
        /// win or draw. Finally the winning side's name label is coloured.
        /// </summary>
        void WinnerTypePicker_SelectedIndexChanged(object sender, ListData e)
        {
            try
            {
                if (WinnerTypePicker.SelectedItem.Value == HomeWalkOverText
                           || WinnerTypePicker.SelectedItem.Value == AwayWalkOverText
                           || WinnerTypePicker.SelectedItem.Value == "Void"
                           || WinnerTypePicker.SelectedItem.Value == "Abandoned"
                           || WinnerTypePicker.SelectedItem.Value == "Involuntary Walkover")
                {
                    this.Participant1Entry.Text = null;
                    this.Participant2Entry.Text = null;

                    this.Participant1RubbersEntry.Text = null;
                    this.Participant2RubbersEntry.Text = null;

                    this.Match1Entry.Text = null;
                    this.Match2Entry.Text = null;

                    this.ManualScore1Entry.Text = null;
                    this.ManualScore2Entry.Text = null;

                    this.Participant1Entry.IsEnabled = false;
                    this.Participant2Entry.IsEnabled = false;

                    this.Participant1RubbersEntry.IsEnabled = false;
                    this.Participant2RubbersEntry.IsEnabled = false;

                    this.Match1Entry.IsEnabled = false;
                    this.Match2Entry.IsEnabled = false;

                    this.ManualScore1Entry.IsEnabled = false;
                    this.ManualScore2Entry.IsEnabled = false;

                    // The grid holds home entries in its first half and away entries in its
                    // second, with the entry at offset 1 in each group of three children. With 12
                    // children the loop runs 12 / 6 = 2 times: home entries are children 1 and 4,
                    // and away entries are 1 + 6 = 7 and 4 + 6 = 10.
                    if (ScoreComponentsGridLayout.Children.Count > 0)
                    {
                        int startindex = 1;
                        for (int i = 0; i < ScoreComponentsGridLayout.Children.Count / 6; i++)
                        {
                            // Each of these children is a ContentView wrapping a MyEntry; if the
                            // grid holds anything else the cast throws and the outer catch reports
                            // it.
                            MyEntry ScoreComponent1Entry = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[startindex]).Content;
                            ScoreComponent1Entry.Text = "";
                            ScoreComponent1Entry.IsEnabled = false;
                            MyEntry ScoreComponent2Entry = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[startindex + ScoreComponentsGridLayout.Children.Count / 2]).Content;
                            ScoreComponent2Entry.Text = "";
                            ScoreComponent2Entry.IsEnabled = false;
                            startindex = startindex + 3;
                        }
                    }
                }
                else
                {
                    // Score text is kept for home win, away win and draw, so switching between
                    // these outcomes does not wipe scores already typed in; any other value clears
                    // them.
                    if (WinnerTypePicker.SelectedItem != null && !WinnerTypePicker.SelectedItem.Value.Equals(HomeWinText)
                      && !WinnerTypePicker.SelectedItem.Value.Equals(AwayWinText)
                      && !WinnerTypePicker.SelectedItem.Value.Equals("Draw"))
                    {
                        this.Participant1Entry.Text = null;
                        this.Participant2Entry.Text = null;

                        this.Participant1RubbersEntry.Text = null;
                        this.Participant2RubbersEntry.Text = null;

                        this.Match1Entry.Text = null;
                        this.Match2Entry.Text = null;

                        this.ManualScore1Entry.Text = null;
                        this.ManualScore2Entry.Text = null;
                    }
                    // Every outcome that reaches this branch re-enables the fields, undoing the
                    // lock set by the branch above.
                    this.Participant1Entry.IsEnabled = true;
                    this.Participant2Entry.IsEnabled = true;

                    this.Participant1RubbersEntry.IsEnabled = true;
                    this.Participant2RubbersEntry.IsEnabled = true;

                    this.Match1Entry.IsEnabled = true;
                    this.Match2Entry.IsEnabled = true;

                    this.ManualScore1Entry.IsEnabled = true;
                    this.ManualScore2Entry.IsEnabled = true;

                    if (ScoreComponentsGridLayout.Children.Count > 0)
                    {
                        int startindex = 1;
                        for (int i = 0; i < ScoreComponentsGridLayout.Children.Count / 6; i++)
                        {
                            MyEntry ScoreComponent1Entry = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[startindex]).Content;
                            MyEntry ScoreComponent2Entry = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[startindex + ScoreComponentsGridLayout.Children.Count / 2]).Content;
                            // Applies the same keep-or-clear rule as the entries above to each
                            // score component pair.
                            if (WinnerTypePicker.SelectedItem != null && !WinnerTypePicker.SelectedItem.Value.Equals(HomeWinText)
                                               && !WinnerTypePicker.SelectedItem.Value.Equals(AwayWinText)
                                               && !WinnerTypePicker.SelectedItem.Value.Equals("Draw"))
                            {
                                ScoreComponent2Entry.Text = "";
                                ScoreComponent1Entry.Text = "";
                            }
                            ScoreComponent1Entry.IsEnabled = true;
                            ScoreComponent2Entry.IsEnabled = true;
                            startindex = startindex + 3;
                        }
                    }
                }

                // Both names return to the default colour first, so an earlier highlight does not
                // linger. The home name then turns light red for a home win or home walkover, and
                // the away name for an away win or away walkover. Draw, void and the other
                // outcomes leave both names in the default colour.
                this.Player1NameLabel.TextColor = CustomColors.CustomLabelColor;
                this.Player2NameLabel.TextColor = CustomColors.CustomLabelColor;
                if (WinnerTypePicker.SelectedItem.Value == HomeWinText || WinnerTypePicker.SelectedItem.Value == HomeWalkOverText)
                {
                    this.Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
                }
                if (WinnerTypePicker.SelectedItem.Value == AwayWinText || WinnerTypePicker.SelectedItem.Value == AwayWalkOverText)
                {
                    this.Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion Event Handler
        #endregion Config
        #region Methods
        /// <summary>
        /// Shows at most one toast when the view appears, checked in order: entry date passed, then
        /// payment not satisfied for each participant, then payment not satisfied for either
        /// participant. A condition whose message is empty is skipped and the next one is tried.
        /// </summary>
        public void OnAppearing()
        {

            if (Model.IsEntryDatePassed && Model.DatePassedMessage.IsNotNullOrEmpty())
            {
                DependencyService.Get<IToastNotification>().ShowMessage(Model.DatePassedMessage, false);
            }
            else if (!Model.IsPaymentRuleSatisfiedForEachParticipant && Model.PaymentMessage.IsNotNullOrEmpty())
            {
                DependencyService.Get<IToastNotification>().ShowMessage(Model.PaymentMessage, false);
            }
            else if (!Model.IsPaymentRuleSatisfiedForEitherParticipant && Model.PaymentMessage.IsNotNullOrEmpty())
            {
                DependencyService.Get<IToastNotification>().ShowMessage(Model.PaymentMessage, false);
            }
        }

        /// <summary>
        /// Removes the result screen and ignores any error from that step, then pops this view's
        /// navigation stack in every case.
        /// </summary>
        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await MethodExtensions.RemoveResultScreen();
            }
            catch (Exception ex)
            {
            }
            this.Navigation.PopAsync();
        }

        /// <summary>
        /// Saves the result. For cricket, at least one bat-first box must be ticked before the form
        /// is even validated. After validation, the form values are gathered into a MatchResultView
        /// and sent to the service that matches the activity type.
        /// </summary>
        async void SaveButton_Clicked(object sender, EventArgs e)
        {

            try
            {
                if (isCricket && !HomeTeamBatFirstCheckbox.Checked && !AwayTeamBatFirstCheckbox.Checked)
                {
                    // The message is shown and the save stops before validation or any request.
                    await MethodExtensions.ErrorMessage(null, "Please select bat first.");
                    return;
                }

                // When ValidateForm fails, nothing is built or sent.
                if (ValidateForm())
                {
                    // The home side's participant is the selected home team, or an empty string
                    // when none is selected; its score components come from HomeScoreComponents.
                    Common.MatchSide HomeSide = new Common.MatchSide
                    {
                        ParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value,
                        PreviousMatchId = null,
                        Seed = null,
                        Members = null,
                        MRUValuePlural = null,
                        PlayerRecords = null,
                        ScoreComponents = HomeScoreComponents
                    };
                    // Each score field is converted only when it has text; an empty field leaves
                    // that property at its default. Non-numeric text makes Convert.ToDecimal
                    // throw, which sends control to the outer catch before anything is saved.
                    if (!string.IsNullOrEmpty(Participant1Entry.Text))
                    {
                        HomeSide.MRU = Convert.ToDecimal(Participant1Entry.Text);
                    }
                    if (!string.IsNullOrEmpty(Match1Entry.Text))
                    {
                        HomeSide.MRUValue = Convert.ToDecimal(Match1Entry.Text);
                    }
                    if (!string.IsNullOrEmpty(Participant1RubbersEntry.Text))
                    {
                        HomeSide.SubMatch = Convert.ToDecimal(Participant1RubbersEntry.Text);
                    }
                    if (!string.IsNullOrEmpty(ManualScore1Entry.Text))
                    {
                        HomeSide.ManualScore = Convert.ToDecimal(ManualScore1Entry.Text);
                    }

                    Common.MatchSide AwaySide = new Common.MatchSide();
                    try
                    {
                        // The away participant is the one non-empty list entry that is not the
                        // home team. With no such entry it is null; with more than one,
                        // SingleOrDefault throws and the catch also sets it to null.
                        var AwayParticipantID = Model.ParticipantList.SingleOrDefault(x => x.Value != null && x.Value != "" && x.Value != HomeSide.ParticipantId);

                        if (AwayParticipantID != null)
                        {
                            AwaySide.ParticipantId = AwayParticipantID.Value;
                        }
                        else
                        {
                            AwaySide.ParticipantId = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        AwaySide.ParticipantId = null;
                    }
                    AwaySide.PreviousMatchId = null;
                    AwaySide.Seed = null;
                    AwaySide.Members = null;
                    AwaySide.MRUValuePlural = null;
                    AwaySide.PlayerRecords = null;
                    AwaySide.ScoreComponents = AwayScoreComponents;
                    if (!string.IsNullOrEmpty(Participant2Entry.Text))
                    {
                        AwaySide.MRU = Convert.ToDecimal(Participant2Entry.Text);
                    }
                    if (!string.IsNullOrEmpty(Match2Entry.Text))
                    {
                        AwaySide.MRUValue = Convert.ToDecimal(Match2Entry.Text);
                    }
                    if (!string.IsNullOrEmpty(Participant2RubbersEntry.Text))
                    {
                        AwaySide.SubMatch = Convert.ToDecimal(Participant2RubbersEntry.Text);
                    }
                    if (!string.IsNullOrEmpty(ManualScore2Entry.Text))
                    {
                        AwaySide.ManualScore = Convert.ToDecimal(ManualScore2Entry.Text);
                    }

                    Common.Match match = new Common.Match();
                    // Each flag compares the picker value with one outcome; the ?. operator keeps
                    // a missing selection from throwing, and in that case every flag is false.
                    bool winnerselected = WinnerTypePicker.SelectedItem?.Value == HomeWinText ? true : false;
                    bool loserselected = WinnerTypePicker.SelectedItem?.Value == AwayWinText ? true : false;
                    bool drawselected = WinnerTypePicker.SelectedItem?.Value == "Draw" ? true : false;
                    bool walkoverselected = WinnerTypePicker.SelectedItem?.Value == HomeWalkOverText ? true : false;
                    bool walkunderselected = WinnerTypePicker.SelectedItem?.Value == AwayWalkOverText ? true : false;
                    bool voidSelected = WinnerTypePicker.SelectedItem?.Value == "Void" ? true : false;
                    bool abandonedSelected = WinnerTypePicker.SelectedItem?.Value == "Abandoned" ? true : false;
                    bool involuntaryWalkover = WinnerTypePicker.SelectedItem?.Value == "Involuntary Walkover" ? true : false;

                    // Two chains run one after the other: the first sets a home or away win, the
                    // second sets the other outcomes. If the picker value matches none of them,
                    // Result keeps the default value of a new Match.
                    if (winnerselected)
                    {
                        match.Result = MatchResult.Home;
                    }
                    else if (loserselected)
                    {
                        match.Result = MatchResult.Away;
                    }

                    if (walkoverselected)
                    {
                        match.Result = MatchResult.HomeWalkover;
                    }
                    else if (walkunderselected)
                    {
                        match.Result = MatchResult.AwayWalkover;
                    }
                    else if (WinnerTypePicker.SelectedItem?.Value == "Draw")
                    {
                        match.Result = MatchResult.Draw;
                    }
                    else if (voidSelected)
                    {
                        match.Result = MatchResult.Void;
                    }
                    else if (abandonedSelected)
                    {
                        match.Result = MatchResult.Abandoned;
                    }
                    else if(involuntaryWalkover)
                    {
                        match.Result = MatchResult.InvolunteryWalkover;

                    }

                    string PlayDate = "";

                    // A DateTime.MinValue is treated as "no date chosen", which leaves PlayDate
                    // empty.
                    if (DatePicker.SelectedDate != DateTime.MinValue)
                    {
                        try
                        {
                            // Formats with the invariant culture as a two-digit day, unpadded
                            // month and four-digit year separated by slashes, so day 5 of month 3
                            // becomes "05/3/" followed by the year. A formatting error leaves
                            // PlayDate empty.
                            PlayDate = DatePicker.SelectedDate.Date.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    // Only the match id is taken from the model; the type is always Single, and
                    // the division, season and ladder ids are sent as null.
                    match.Id = Model.Match.Id;
                    match.Type = MatchType.Single;
                    match.Home = HomeSide;
                    match.Away = AwaySide;
                    match.Locked = false;
                    // The time is sent as the default string form of TimePicker.SelectedTime.
                    match.Time = TimePicker.SelectedTime.ToString();
                    match.Notes = NotesEditor.Text;
                    match.HomeParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value;
                    match.TournamentScoreCard = null;
                    match.VenueId = drpVenue.SelectedItem == null ? "" : drpVenue.SelectedItem.Value;
                    match.IsTournamentMatch = false;
                    match.TournamentName = null;
                    match.ScoreCard = null;
                    match.LeagueScoreCard = null;
                    match.FixtureState = FixtureState.FixtureMatch;
                    match.ChangeRequest = null;
                    // playersRecordSubView recalculates the team-sheet approvals from the model's
                    // values; the four player lists below are recalculated the same way.
                    match.HomeApproval = playersRecordSubView.CalculateTeamSheetApproval(Model.HomeApproval, PlayerTypeEnum.HomeApproval);
                    match.AwayApproval = playersRecordSubView.CalculateTeamSheetApproval(Model.AwayApproval, PlayerTypeEnum.AwayApproval);
                    match.DivisionId = null;
                    match.SeasonId = null;
                    match.LadderId = null;

                    // Most fields are sent as null or false. The request carries the match, the
                    // recalculated player lists, the edit permissions, the community id part after
                    // the slash, the user name and the formatted play date.
                    var newMatchResultView = new Common.MatchResultView
                    {
                        ActivityId = Model.ActivityId,
                        RoundIndex = Model.RoundIndex,
                        MatchIndex = Model.MatchIndex,
                        ReadOnly = Model.ReadOnly,
                        Reset = false,
                        MRUPlural = null,
                        MatchId = null,
                        ParticipantList = null,
                        VenueList = null,
                        VenueNotes = null,
                        HomeCaptain = null,
                        AwayCaptain = null,
                        MRU = null,
                        SubMatchPlural = null,
                        SubMatch = null,
                        MRUValuePlural = null,
                        IsOrganiser = false,
                        AwayTeam = null,
                        HomeTeam = null,
                        CanEdit = true,
                        ActivityType = null,
                        PlayerTermPlural = null,
                        SportsConfig = null,
                        IsCompMgmt = false,
                        Match = match,
                        HomeName = null,
                        AwayName = null,
                        HomePlayers = playersRecordSubView.CalculatePlayerScore(Model.HomePlayers, PlayerTypeEnum.HomePlayer),
                        HomeReserves = playersRecordSubView.CalculatePlayerScore(Model.HomeReserves, PlayerTypeEnum.HomeReserve),
                        AwayPlayers = playersRecordSubView.CalculatePlayerScore(Model.AwayPlayers, PlayerTypeEnum.AwayPlayer),
                        AwayReserves = playersRecordSubView.CalculatePlayerScore(Model.AwayReserves, PlayerTypeEnum.AwayReserve),
                        HomeTmId = null,
                        AwayTmId = null,
                        IsLinkedTeamManager = false,
                        League = null,
                        ResultHeading = null,
                        IsHomeCaptainOrTm = false,
                        IsAwayCaptainOrTm = false,
                        HomeApproval = null,
                        AwayApproval = null,
                        PlayerActions = null,
                        Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                        Username = Settings.UserName,
                        PlayedOnforMobile = PlayDate,
                        CurrentUserCanEditDate = Model.CurrentUserCanEditDate,
                        CurrentUserCanEditResult = Model.CurrentUserCanEditResult,
                        IsDeleteMatchCard = IsDeleteMatchCard,
                        IsSingleMRUSport = Model.IsSingleMRUSport,
                        NameUserIdPair = Model.NameUserIdPair
                    };

                    // OnlySaveStats is true only when the home/away values are unchanged and the
                    // app-wide stats flag is set. The flag is reset right after, so it applies to
                    // this save attempt only.
                    if (IsHomeAwayValueChange == false && App.IsSaveStatsValueChange == true)
                    {
                        newMatchResultView.OnlySaveStats = true;
                    }
                    else
                    {
                        newMatchResultView.OnlySaveStats = false;
                    }
                    App.IsSaveStatsValueChange = false;

                    // For cricket, StoreDLData is called before the document is built from the
                    // target score label, the bat-first boxes and the suspension scores. An
                    // existing DL document keeps its Id; otherwise the Id is an empty string.
                    if (isCricket)
                    {
                        StoreDLData();
                        newMatchResultView.DLDocument = new DuckworthLewisDocument
                        {
                            Id = Model.DLDocument != null ? Model.DLDocument.Id : "",
                            TargetScore = DLTargetScoreValueLabel.Text,
                            HomeTeamBatFirst = HomeTeamBatFirstCheckbox.Checked,
                            AwayTeamBatFirst = AwayTeamBatFirstCheckbox.Checked,
                            HomeTeamSuspension = HomeTeamSuspensionScore,
                            AwayTeamSuspension = AwayTeamSuspensionScore,
                            MatchId = Model.Match.Id,
                        };
                    }


                    // Model.ActivityType is compared in lower case. Both tournament kinds are sent
                    // as "Tournament", while the model's own ActivityType string is still passed
                    // to the service. For activity types other than tournament and ladder, no
                    // request is made.
                    if (Model.ActivityType == ActivityType.Tournament.ToString().ToLower() || Model.ActivityType == ActivityType.NRLTournament.ToString().ToLower())
                    {

                        newMatchResultView.ActivityType = ActivityType.Tournament.ToString();
                        TournamentServices tournamentservice = new TournamentServices();
                        string response = "";
                        CustomContentPage customMasterDetailPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                        customMasterDetailPage.ShowPopup(ProgressLoadingView, true);

                        try
                        {
                            response = await tournamentservice.SaveMatchWithMatchCard(newMatchResultView, SelectedMediaFile, Model.ActivityType);
                        }
                        finally
                        {
                            CustomContentPage customMasterDetailPage2 = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                            customMasterDetailPage2.ClosePopup();
                        }

                        // The tournament service reports success as the text "success", compared
                        // ignoring case; any other text is shown as an error and this page stays
                        // on the stack.
                        if (response.ToLower() == "success")
                        {
                            // On success, RefreshFixtureList is set to true and the result screen
                            // is removed, with errors from that step ignored. The page is then
                            // popped unless isFromTeamHub is set, and a toast confirms the save.
                            MethodExtensions.RefreshFixtureList = true;
                            try
                            {
                                await MethodExtensions.RemoveResultScreen();
                            }
                            catch (Exception ex)
                            {

                            }
                            if (!isFromTeamHub)
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            DependencyService.Get<IToastNotification>().ShowMessage("Match saved", true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, response);
                        }
                    }
                    else if (Model.ActivityType == ActivityType.Ladder.ToString().ToLower())
                    {

                        newMatchResultView.ActivityType = ActivityType.Ladder.ToString();
                        PlayerLeagueServices gradeleagueServices = new PlayerLeagueServices();

                        string response = "";
                        CustomContentPage customMasterDetailPage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                        customMasterDetailPage.ShowPopup(ProgressLoadingView, true);

                        try
                        {
                            // Unlike the tournament call, the ladder service is not given the
                            // activity type string.
                            response = await gradeleagueServices.SaveMatchWithMatchCard(newMatchResultView, SelectedMediaFile);
                        }
                        finally
                        {
                            CustomContentPage customMasterDetailPage2 = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                            customMasterDetailPage2.ClosePopup();
                        }
                        // The ladder service reports success as "match saved" rather than
                        // "success"; the closing steps that follow are the same as in the
                        // tournament branch.
                        if (response.ToLower() == "match saved")
                        {
                            MethodExtensions.RefreshFixtureList = true;
                            try
                            {
                                await MethodExtensions.RemoveResultScreen();
                            }
                            catch (Exception ex)
                            {

                            }
                            if (!isFromTeamHub)
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            DependencyService.Get<IToastNotification>().ShowMessage("Match saved", true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, response);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception on the save path, including a failed number conversion or a
                // service call error, is reported through ExceptionHelper.
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion Methods
    }
}
