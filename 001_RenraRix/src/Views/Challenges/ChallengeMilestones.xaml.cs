using System.Collections.ObjectModel;
using RenraRix.Api.Models.Challenges;
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
namespace RenraRix.Views.Challenges {
    public partial class ChallengeMilestones : global::Xamarin.Forms.ContentView {
        
        private readonly ChallengeModel _challengeModel;
        
        private readonly ObservableCollection<MilestoneViewModel> _milestones;
        
        private ChallengeMilestonesViewModel ViewModel => BindingContext as ChallengeMilestonesViewModel;
        
        private bool _firstNavigation = true;
        
        public ChallengeMilestones() {
            InitializeComponent();
        }
    }
}
