using RenraRix.Controls;
using Sharpnado.Presentation.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardEntryDetailsPage : ContentPage, ICustomContentPage
    {
    }
}
