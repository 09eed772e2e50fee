using RenraRix.Services;
using RenraRix.ViewModels.Challenges;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
    }
}
