/*
 * Loads a challenge and its leaderboard rows page by page, and forwards the challenge state to the
 * page and to the result entry panel it owns. LoadLeaderboardAsync fetches the challenge.
 * ApplyChallenge then pushes the tab, picker and join button state by MessagingCenter and updates
 * the panel, and ReloadEntriesAsync clears the rows and loads the first page. Later pages come
 * from the view's scrolling, through LoadMoreEntriesAsync or LoadMoreTeamEntriesAsync. Which
 * endpoint serves the rows depends on the session chosen in the panel and the view chosen in the
 * page's picker. A saved result reloads the board through the panel's message or through the
 * static ResultSaveRefreshData flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Api;
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Controls;
using RenraRix.Navigation;
using RenraRix.ViewModels.Pickers;
using RenraRix.Views.Challenges;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// Leaderboard tab of the challenge page. It reloads the challenge, tells the page which tabs
    /// and filters to show, and pages through the leaderboard rows: entrants for individual
    /// challenges, teams for team challenges.
    /// </summary>
    public class ChallengeLeaderboardPageViewModel : BindableBase, INavigationAware, ITabNavigationAware
    {
        /// <summary>
        /// Rows asked for per request; a reply with fewer rows is taken as the last page.
        /// </summary>
        private const int PageSize = 25;

        /// <summary>
        /// Static, so any page can ask for a reload: the next return to the leaderboard reloads it
        /// and clears the flag.
        /// </summary>
        public static bool ResultSaveRefreshData = false;

        private readonly IApiClient _apiClient;
        private string _communityId = string.Empty;
        private string _challengeId = string.Empty;
        private PartialChallengeModel _partialChallenge;
        private ChallengeModel _challengeModel;
        /// <summary>
        /// Value of the view chosen in the picker, such as "MySchool". It stays empty until one is
        /// chosen, and while empty the endpoint without a view filter is used.
        /// </summary>
        private string _whichView;
        /// <summary>
        /// Shared by Entries and TeamEntries. Only the visible collection is filled, so one end
        /// flag serves both.
        /// </summary>
        private bool _hasMoreEntries;
        /// <summary>
        /// Keeps a second page request from starting while one is in flight, for example when the
        /// view reaches its end twice in quick succession.
        /// </summary>
        private bool _isLoadingMore;
        /// <summary>
        /// None between loads; any other value makes LoadLeaderboardAsync and a new navigation
        /// return early.
        /// </summary>
        private LoadingState _loadingState;
        private string _challengeUnitLabel = string.Empty;
        private bool _showPositions;
        private bool _entriesVisible = true;
        private bool _noEntries;
        private bool _canManageTeam;
        private List<TargetItem> _targetItems;
        /// <summary>
        /// Created on the first new navigation and kept for the page's life. Its FilteredGroupPlay
        /// and IsFutureDate decide which rows are fetched.
        /// </summary>
        private ChallengeEnterResultsViewViewModel _enterResultsViewModel;

        public ObservableCollection<ChallengeLeaderboardEntryViewModel> Entries { get; } = new ObservableCollection<ChallengeLeaderboardEntryViewModel>();
        public ObservableCollection<ChallengeLeaderboardEntryViewModel> TeamEntries { get; } = new ObservableCollection<ChallengeLeaderboardEntryViewModel>();

        public ChallengeLeaderboardPageViewModel()
        {
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
            RefreshCommand = new DelegateCommand(async () => await LoadLeaderboardAsync());
            ShowEntryDetailsCommand = new DelegateCommand<ChallengeLeaderboardEntryViewModel>(async entry => await ShowEntryDetailsAsync(entry));
            ShowTeamDetailsCommand = new DelegateCommand<ChallengeLeaderboardEntryViewModel>(async entry => await ShowTeamDetailsAsync(entry, false));
            ManageTeamCommand = new DelegateCommand(async () => await ShowTeamDetailsAsync(null, true));
        }

        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<ChallengeLeaderboardEntryViewModel> ShowEntryDetailsCommand { get; }
        public DelegateCommand<ChallengeLeaderboardEntryViewModel> ShowTeamDetailsCommand { get; }
        public DelegateCommand ManageTeamCommand { get; }

        public LoadingState LoadingState
        {
            get => _loadingState;
            private set
            {
                if (SetProperty(ref _loadingState, value))
                {
                    // IsRefreshing is derived, so its change is raised together with LoadingState
                    // for the pull-to-refresh binding.
                    RaisePropertyChanged(nameof(IsRefreshing));
                }
            }
        }

        public bool IsRefreshing => _loadingState == LoadingState.Refreshing;

        public string ChallengeUnitLabel
        {
            get => _challengeUnitLabel;
            private set => SetProperty(ref _challengeUnitLabel, value);
        }

        public bool ShowPositions
        {
            get => _showPositions;
            private set => SetProperty(ref _showPositions, value);
        }

        /// <summary>
        /// True for individual challenges, whose rows are entrants; false for team challenges,
        /// whose rows are teams.
        /// </summary>
        public bool EntriesVisible
        {
            get => _entriesVisible;
            private set => SetProperty(ref _entriesVisible, value);
        }

        public bool NoEntries
        {
            get => _noEntries;
            private set => SetProperty(ref _noEntries, value);
        }

        public bool CanManageTeam
        {
            get => _canManageTeam;
            private set => SetProperty(ref _canManageTeam, value);
        }

        /// <summary>
        /// The user's milestones, drawn as a strip above the rows.
        /// </summary>
        public List<TargetItem> TargetItems
        {
            get => _targetItems;
            private set
            {
                if (SetProperty(ref _targetItems, value))
                {
                    // ShowTargets is derived, so its change is raised here together with
                    // TargetItems.
                    RaisePropertyChanged(nameof(ShowTargets));
                }
            }
        }

        public bool ShowTargets => TargetItems.IsNotNullAndEmpty();

        public ChallengeEnterResultsViewViewModel EnterResultsViewModel
        {
            get => _enterResultsViewModel;
            private set => SetProperty(ref _enterResultsViewModel, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Unsubscribed while the page is away, so a hidden leaderboard reacts to neither
            // message.
            MessagingCenter.Instance.Unsubscribe<ChallengeEnterResultsViewViewModel>(this, "ChallengeResultCreated");
            MessagingCenter.Instance.Unsubscribe<ChallengeLeaderboardPageViewModel, string>(this, "ChallengeSelectedEventData");
        }

        /// <summary>
        /// A new navigation sets the challenge up and loads it. A back navigation carries either the
        /// view chosen in the page's picker ("ListData"), which reloads the rows for that view, or
        /// nothing, which reloads only when ResultSaveRefreshData was set.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Unsubscribing first keeps one handler per message, however often the page is shown.
            MessagingCenter.Instance.Unsubscribe<ChallengeEnterResultsViewViewModel>(this, "ChallengeResultCreated");
            MessagingCenter.Instance.Subscribe<ChallengeEnterResultsViewViewModel>(this, "ChallengeResultCreated", sender =>
            {
                // Only results saved from this page's own panel trigger the reload.
                if (sender == EnterResultsViewModel)
                {
                    RefreshCommand.Execute();
                }
            });
            MessagingCenter.Instance.Unsubscribe<ChallengeLeaderboardPageViewModel, string>(this, "ChallengeSelectedEventData");
            MessagingCenter.Instance.Subscribe<ChallengeLeaderboardPageViewModel, string>(this, "ChallengeSelectedEventData", (sender, title) =>
            {
                // The title must name a ChallengeEvent value; any other text is ignored.
                // LoadEvents then rebuilds the strip with that filter.
                if (EnterResultsViewModel != null && Enum.TryParse(title, out ChallengeEvent filter))
                {
                    EnterResultsViewModel.LoadEvents(filter);
                }
            });

            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // The page is set up once; a repeated new navigation while a model is loaded or a
                // load is running changes nothing.
                if (_challengeModel != null || LoadingState != LoadingState.None)
                {
                    return;
                }
                _communityId = parameters.GetValue<string>("CommunityId");
                _partialChallenge = parameters.GetValue<PartialChallengeModel>("PartialChallenge");
                _challengeModel = parameters.GetValue<ChallengeModel>("ChallengeModel");
                // The full model's id is used when the caller passed one; otherwise the id comes
                // from the partial model.
                _challengeId = _challengeModel?.Id ?? _partialChallenge?.Id;

                // With no full model, the panel takes its measurement type, unit and media rule
                // from the partial model, and its Model stays null until the first load sets it.
                EnterResultsViewModel = new ChallengeEnterResultsViewViewModel(_communityId, _challengeId,
                    _challengeModel?.ChallengeMeasurementType ?? _partialChallenge.ChallengeMeasurementType,
                    _challengeModel?.UnitLabel ?? _partialChallenge?.ScorePropertyName,
                    _challengeModel?.MustUploadMedia ?? _partialChallenge.MustUploadMedia,
                    "Leaderboard", _challengeModel);
                // The panel's property changes are watched so rows reload when its session filter
                // changes.
                EnterResultsViewModel.PropertyChanged += EnterResultsViewModel_PropertyChanged;
                RefreshCommand.Execute();
            }
            else if (parameters.GetValue<ListData>("ListData") is ListData whichView)
            {
                _whichView = whichView.Value;
                // Reloads only the rows, not the challenge. The picker's value takes effect
                // through FetchEntriesAsync, though a chosen session still takes priority there.
                _ = ReloadEntriesAsync();
            }
            else if (ResultSaveRefreshData)
            {
                RefreshCommand.Execute();
            }
        }

        /// <summary>
        /// Switching to this tab reloads only when a save elsewhere has set the flag.
        /// </summary>
        public void OnTabSelected()
        {
            if (ResultSaveRefreshData)
            {
                RefreshCommand.Execute();
            }
        }

        /// <summary>
        /// Called when the view scrolls to its end; the offset comes from the collection's own
        /// count.
        /// </summary>
        public Task LoadMoreEntriesAsync()
        {
            return LoadMoreAsync(Entries);
        }

        public Task LoadMoreTeamEntriesAsync()
        {
            return LoadMoreAsync(TeamEntries);
        }

        /// <summary>
        /// Reloads the challenge, then sends the page its tab and picker state, and the rows.
        /// </summary>
        private async Task LoadLeaderboardAsync()
        {
            if (LoadingState != LoadingState.None)
            {
                return;
            }
            // The flag is cleared before the request, so a save made while this load runs sets it
            // again and triggers one more reload later.
            LoadingState = LoadingState.Refreshing;
            ResultSaveRefreshData = false;
            try
            {
                var challengeModel = await _apiClient.Challenges.GetChallengeAsync(_communityId, _challengeId);
                // A null reply keeps the model already held, so the page still applies the last
                // known challenge.
                if (challengeModel != null)
                {
                    _challengeModel = challengeModel;
                }
                ApplyChallenge();
                // ApplyChallenge runs first because it sets EntriesVisible, which decides which
                // collection ReloadEntriesAsync fills.
                await ReloadEntriesAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Reset after the catch, so a failed load still lets the next refresh run.
            LoadingState = LoadingState.None;
        }

        private void ApplyChallenge()
        {
            if (_challengeModel == null)
            {
                return;
            }
            var participantType = _challengeModel.Challenge?.ChallengeParticipantType;
            ChallengeUnitLabel = _challengeModel.UnitLabel.IsNotNullOrEmpty() ? _challengeModel.UnitLabel : _partialChallenge?.ScorePropertyName;
            ShowPositions = _challengeModel.ShowPositions;
            // Team and TeamTracker challenges list teams; every other type, and a missing
            // challenge type, lists entrants.
            EntriesVisible = participantType != ChallengeParticipantType.Team && participantType != ChallengeParticipantType.TeamTracker;
            CanManageTeam = _challengeModel.ManageTeam;
            TargetItems = _challengeModel.TargetsView?.IndividualTargets?.TargetItems;
            // Setting the panel's model updates its joined state, participant and team choice for
            // the next submission.
            EnterResultsViewModel.Model = _challengeModel;

            // The "My school" view is offered when the challenge compares entrants by linked data
            // such as their school.
            var whichViews = new List<SelectListItem>();
            if (_challengeModel.Challenge?.LinkedDataFields.IsNotNullAndEmpty() == true)
            {
                // All is marked selected when no view has been chosen yet.
                whichViews.Add(new SelectListItem { Text = "All", Value = ChallengeWhichView.All.ToString(), Selected = _whichView.IsNullOrEmpty() || _whichView == ChallengeWhichView.All.ToString() });
                whichViews.Add(new SelectListItem { Text = "My school", Value = ChallengeWhichView.MySchool.ToString(), Selected = _whichView == ChallengeWhichView.MySchool.ToString() });
            }

            var pageState = new ChallengePageViewModel
            {
                CanApproveResults = _challengeModel.CanApproveResults,
                ShowResultTab = _challengeModel.ShowResultTab,
                ShowMilestone = _challengeModel.TargetRewards.IsNotNullAndEmpty(),
                IsWhichViewpickerVisible = whichViews.Count > 0,
                Milestones = MilestoneViewModel.CreateMilestones(_challengeModel)
            };
            MessagingCenter.Instance.Send(pageState, "ChallengeDetailLoad");
            if (whichViews.Count > 0)
            {
                MessagingCenter.Instance.Send(pageState, "LeaderboardRefresh", whichViews);
            }
            MessagingCenter.Instance.Send(this, "RefreshJoinButton", _challengeModel.HasJoined);
            // The result entry bar shows only while the user may enter results.
            MessagingCenter.Instance.Send(new ChallengeLeaderboardView(), _challengeModel.CanEnterResultsForApp && !_challengeModel.ChallengeHasEnded ? "ShowEnterResultSection" : "HideEnterResultSection");
            // Rebuilds the session strip with no filter after every challenge load.
            EnterResultsViewModel.LoadEvents(null);
        }

        /// <summary>
        /// The collection that ReloadEntriesAsync fills. It follows EntriesVisible, so it must be
        /// read after ApplyChallenge.
        /// </summary>
        private ObservableCollection<ChallengeLeaderboardEntryViewModel> VisibleRows => EntriesVisible ? Entries : TeamEntries;

        private async Task ReloadEntriesAsync()
        {
            Entries.Clear();
            TeamEntries.Clear();
            // Resetting the end flag lets LoadMoreAsync fetch the first page of the new list.
            _hasMoreEntries = true;
            await LoadMoreAsync(VisibleRows);
            // NoEntries is judged from the first page only.
            NoEntries = VisibleRows.Count == 0;
        }

        /// <summary>
        /// Adds the next page of rows. A page shorter than PageSize ends the list; calls made while
        /// a page is loading, or after the end, do nothing.
        /// </summary>
        private async Task LoadMoreAsync(ObservableCollection<ChallengeLeaderboardEntryViewModel> rows)
        {
            if (!_hasMoreEntries || _isLoadingMore || _challengeId.IsNullOrEmpty())
            {
                return;
            }
            _isLoadingMore = true;
            try
            {
                // The offset is the number of rows already held. Example: after two full pages
                // rows.Count is 50, so the third request starts at 50, and a reply of 10 rows then
                // sets the end flag.
                var entries = await FetchEntriesAsync(rows.Count);
                if (entries != null)
                {
                    foreach (var entry in entries)
                    {
                        rows.Add(new ChallengeLeaderboardEntryViewModel(_communityId, _challengeId, entry, ChallengeUnitLabel));
                    }
                }
                // A null reply also ends the list.
                _hasMoreEntries = entries != null && entries.Count >= PageSize;
            }
            catch (Exception ex)
            {
                // A failed request ends paging until the next reload, so scrolling does not retry
                // it over and over.
                _hasMoreEntries = false;
                Crashes.TrackError(ex);
            }
            finally
            {
                _isLoadingMore = false;
            }
        }

        /// <summary>
        /// Rows for one session when one is chosen in the result entry bar, otherwise rows for the
        /// chosen view, otherwise all rows.
        /// </summary>
        private async Task<IReadOnlyList<LeaderboardEntryModel>> FetchEntriesAsync(int offset)
        {
            var filteredGroupPlay = EnterResultsViewModel?.FilteredGroupPlay;
            if (filteredGroupPlay.IsNotNullOrEmpty())
            {
                // A session filter wins over the picker's view, and the panel's IsFutureDate flag
                // is passed along with it.
                var model = await _apiClient.Challenges.GetChallengeLeadearboardEntriesForGPAsync(_communityId, _challengeId, filteredGroupPlay, EnterResultsViewModel.IsFutureDate, offset, PageSize);
                return model?.ParticipantList;
            }
            if (_whichView.IsNotNullOrEmpty())
            {
                return await _apiClient.Challenges.GetChallengeLeadearboardEntriesByWhichViewAsync(_communityId, _challengeId, offset, _whichView, PageSize);
            }
            return await _apiClient.Challenges.GetChallengeLeadearboardEntriesAsync(_communityId, _challengeId, offset, PageSize);
        }

        private void EnterResultsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChallengeEnterResultsViewViewModel.FilteredGroupPlay))
            {
                // Not awaited; LoadMoreAsync handles its own request errors.
                _ = ReloadEntriesAsync();
            }
        }

        /// <summary>
        /// A null entry does nothing. The details page gets the entry's user id and the unit label
        /// for its values.
        /// </summary>
        private async Task ShowEntryDetailsAsync(ChallengeLeaderboardEntryViewModel entry)
        {
            try
            {
                if (entry == null)
                {
                    return;
                }
                await Application.Current.MainPage.Navigation.PushAsync(new ChallengeLeaderboardEntryDetailsPage(_communityId, _challengeId, ChallengeUnitLabel, entry.UserId));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// A team row opens that team; the manage button opens the user's own team.
        /// </summary>
        private async Task ShowTeamDetailsAsync(ChallengeLeaderboardEntryViewModel entry, bool isFromManageTeam)
        {
            try
            {
                // A row tap needs a row. The manage button passes none and opens the team page
                // with isFromManageTeam set.
                if (_challengeModel == null || (entry == null && !isFromManageTeam))
                {
                    return;
                }
                await Application.Current.MainPage.Navigation.PushAsync(new ChallengeManageTeamView(_challengeModel, entry, isFromManageTeam));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
