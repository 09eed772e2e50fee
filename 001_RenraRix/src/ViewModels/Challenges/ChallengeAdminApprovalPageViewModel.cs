/*
 * Lists a challenge's attempts that are pending approval or were rejected, loaded through the API
 * client when the page is first navigated to. The refresh command runs the load, and the loading
 * state keeps a second load from starting while one is running. Each attempt view model shown is
 * watched for Status changes. An approved attempt leaves the list, and a rejected one moves to the
 * end.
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
using RenraRix.Api;
using RenraRix.Common.Models.Community;
using RenraRix.Controls;
using RenraRix.Navigation;
using Prism.Navigation;
using RenraRix.Api.Models.Challenges;

namespace RenraRix.ViewModels.Challenges
{
	public class ChallengeAdminApprovalPageViewModel : BindableBase, INavigationAware  , INavigatedAware, ITabNavigationAware
	{
		private readonly IApiClient _apiClient;

		/// <summary>
		/// None means idle and Refreshing means a load is running. Both OnNavigatedTo and the
		/// loader test it to skip overlapping loads.
		/// </summary>
		private LoadingState _loadingState;
		private string _challengeId = string.Empty;
		private string _communityId = string.Empty;
		private string _unitLabel = string.Empty;

		public ObservableCollection<ChallengeAttemptViewModel> GroupedAttempts { get; } = new ObservableCollection<ChallengeAttemptViewModel>();

		public ChallengeAdminApprovalPageViewModel()
		{
			// Get services
			_apiClient = ServiceLocator.Current.GetInstance<IApiClient>();

            // DelegateCommand.Execute does not await this lambda, so callers return before loading
            // finishes. Errors are caught inside the loader.
            RefreshCommand = new DelegateCommand(async () => await LoadChallengeAttemptsAsync());
        }

        public LoadingState LoadingState
        {
            get => _loadingState;
            private set
            {
                // SetProperty returns true only when the value actually changed, so IsRefreshing
                // is re-announced only on a real transition.
                if (SetProperty(ref _loadingState, value))
                {
                    RaisePropertyChanged(nameof(IsRefreshing));
                }
            }
        }

        // Boolean properties for easier data binding
        public bool IsRefreshing => (_loadingState == LoadingState.Refreshing);

        public DelegateCommand RefreshCommand { get; }

        public void OnTabSelected()
		{

        }
		
		public void OnNavigatedFrom(INavigationParameters parameters)
		{
        }

        public void OnNavigatedTo(INavigationParameters parameters)
		{
			// Only a fresh navigation loads data; returning to the page keeps the existing list. A
			// non-empty list or a running load also skips this, so the stored ids are not
			// overwritten.
			if (parameters.GetNavigationMode() == NavigationMode.New)
			{
                if (GroupedAttempts.Count > 0)
                    return;
                if (LoadingState != LoadingState.None)
					return;

                _challengeId = parameters.GetValue<PartialChallengeModel>("PartialChallenge").Id;
                _communityId = parameters.GetValue<string>("CommunityId");
                _unitLabel = parameters.GetValue<PartialChallengeModel>("PartialChallenge").ScorePropertyName;

                // The command is always assigned in the constructor, so this call runs the load.
                RefreshCommand?.Execute();
			}
        }

        private async Task LoadChallengeAttemptsAsync()
		{
            if (LoadingState != LoadingState.None)
                return;

            // The state is set before clearing, so a second refresh arriving during the await
            // returns at the guard above.
            LoadingState = LoadingState.Refreshing;
            ClearAttempts();

            try
            {
                var responseData = await _apiClient.Challenges.GetChallengeAttemptsAsync(_communityId, _challengeId);

                // Select is deferred, so each Where(...).ToList() below runs it again. Every pass
                // builds a fresh view model per item and attaches the handler to it.
                var attempts = responseData
                    .Select(a =>
                    {
                        var viewModel = new ChallengeAttemptViewModel(_communityId, _unitLabel, a);
                        viewModel.PropertyChanged += AttemptViewModel_PropertyChanged;

                        return viewModel;
                    });


                // Add to list
                var awaitingApprovalAttempts = attempts.Where(a => a.IsPendingApproval).ToList();
                if (awaitingApprovalAttempts.Count > 0)
                {
                    foreach (var awaitingApprovalAttempt in awaitingApprovalAttempts)
                    {
                        GroupedAttempts.Add(awaitingApprovalAttempt);
                    }
                }

                // Rejected attempts are appended after all pending ones. Attempts that are neither
                // pending nor rejected are never shown.
                var rejectedAttempts = attempts.Where(a => a.IsRejected).ToList();
                if (rejectedAttempts.Count > 0)
                {
                    foreach (var rejectedAttempt in rejectedAttempts)
                    {
                        GroupedAttempts.Add(rejectedAttempt);
                    }
                }
            }

			catch (Exception ex)
            {
                // The failure is reported to App Center and whatever was added so far stays in the
                // list.
                Crashes.TrackError(ex);
            }
            // The state is reset on both success and failure, so a later refresh can run again.
            LoadingState = LoadingState.None;
		}

        /// <summary>
        /// Handlers are detached first so that view models dropped from the list stop calling back
        /// into this page.
        /// </summary>
        private void ClearAttempts()
        {
            foreach (var attemptViewModel in GroupedAttempts)
            {
                UnsubscribeAttemptViewModel(attemptViewModel);
            }

            GroupedAttempts.Clear();
        }

        private void UnsubscribeAttemptViewModel(ChallengeAttemptViewModel attemptViewModel)
        {
            attemptViewModel.PropertyChanged -= AttemptViewModel_PropertyChanged;
        }

        void AttemptViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ChallengeAttemptViewModel attempt))
                return;

            // Only Status changes matter; other property changes on an attempt are ignored.
            if (e.PropertyName == nameof(ChallengeAttemptViewModel.Status))
            {
                if (attempt.IsApproved)
                    OnAttemptApproved(attempt);
                else if (attempt.IsRejected)
                    OnAttemptRejected(attempt);
            }

        }

        /// <summary>
        /// An approved attempt is done, so it is unsubscribed and removed. Both remove helpers act
        /// on the same collection, so the second Remove finds nothing and returns false.
        /// </summary>
        private void OnAttemptApproved(ChallengeAttemptViewModel challengeAttempt)
        {
            // Handled
            UnsubscribeAttemptViewModel(challengeAttempt);

            TryRemoveFromRejectedGroup(challengeAttempt);

            TryRemoveFromAwaitingApprovalGroup(challengeAttempt);
        }

        /// <summary>
        /// The attempt stays subscribed, so a later approval can still remove it. Removing and
        /// re-adding moves it to the end, for example from position 0 to last in a list of three.
        /// </summary>
        private void OnAttemptRejected(ChallengeAttemptViewModel challengeAttempt)
        {
            TryRemoveFromAwaitingApprovalGroup(challengeAttempt);

            AddToRejectedGroup(challengeAttempt);
        }

        private void TryRemoveFromAwaitingApprovalGroup(ChallengeAttemptViewModel challengeAttempt)
        {
            GroupedAttempts.Remove(challengeAttempt);
        }

        private void TryRemoveFromRejectedGroup(ChallengeAttemptViewModel challengeAttempt)
        {
            GroupedAttempts.Remove(challengeAttempt);
        }

        private void AddToRejectedGroup(ChallengeAttemptViewModel challengeAttempt)
        {
            GroupedAttempts.Add(challengeAttempt);
        }

        /// <summary>
        /// An observable collection seeded with the given entries, carrying a Name that is fixed at
        /// construction.
        /// </summary>
        public class GroupedCollection<T>
            : ObservableCollection<T>
        {
            public string Name { get; private set; }

            public GroupedCollection(string name, IEnumerable<T> entries)
                : base(entries)
            {
                Name = name;
            }
        }
    }
}
