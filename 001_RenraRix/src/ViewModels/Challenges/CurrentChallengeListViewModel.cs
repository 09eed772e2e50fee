/*
 * Builds its rows from the navigation parameters through CreateChallengeItems on a New navigation
 * only, and flags the empty state from the result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Common.Models.Community;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// One tab of the challenge list page. The page hands it its challenges and the community's
    /// challenge plan on the first load and again after a favourite changed.
    /// </summary>
    public class CurrentChallengeListViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// An empty collection up front gives the binding a list before any navigation arrives.
        /// </summary>
        private ObservableCollection<SignUpNewSubView> _currentChallengeList = new ObservableCollection<SignUpNewSubView>();
        private bool _noChallengeFound;

        public ObservableCollection<SignUpNewSubView> CurrentChallengeList
        {
            get => _currentChallengeList;
            // Replacing the whole collection raises one PropertyChanged instead of one change per
            // row.
            private set => SetProperty(ref _currentChallengeList, value);
        }

        public bool NoChallengeFound
        {
            get => _noChallengeFound;
            private set => SetProperty(ref _noChallengeFound, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Null parameters or any non-New mode leave the current rows untouched.
            if (parameters != null && parameters.GetNavigationMode() == NavigationMode.New)
            {
                CurrentChallengeList = ChallengeListPageViewModel.CreateChallengeItems(
                    parameters.GetValue<List<PartialChallengeModel>>("Challenges"),
                    parameters.GetValue<ChallengeSubscriptionValues>("ChallengeSubscriptionValues"));
                // Computed after the assignment, so it matches the newly built rows, and a null
                // challenge list gives zero rows and true.
                NoChallengeFound = CurrentChallengeList.Count == 0;
            }
        }
    }
}
