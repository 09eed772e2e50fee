/*
 * Shows one team of a team challenge and lets the user act on it. LoadManageTeamData fetches the
 * team into _team, and ShowTeam rebuilds the two bound collections and the permission flags from
 * it. Every command reads _team, ChallengeModel and CommunityId, so ChallengeModel, and
 * selectedEntry when a row was tapped, must be set before the first load. Actions that change the
 * team set the leaderboard's static ResultSaveRefreshData flag. Deleting or leaving then pops the
 * page, while the other actions reload the team in the mode remembered from the first load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.Challenges;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// One team of a team challenge: its members and, for its leaders, the people asking to join.
    /// Leaders can invite, remove members, answer applicants and delete the team; members can
    /// leave it.
    /// </summary>
    public class ChallengeManageTeamViewModel : BindableBase
    {
        private readonly IApiClient _apiClient;
        private TeamChallengeModel _team;
        /// <summary>
        /// Stored on every load so that reloads after removing a member or answering an applicant
        /// fetch the same team again.
        /// </summary>
        private bool _isFromManageTeam;
        private string _teamName;
        private bool _noData;
        private bool _showApplicants;
        private bool _canManageTeam;
        private bool _canLeaveTeam;

        public ChallengeManageTeamViewModel()
        {
            // The client is resolved once, when the view model is created, and reused by every
            // call.
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
            InviteCommand = new DelegateCommand(async () => await InviteAsync());
            DeleteCommand = new DelegateCommand(async () => await DeleteTeamAsync());
            // A null ChallengeModel gives a null id here, and RemoveAsync then returns without
            // asking the user.
            LeaveCommand = new DelegateCommand(async () => await RemoveAsync(ChallengeModel?.UserId, true));
            RemoveParticipateCommand = new DelegateCommand<ChallengeParticipantModel>(async participant => await RemoveAsync(participant?.UserId, false));
            ShowEntryDetailsCommand = new DelegateCommand<ChallengeParticipantModel>(async participant => await ShowEntryDetailsAsync(participant));
            // The bool is the reject flag, so approving passes false and rejecting passes true.
            ApproveParticipantCommand = new DelegateCommand<ChallengeApplicantModel>(async applicant => await AnswerApplicantAsync(applicant, false));
            RejectParticipantCommand = new DelegateCommand<ChallengeApplicantModel>(async applicant => await AnswerApplicantAsync(applicant, true));
        }

        /// <summary>
        /// The challenge the team belongs to.
        /// </summary>
        public ChallengeModel ChallengeModel { get; set; }

        /// <summary>
        /// The leaderboard row that was tapped; null when the user opened their own team.
        /// </summary>
        public ChallengeLeaderboardEntryViewModel selectedEntry { get; set; }

        public ObservableCollection<ChallengeParticipantModel> ParticipantsList { get; } = new ObservableCollection<ChallengeParticipantModel>();
        public ObservableCollection<ChallengeApplicantModel> Applicants { get; } = new ObservableCollection<ChallengeApplicantModel>();

        public DelegateCommand InviteCommand { get; }
        public DelegateCommand DeleteCommand { get; }
        public DelegateCommand LeaveCommand { get; }
        public DelegateCommand<ChallengeParticipantModel> RemoveParticipateCommand { get; }
        public DelegateCommand<ChallengeParticipantModel> ShowEntryDetailsCommand { get; }
        public DelegateCommand<ChallengeApplicantModel> ApproveParticipantCommand { get; }
        public DelegateCommand<ChallengeApplicantModel> RejectParticipantCommand { get; }

        public string TeamName
        {
            get => _teamName;
            private set => SetProperty(ref _teamName, value);
        }

        public bool NoData
        {
            get => _noData;
            private set => SetProperty(ref _noData, value);
        }

        public bool ShowApplicants
        {
            get => _showApplicants;
            private set => SetProperty(ref _showApplicants, value);
        }

        public bool CanManageTeam
        {
            get => _canManageTeam;
            private set => SetProperty(ref _canManageTeam, value);
        }

        public bool CanLeaveTeam
        {
            get => _canLeaveTeam;
            private set => SetProperty(ref _canLeaveTeam, value);
        }

        /// <summary>
        /// Read again on each use, so calls always carry the current community from Settings after
        /// StripCollectionName.
        /// </summary>
        private string CommunityId => Settings.CurrentCommunityId.StripCollectionName();

        /// <summary>
        /// Loads the team at the tapped row's position, or the user's own team.
        /// </summary>
        public async void LoadManageTeamData(bool isFromManageTeam)
        {
            _isFromManageTeam = isFromManageTeam;
            // With no challenge nothing is fetched, and the lists keep whatever they showed
            // before.
            if (ChallengeModel == null)
            {
                return;
            }
            // Captured once so the loading popup is closed on the same page it was shown on, or
            // skipped when no such page exists.
            var page = CurrentPage;
            try
            {
                page?.ShowPopup(new LoadingView("Loading"), true);
                // A tapped row is used only when not opened from manage team. For example, with
                // isFromManageTeam false and a row at Position 3, the team at 3 is fetched; with
                // isFromManageTeam true, MyResult.Key is used even if a row is set.
                int position = !isFromManageTeam && selectedEntry != null ? selectedEntry.Position : ChallengeModel.MyResult.Key;
                _team = await _apiClient.Challenges.GetTeamTrackerGroupContainersAsync(CommunityId, position, ChallengeModel.UserId);
                page?.ClosePopup();
                // Runs only when the call succeeds; on failure the previous lists and flags stay
                // as they were.
                ShowTeam();
            }
            catch (Exception ex)
            {
                // The popup is closed here as well so a failed call does not leave the loading
                // view up. The method is async void, so errors must be caught here.
                page?.ClosePopup();
                Crashes.TrackError(ex);
            }
        }

        private void ShowTeam()
        {
            // Clearing first makes a reload replace rows instead of appending. A null team leaves
            // both lists empty and NoData set, while TeamName and the permission flags keep their
            // earlier values.
            ParticipantsList.Clear();
            Applicants.Clear();
            if (_team == null)
            {
                NoData = true;
                return;
            }
            // The tracker group's name is preferred, and the team's own name is the fallback.
            TeamName = _team.TeamTrackerGroup?.Name ?? _team.Name;
            // A null participant list or no row matching the user's id counts as not a member.
            bool isMember = _team.ParticipantList?.Any(x => x.Value?.ParticipantId == ChallengeModel.UserId) == true;
            CanManageTeam = _team.ManageTeam || _team.IsLeader;
            // Leaders and managers can delete but not leave; a non-member viewing another team can
            // do neither.
            CanLeaveTeam = isMember && !CanManageTeam;

            if (_team.ParticipantList != null)
            {
                // Null entries are skipped, and each dictionary key becomes the row's position.
                foreach (var entry in _team.ParticipantList.Where(x => x.Value != null))
                {
                    var participant = entry.Value;
                    // The total result is shown when present, otherwise the best result.
                    var result = participant.TotalComputedResult.IsNotNullOrEmpty() ? participant.TotalComputedResult : participant.BestComputedResult;
                    // The remove button is hidden on the user's own row, so a manager cannot
                    // remove themselves. Date is the last entry's date, or null when there are no
                    // entries.
                    ParticipantsList.Add(new ChallengeParticipantModel
                    {
                        ChallengeId = participant.ChallengeId,
                        ParticipantId = participant.Id,
                        UserId = participant.ParticipantId,
                        AvatarUrl = participant.ParticipantImage.IsNotNullOrEmpty() ? participant.ParticipantImage : "person.png",
                        Username = participant.Name,
                        Score = MethodExtensions.ScoreText(result, ChallengeModel.UnitLabel),
                        Position = entry.Key,
                        Date = participant.ChallengeEntries?.LastOrDefault()?.Date?.ToString("dd/MM/yyyy"),
                        isRemoveVisible = CanManageTeam && participant.ParticipantId != ChallengeModel.UserId
                    });
                }
            }
            // Applicants are listed only for users who can manage the team.
            if (CanManageTeam && _team.Applicants != null)
            {
                foreach (var applicant in _team.Applicants)
                {
                    Applicants.Add(new ChallengeApplicantModel
                    {
                        Id = applicant.Id,
                        ParticipantId = applicant.ParticipantId,
                        Name = applicant.Name,
                        ChallengeId = applicant.ChallengeId,
                        ContainerId = applicant.ContainerId,
                        TeamTrackerGroupId = applicant.TeamTrackerGroupId,
                        DateApplied = applicant.DateApplied,
                        Tracker = applicant.Tracker
                    });
                }
            }
            // NoData depends on members alone, so a team with applicants but no members still
            // reports no data.
            NoData = ParticipantsList.Count == 0;
            ShowApplicants = Applicants.Count > 0;
        }

        private async Task InviteAsync()
        {
            try
            {
                // The team's join link is preferred over the challenge's; with neither, nothing is
                // shared.
                var joinUrl = _team?.JoinUrl ?? ChallengeModel?.JoinUrl;
                if (joinUrl.IsNotNullOrEmpty())
                {
                    await Share.RequestAsync(new ShareTextRequest { Title = TeamName, Uri = joinUrl });
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private async Task DeleteTeamAsync()
        {
            try
            {
                // There is nothing to delete without a tracker group, and answering "No" cancels.
                if (_team?.TeamTrackerGroup == null ||
                    !await Application.Current.MainPage.DisplayAlert(null, "Delete this team?", "Yes", "No"))
                {
                    return;
                }
                // Deletes by the group's ContainerId, acting as the current user.
                await _apiClient.Challenges.TeamTrackerGroupDelete(CommunityId, _team.TeamTrackerGroup.ContainerId, ChallengeModel.UserId);
                // Static flag that tells the leaderboard to reload its data.
                ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = true;
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Takes a user out of the challenge's team sign-up: the user themselves when leaving, a
        /// member when a leader removes them.
        /// </summary>
        private async Task RemoveAsync(string userId, bool isLeaving)
        {
            try
            {
                if (userId.IsNullOrEmpty() ||
                    !await Application.Current.MainPage.DisplayAlert(null, isLeaving ? "Leave this team?" : "Remove this member?", "Yes", "No"))
                {
                    return;
                }
                // Leaving and removing use the same call and differ only in userId. Any message
                // returned by the API is shown before continuing.
                var result = await _apiClient.Challenges.CancelApplication(CommunityId, ChallengeModel.Id, ChallengeModel.GroupPlayManagerId, userId);
                if (result?.Message.IsNotNullOrEmpty() == true)
                {
                    await Application.Current.MainPage.DisplayAlert(null, result.Message, "OK");
                }
                ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = true;
                // A user who left no longer belongs to the team, so the page closes; after a
                // removal the team is reloaded instead.
                if (isLeaving)
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    // Not awaited, because LoadManageTeamData is async void; this method finishes
                    // before the reload does.
                    LoadManageTeamData(_isFromManageTeam);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private async Task AnswerApplicantAsync(ChallengeApplicantModel applicant, bool reject)
        {
            try
            {
                // Answers need the team's tracker group; without it, or without an applicant,
                // nothing happens.
                if (applicant == null || _team?.TeamTrackerGroup == null)
                {
                    return;
                }
                // Uses the group's Id, not the ContainerId used for deleting, and the applicant
                // record's Id, not its ParticipantId.
                await _apiClient.Challenges.TeamTrackerApproveRejectAsync(CommunityId, _team.TeamTrackerGroup.Id, ChallengeModel.UserId, applicant.Id, reject);
                ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = true;
                LoadManageTeamData(_isFromManageTeam);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private async Task ShowEntryDetailsAsync(ChallengeParticipantModel participant)
        {
            try
            {
                if (participant == null)
                {
                    return;
                }
                // Opens the entry details for the tapped member's UserId within this challenge.
                await Application.Current.MainPage.Navigation.PushAsync(new ChallengeLeaderboardEntryDetailsPage(CommunityId, ChallengeModel.Id, ChallengeModel.UnitLabel, participant.UserId));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Null when the main page is not a NavigationPage or its current page is not an
        /// ICustomContentPage, so loading popups are then skipped.
        /// </summary>
        private static ICustomContentPage CurrentPage => (Application.Current.MainPage as NavigationPage)?.CurrentPage as ICustomContentPage;
    }
}
