/*
 * Builds a XAML page, sets its binding context to a view model from the dependency resolver, and
 * passes page-transition completion on to that view model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Lottie.Forms;
using RenraRix.Common.DI;
using RenraRix.Services.Courses;
using RenraRix.Services.Settings;
using RenraRix.ViewModels.Challenges;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardEntryDetailsPage : ContentPage, ICustomContentPage
    {
        public ChallengeLeaderboardEntryDetailsPage()
        {
            InitializeComponent();
            BindingContext = Resolver.Resolve<ChallengeLeaderboardEntryDetailsViewModel>();
        }

        public void CompletedPageTransitions()
        {
            // Does nothing when the binding context is null or does not implement
            // ICustomNavigationTransition.
            if (BindingContext is ICustomNavigationTransition viewModel)
            {
                viewModel.CompletedPageTransitions();
            }
        }

        private void VideoView_OnMediaReady(object sender, EventArgs e)
        {
        }
    }
}
