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
    public class MyChallengeListViewModel : BindableBase, INavigationAware
    {
        private ObservableCollection<SignUpNewSubView> _myChallengeList = new ObservableCollection<SignUpNewSubView>();
        private bool _noChallengeFound;

        public ObservableCollection<SignUpNewSubView> MyChallengeList
        {
            get => _myChallengeList;
            private set => SetProperty(ref _myChallengeList, value);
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
            if (parameters != null && parameters.GetNavigationMode() == NavigationMode.New)
            {
                MyChallengeList = ChallengeListPageViewModel.CreateChallengeItems(
                    parameters.GetValue<List<PartialChallengeModel>>("Challenges"),
                    parameters.GetValue<ChallengeSubscriptionValues>("ChallengeSubscriptionValues"));
                NoChallengeFound = MyChallengeList.Count == 0;
            }
        }
    }
}
