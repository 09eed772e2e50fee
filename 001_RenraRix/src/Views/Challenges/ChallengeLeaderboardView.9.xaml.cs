namespace RenraRix.Views.Challenges
{
    using RenraRix.Api.Models.Challenges;
    using RenraRix.ViewModels;
    using RenraRix.ViewModels.Challenges;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
    }
}
