/*
 * Loads one participant's entries in a challenge and shows them as a header (name, avatar, result,
 * pending note, date) plus a list of entries, and lets the user play an entry's video or delete an
 * entry. A New navigation stores the community, challenge and user ids and the unit label from the
 * navigation parameters, then runs RefreshCommand, which calls LoadChallengeAttemptsAsync.
 * LoadingState is shared by every load and keeps two loads from overlapping. Deleting an entry
 * calls the API through _apiClient, shows the server's reply, reloads the page and sets
 * ResultSaveRefreshData on two other challenge page view models.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.ViewModels.Challenges.ChallengeService;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.SynorexVideo;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    public class ChallengeLeaderboardEntryDetailsPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Resolved from the service locator in the constructor and used here only for deletion,
        /// since loading goes through ChallengeServices.
        /// </summary>
        private readonly IApiClient _apiClient;

        /// <summary>
        /// Both ids are set in OnNavigatedTo and sent with every load and delete request.
        /// </summary>
        private string _challengeId = string.Empty;
        private string _communityId = string.Empty;
        
        private string _userId = string.Empty;
        /// <summary>
        /// Set through UnitLabel from the navigation parameter and handed to each entry view model,
        /// while the header Result uses the unit label from the response instead.
        /// </summary>
        private string _unitLabel = string.Empty;

        private string _avatarImage = string.Empty;
        private string _name = string.Empty;
        private string _result = string.Empty;
        private string _pendingApprovalText = string.Empty;
        /// <summary>
        /// Has no initial value, so Date stays null until a load sets it.
        /// </summary>
        private string _date;

        private bool _showUserDetail;
        private bool _canDeleteEntries;

        /// <summary>
        /// Filled from the response after a load and used as the participant id when deleting an
        /// entry.
        /// </summary>
        private string _participantId = string.Empty;

        private LoadingState _loadingState;

        /// <summary>
        /// Getter-only so bindings keep one instance; every load clears it and fills it again.
        /// </summary>
        public ObservableCollection<ChallengeAttemptViewModel> Attempts { get; } = new ObservableCollection<ChallengeAttemptViewModel>();

        public ChallengeLeaderboardEntryDetailsPageViewModel()
        {
            _apiClient = CommonServiceLocator.ServiceLocator.Current.GetInstance<IApiClient>();

            // The async lambdas are not awaited by DelegateCommand.Execute, so calling Execute
            // starts a load and returns before the load ends.
            RefreshCommand = new DelegateCommand(async () => await LoadChallengeAttemptsAsync());
            VideoPlayCommand = new DelegateCommand<ChallengeAttemptViewModel>(async obj => await VideoPlayAsync(obj));
            DeleteCommand = new DelegateCommand<ChallengeAttemptViewModel>(async obj => await DeleteEntryAsync(obj));
        }

        public LoadingState LoadingState
        {
            get => _loadingState;
            private set
            {
                // IsRefreshing is computed from this state, so its change must be raised here too
                // or a bound refresh indicator would not update.
                if (SetProperty(ref _loadingState, value))
                    RaisePropertyChanged(nameof(IsRefreshing));
            }
        }
        
        public string UnitLabel
        {
            get => _unitLabel;
            private set { SetProperty(ref _unitLabel, value); }
        }

        public string AvatarImage
        {
            get => _avatarImage;
            private set { SetProperty(ref _avatarImage, value); }
        }

        public string Name
        {
            get => _name;
            private set { SetProperty(ref _name, value); }
        }

        public string Result
        {
            get => _result;
            private set { SetProperty(ref _result, value); }
        }

        public string PendingApprovalText
        {
            get => _pendingApprovalText;
            private set { SetProperty(ref _pendingApprovalText, value); }
        }

        public string Date
        {
            get => _date;
            private set { SetProperty(ref _date, value); }
        }

        public bool ShowUserDetail
        {
            get => _showUserDetail;
            private set { SetProperty(ref _showUserDetail, value); }
        }

        public bool CanDeleteEntries
        {
            get => _canDeleteEntries;
            private set { SetProperty(ref _canDeleteEntries, value); }
        }

        /// <summary>
        /// True only while LoadChallengeAttemptsAsync is running.
        /// </summary>
        public bool IsRefreshing => (_loadingState == LoadingState.Refreshing);

        public DelegateCommand RefreshCommand { get; }

        public DelegateCommand<ChallengeAttemptViewModel> VideoPlayCommand { get; }

        public DelegateCommand<ChallengeAttemptViewModel> DeleteCommand { get; }

        public void OnNavigatedFrom(INavigationParameters parameters) { }
        
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a New navigation loads data; coming back to the page keeps what is already
            // shown.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Skips the load if entries are already listed or a load is already running.
                if (Attempts.Count > 0)
                    return;
                
                if (LoadingState != LoadingState.None)
                    return;
                
                _communityId = parameters.GetValue<string>("CommunityId");
                _challengeId = parameters.GetValue<string>("ChallengeId");
                _userId = parameters.GetValue<string>("UserId");
                
                UnitLabel = parameters.GetValue<string>("UnitLabel");
                
                RefreshCommand?.Execute();
            }
        }

        //Method to get the list of challenge Attempts for the selected participant
        private async Task LoadChallengeAttemptsAsync()
        {
            // Ignores a refresh that arrives while another load is running.
            if (LoadingState != LoadingState.None)
                return;

            LoadingState = LoadingState.Refreshing;

            // Cleared before the fetch, so the list is empty while loading and stays empty if the
            // request fails.
            Attempts.Clear();

            try
            {
                var challengeServices = new ChallengeServices();
                var response = await challengeServices.GetChallengeAttemptsForUserAsync(_communityId, _challengeId, _userId);

                if (response.IsNotNull())
                {
                    Name = response.Name;
                    AvatarImage = response.ChallengeParticipant.ParticipantImage;

                    // The header result, pending note and date come from the first entry only, and
                    // are cleared first so a participant with no entries left keeps none of them.
                    var attempt = response.ChallengeParticipant.ChallengeEntries.FirstOrDefault();
                    Result = PendingApprovalText = Date = null;

                    var totalComputedResult = response.ChallengeParticipant.TotalComputedResult;
                    // The custom format gives hours, minutes, seconds and hundredths, e.g. 1 h 2
                    // min 3.45 s becomes "01:02:03:45"; hh is only the hours part, so whole days
                    // are not shown.
                    var timeResult = attempt?.TimeResult?.ToString(@"hh\:mm\:ss\:ff");
                    // An empty result becomes null, so later checks treat it as no result.
                    var result = attempt?.Result.IsNotNullOrEmpty() == true ? attempt.Result : null;

                    // Checked in order: an accepted entry with no result shows "PASSED"; otherwise
                    // a Best challenge shows the participant's total, e.g. 42 and "kg" give "42
                    // kg"; otherwise the time, then the raw result; if none apply, Result stays
                    // null.
                    if (ChallengeEntryState.EntryAccepted == attempt?.ChallengeEntryState && attempt.Result.IsNull())
                    {
                        Result = $"PASSED";
                    }
                    else if (response.Challenge.ChallengeOverallResult == ChallengeOverallResult.Best)
                    {
                        Result = $"{totalComputedResult} {response.UnitLabel}";
                    }
                    else if (timeResult.IsNotNullOrEmpty())
                    {
                        Result = $"{timeResult} {response.UnitLabel}";
                    }
                    else if (result.IsNotNullOrEmpty())
                    {
                        Result = $"{result} {response.UnitLabel}";
                    }

                    // The text starts with " - " so it can follow the result directly.
                    if (ChallengeEntryState.AwaitingApproval == attempt?.ChallengeEntryState)
                    {
                        PendingApprovalText = " - pending approval";
                    }

                    // Best challenges show a total, not a single entry, so no date is shown for
                    // them; the month name comes from the current culture.
                    if (response.Challenge.ChallengeOverallResult != ChallengeOverallResult.Best && attempt?.Date.IsNotNull() == true)
                    {
                        Date = $"{attempt.Date.Value.ToString("dd MMMM yyyy")}";
                    }

                    ShowUserDetail = true;
                    // Whether entries can be deleted comes from the server response.
                    CanDeleteEntries = response.CanDeleteEntries;
                    _participantId = response.ChallengeParticipant.Id;

                    if (response.ChallengeParticipant.ChallengeEntries.IsNotNullAndEmpty())
                    {
                        // Each entry is wrapped together with the page's unit label.
                        var items = response.ChallengeParticipant.ChallengeEntries.Select(a => new ChallengeAttemptViewModel(_unitLabel, a)).ToList();

                        foreach (var item in items)
                        {
                            // For challenges that are not Best, the header already shows the first
                            // entry's result, so that item hides its own.
                            if (items.IndexOf(item) == 0 && response.Challenge.ChallengeOverallResult != ChallengeOverallResult.Best)
                            {
                                item.ShowResult = false;
                            }

                            // When the user may not view participants' media, each item loses its
                            // photo and video links and the not-supported flag is cleared.
                            if (!response.CanViewParticipantsPhotosAndVideos)
                            {
                                item.VideoEvidenceUrl = null;
                                item.PhotoEvidenceUrl = null;
                                item.VideoNotSupported = false;
                            }

                            Attempts.Add(item);
                        }
                    }
                }
                else
                {
                    await MethodExtensions.XamlErrorMessage(null, response?.Message);
                }
            }
            catch (Exception ex)
            {
                // The error is reported to App Center and the user sees no message; the list stays
                // as far as it was filled.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            // Runs after success and after a caught exception alike, so a failed load still lets a
            // later refresh start.
            LoadingState = LoadingState.None;
        }

        //Method to play video
        private async Task VideoPlayAsync(ChallengeAttemptViewModel model)
        {
            try
            {
                // Pushes a VideoPage for the entry's video onto the main page's navigation stack;
                // any error is swallowed.
                await Application.Current.MainPage.Navigation.PushAsync(new VideoPage(model.VideoEvidenceUrl));
            }
            catch (Exception)
            {
            }
        }

        //Method to delete a challenge entry
        private async Task DeleteEntryAsync(ChallengeAttemptViewModel model)
        {
            try
            {
                // The casts below need MainPage to be a NavigationPage whose current page
                // implements ICustomContentPage.
                var popup = new LoadingView("Loading");

                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(popup, true);
                
                // The participant id goes through StripCollectionName before it is sent; the entry
                // id comes from the tapped item.
                var response = await _apiClient.Challenges.DeleteChallengeAttemptAsync(_communityId, _challengeId, _participantId.StripCollectionName(), model.EntryId);

                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // Shows the result text the server sent back.
                await Application.Current.MainPage.DisplayAlert(null, response?.Result, "OK");
                
                // Reloads this page and raises the refresh flags on the leaderboard and admin
                // results page view models.
                RefreshCommand?.Execute();
                ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
            }
            catch (Exception)
            {
                ((ICustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }
    }
}
