/*
 * Supplies this compiled-XAML content view's parameterless constructor, which only loads the
 * layout declared in XAML.
 */
using RenraRix.ViewModels.Challenges;
using RenraRix.ViewModels.Messagings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        public ChallengeLeaderboardView()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
