using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeEnterResultsView : ContentView
    {
    }
}
