using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using Prism.Navigation;
using RenraRix.Api.Models.Challenges;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// Milestones tab of the challenge page. The first navigation builds the path from the
    /// challenge; a later "Milestones" parameter (sent after the leaderboard reloaded the challenge)
    /// replaces it.
    /// </summary>
    public class ChallengeMilestonesViewModel : BindableBase, INavigationAware
    {
        public ObservableCollection<MilestoneViewModel> Milestones { get; } = new ObservableCollection<MilestoneViewModel>();

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters == null || parameters.GetNavigationMode() != NavigationMode.New)
            {
                return;
            }

            var milestones = parameters.GetValue<List<MilestoneViewModel>>("Milestones")
                ?? MilestoneViewModel.CreateMilestones(parameters.GetValue<ChallengeModel>("ChallengeModel"));

            Milestones.Clear();
            foreach (var milestone in milestones)
            {
                Milestones.Add(milestone);
            }
        }
    }
}
