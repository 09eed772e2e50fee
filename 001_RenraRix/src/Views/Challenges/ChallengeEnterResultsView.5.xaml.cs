using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeEnterResultsView : ContentView
    {
    }
}
