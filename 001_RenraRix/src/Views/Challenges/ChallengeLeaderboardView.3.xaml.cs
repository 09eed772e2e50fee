using RenraRix.API.Controllers;
using RenraRix.Services;
using RenraRix.ViewModels.Challenges;
using RenraRix.Views.Helpers;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
    }
}
