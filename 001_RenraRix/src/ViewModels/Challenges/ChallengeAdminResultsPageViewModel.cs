/*
 * Loads a challenge's participants and their entered results from the API and shows them, filtered
 * by username, on an admin results page. The first New navigation reads the challenge and
 * community from the navigation parameters, builds one shared EnterResultsViewModel and starts a
 * load. LoadChallengeParticipantsAsync fills two backing lists, and ApplyFilter copies the
 * matching items from them into the bound observable collections. Selecting a participant resets
 * the entry view model and points it at that participant; when that same entry view model sends
 * "ChallengeResultCreated" through MessagingCenter, the lists reload. The static
 * ResultSaveRefreshData flag makes the page reload when its tab is selected, and any load that
 * gets past its guard clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using RenraRix.Api;
using RenraRix.Common.Models.Community;
using RenraRix.Controls;
using RenraRix.Navigation;
using RenraRix.Api.Models.Challenges;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges {
    public class ChallengeAdminResultsPageViewModel : BindableBase, INavigationAware, INavigatedAware, ITabNavigationAware {
        private string _challengeId = string.Empty;
        private readonly IApiClient _apiClient;
        private string _communityId = string.Empty;
        private bool _isBusy;
        private LoadingState _loadingState;
        private ChallengeEnterResultsViewViewModel _enterResultsViewModel;
        private string _unitLabel = string.Empty;
        private string _participantFilter = string.Empty;
        private bool _IsResultsEnteredVisible = false;
        private bool _IsParticipantListVisible = false;
        /// <summary>
        /// Static, so every instance shares it. OnTabSelected reloads only while it is true, and a
        /// load that passes its guard sets it back to false in its finally block.
        /// </summary>
        public static bool ResultSaveRefreshData = false;
        /// <summary>
        /// Full, unfiltered results of the last load. ApplyFilter never changes these lists; it
        /// only copies their matches into ParticipantList and ResultsEnteredList.
        /// </summary>
        private List<ChallengeParticipantViewModel> _participants = new List<ChallengeParticipantViewModel>();
        private List<ChallengeParticipantResultsViewModel> _participantsResultsEnter = new List<ChallengeParticipantResultsViewModel>();
        private string _ParticipantListCount = string.Empty;
        public ObservableCollection<ChallengeParticipantViewModel> ParticipantList { get; } = new ObservableCollection<ChallengeParticipantViewModel>();
        public ObservableCollection<ChallengeParticipantResultsViewModel> ResultsEnteredList { get; } = new ObservableCollection<ChallengeParticipantResultsViewModel>();
        public LoadingState LoadingState {
            get => _loadingState;
            private set {
                // IsRefreshing is derived from this state, so it is raised only when the state
                // actually changes.
                if (SetProperty(ref _loadingState, value)) {
                    RaisePropertyChanged(nameof(IsRefreshing));
                }
            }
        }
        public string ParticipantFilter {
            get => _participantFilter;
            set {
                // Re-filters on every real change of the text, so the bound lists follow typing
                // without a reload.
                if (SetProperty(ref _participantFilter, value)) {
                    ApplyFilter();
                }
            }
        }
        public string ParticipantListCount {
            get => _ParticipantListCount;
            private set => SetProperty(ref _ParticipantListCount, value);
        }
        public string UnitLabel {
            get => _unitLabel;
            private set => SetProperty(ref _unitLabel, value);
        }
        public bool IsRefreshing => _loadingState == LoadingState.Refreshing;
        public ChallengeEnterResultsViewViewModel EnterResultsViewModel {
            get => _enterResultsViewModel;
            private set => SetProperty(ref _enterResultsViewModel, value);
        }
        public DelegateCommand<string> SelectParticipantCommand { get; }
        public DelegateCommand UnselectParticipantCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public bool IsResultsEnteredVisible {
            get => _IsResultsEnteredVisible;
            private set => SetProperty(ref _IsResultsEnteredVisible, value);
        }
        public bool IsParticipantListVisible {
            get => _IsParticipantListVisible;
            private set => SetProperty(ref _IsParticipantListVisible, value);
        }
        public ChallengeAdminResultsPageViewModel() {
            _apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
            SelectParticipantCommand = new DelegateCommand<string>(participantId => SelectParticipant(participantId));
            UnselectParticipantCommand = new DelegateCommand(() => UnselectParticipant());
            // Prism runs the async lambda without awaiting it, so two executions can overlap. The
            // LoadingState guard at the start of LoadChallengeParticipantsAsync turns the second
            // one into a no-op.
            RefreshCommand = new DelegateCommand(async () => await LoadChallengeParticipantsAsync());
        }

        public void OnTabSelected() {
            if (ResultSaveRefreshData) {
                RefreshCommand?.Execute();
            }
        }

        public bool IsBusy {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
        public void OnNavigatedFrom(INavigationParameters parameters) {
            // Matches the Subscribe in OnNavigatedTo, so a result saved after leaving the page
            // does not trigger a reload here.
            MessagingCenter.Instance.Unsubscribe<ChallengeEnterResultsViewViewModel>(this, "ChallengeResultCreated");
        }

        public void OnNavigatedTo(INavigationParameters parameters) {
            // Subscribes on every arrival, including back navigations, before the mode check
            // below.
            MessagingCenter.Instance.Subscribe<ChallengeEnterResultsViewViewModel>(this, "ChallengeResultCreated", (s) => OnChallengeResultCreated(s));
            // Only a New navigation loads data; returning to the page keeps the current lists.
            if (parameters.GetNavigationMode() == NavigationMode.New) {
                // Skips the setup if participants are already loaded or a load is still running.
                if (_participants.Count > 0) {
                    return;
                }
                if (LoadingState != LoadingState.None) {
                    return;
                }
                // The navigation must supply "PartialChallenge" and "CommunityId". These ids are
                // reused by every later API call made by this page.
                PartialChallengeModel challenge = parameters.GetValue<PartialChallengeModel>("PartialChallenge");
                _challengeId = challenge.Id;
                _communityId = parameters.GetValue<string>("CommunityId");
                UnitLabel = challenge.ScorePropertyName;
                // One entry view model per page. SelectParticipant and UnselectParticipant change
                // it, and OnChallengeResultCreated compares senders against it by reference.
                EnterResultsViewModel = new ChallengeEnterResultsViewViewModel(_communityId, _challengeId, challenge.ChallengeMeasurementType, UnitLabel, challenge.MustUploadMedia, "Results", null);
                RefreshCommand?.Execute();
            }
        }

        private async Task LoadChallengeParticipantsAsync() {
            // LoadingState is set to Refreshing synchronously, before the first await, so a second
            // call made during the request returns here.
            if (LoadingState != LoadingState.None) {
                return;
            }
            IsBusy = true;
            LoadingState = LoadingState.Refreshing;
            // Both lists are cleared before the request. If the call throws, ApplyFilter is
            // skipped, so the lists stay empty while the bound collections keep their previous
            // items.
            _participants.Clear();
            _participantsResultsEnter.Clear();
            try {
                ChallengeParticipantsResultsModel challengeParticipantResults = await _apiClient.Challenges.GetChallengeParticipantResultsAsync(_communityId, _challengeId);
                if (challengeParticipantResults.ParticipantList != null && challengeParticipantResults.ParticipantList.Count > 0) {
                    foreach (ChallengeParticipantModel participant in challengeParticipantResults.ParticipantList) {
                        _participants.Add(new ChallengeParticipantViewModel(_unitLabel, participant, challengeParticipantResults.ChallengeType));
                    }
                    // For example, three participants give "(3)". ApplyFilter replaces this text
                    // with the filtered count whenever at least one participant matches.
                    ParticipantListCount = "(" + challengeParticipantResults.ParticipantList.Count.ToString() + ")";
                    IsParticipantListVisible = true;
                }
                else {
                    ParticipantListCount = "(0)";
                    IsParticipantListVisible = false;
                }
                // There is no else branch here; ApplyFilter below hides the section when the list
                // is empty.
                if (challengeParticipantResults.ResultsEntered != null && challengeParticipantResults.ResultsEntered.Count > 0) {
                    foreach (ChallengeParticipantModel participantResults in challengeParticipantResults.ResultsEntered) {
                        _participantsResultsEnter.Add(new ChallengeParticipantResultsViewModel(_unitLabel, participantResults, challengeParticipantResults.ChallengeType));
                    }
                    IsResultsEnteredVisible = true;
                }
                ApplyFilter();
            }
            catch (Exception e) {
                Crashes.TrackError(e);
            }
            finally {
                // Runs after a success or a failure, so the refresh flag and the busy indicator
                // are always reset.
                ResultSaveRefreshData = false;
                IsBusy = false;
            }
            // The catch handles every exception, so this line is also reached after a failed
            // request, which lets later loads run.
            LoadingState = LoadingState.None;
        }

        private void ApplyFilter() {
            List<ChallengeParticipantViewModel> filteredParticipants = _participants;
            List<ChallengeParticipantResultsViewModel> filteredParticipantsResultsEnter = _participantsResultsEnter;
            // A null, empty or whitespace-only filter shows everything. Otherwise the match is a
            // case-insensitive substring test on Username; for example, "ANN" matches "joanna".
            if (!string.IsNullOrWhiteSpace(ParticipantFilter)) {
                filteredParticipants = _participants.Where(p => p.Username.ToLowerInvariant().Contains(ParticipantFilter.ToLowerInvariant())).ToList();
                filteredParticipantsResultsEnter = _participantsResultsEnter.Where(p => p.Username.ToLowerInvariant().Contains(ParticipantFilter.ToLowerInvariant())).ToList();
            }
            // The get-only collections that the view binds to are emptied and refilled rather than
            // replaced.
            ResultsEnteredList.Clear();
            ParticipantList.Clear();
            if (filteredParticipants.IsNotNullAndEmpty()) {
                foreach (ChallengeParticipantViewModel participant in filteredParticipants) {
                    ParticipantList.Add(participant);
                    IsParticipantListVisible = true;
                }
                // Shows the filtered count. When nothing matches, this text keeps its previous
                // value while the list is hidden.
                ParticipantListCount = "(" + filteredParticipants.Count.ToString() + ")";
            }
            else {
                IsParticipantListVisible = false;
            }
            if (filteredParticipantsResultsEnter.IsNotNullAndEmpty()) {
                foreach (ChallengeParticipantResultsViewModel participantResults in filteredParticipantsResultsEnter) {
                    ResultsEnteredList.Add(participantResults);
                    IsResultsEnteredVisible = true;
                }
            }
            else {
                IsResultsEnteredVisible = false;
            }
        }

        private void SelectParticipant(string participantId) {
            if (EnterResultsViewModel != null) {
                // Marks the participant as joined and zeroes the binary, numeric and time inputs,
                // so values typed for a previously selected participant do not carry over.
                EnterResultsViewModel.HasJoined = true;
                EnterResultsViewModel.ParticipantId = participantId;
                EnterResultsViewModel.BinaryValue = false;
                EnterResultsViewModel.NumericValue = 0d;
                EnterResultsViewModel.TimeValue = TimeSpan.Zero;
            }
        }

        private void UnselectParticipant() {
            if (EnterResultsViewModel != null) {
                // Only the participant id is cleared. The other input values stay until the next
                // selection resets them.
                EnterResultsViewModel.ParticipantId = string.Empty;
            }
        }

        private void OnChallengeResultCreated(ChallengeEnterResultsViewViewModel sender) {
            // Reference comparison: messages sent by any other entry view model instance are
            // ignored.
            if (sender != null && sender == EnterResultsViewModel) {
                RefreshCommand?.Execute();
            }
        }
    }
}
