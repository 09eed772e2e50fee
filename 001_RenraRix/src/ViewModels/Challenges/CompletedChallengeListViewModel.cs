/*
 * Fills its list only on a New navigation, reading the "Challenges" and
 * "ChallengeSubscriptionValues" parameters, and marks the empty state from the count of built
 * rows.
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
    public class CompletedChallengeListViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Starts as an empty collection, so the bound list has an object before the first
        /// navigation, and NoChallengeFound stays false until then.
        /// </summary>
        private ObservableCollection<SignUpNewSubView> _completedChallengeList = new ObservableCollection<SignUpNewSubView>();
        private bool _noChallengeFound;

        public ObservableCollection<SignUpNewSubView> CompletedChallengeList
        {
            get => _completedChallengeList;
            private set => SetProperty(ref _completedChallengeList, value);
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
            // Null parameters or any other navigation mode, such as going back to the page, keep
            // the rows already built.
            if (parameters != null && parameters.GetNavigationMode() == NavigationMode.New)
            {
                CompletedChallengeList = ChallengeListPageViewModel.CreateChallengeItems(
                    parameters.GetValue<List<PartialChallengeModel>>("Challenges"),
                    parameters.GetValue<ChallengeSubscriptionValues>("ChallengeSubscriptionValues"));
                // Set after the list is replaced, so a null or empty challenge list shows the
                // empty state.
                NoChallengeFound = CompletedChallengeList.Count == 0;
            }
        }
    }
}
