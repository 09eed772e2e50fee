/*
 * Hides the enter-results overlay while the enter-results view is showing, then shows it again
 * when that view disappears unless App.IsHideEnterResultSection is set; any exception goes to
 * ExceptionHelper.CommanException rather than propagating.
 */
using RenraRix.Services;
using RenraRix.ViewModels.Challenges;
using System;
using Xamarin.Forms;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        void EnterResultsView_Appearing(ChallengeLeaderboardView sender)
        {
            try
            {
                this.EnterResultsOverlay.IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        void EnterResultsView_DisAppearing(ChallengeLeaderboardView sender)
        {
            try
            {
                // The overlay is visible only when the app-wide flag is false.
                this.EnterResultsOverlay.IsVisible = !App.IsHideEnterResultSection;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
