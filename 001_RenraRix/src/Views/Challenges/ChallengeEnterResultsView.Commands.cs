/*
 * Handles time entry and the submit button for the results view. The enter command copies a
 * positive time from the time field into the bound view model. Submit sends tee challenges to the
 * fitness trackers page, sends one-time team entries and unjoined challenges to sign-up, and
 * otherwise calls Show().
 */
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.ViewModels.Challenges;
using RenraRix.Views.ActivityFinder;
using RenraRix.Views.FitnessTrackers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeEnterResultsView : ContentView
    {
        private void EnterEventCommand_Execute(object sender)
        {
            var timeSpan = TimeEntryFeild.GetTimeInTimeSpan();
            // Only a time above zero is stored, so a zero entry leaves TimeValue unchanged.
            if (timeSpan > TimeSpan.Zero)
            {
                (BindingContext as ChallengeEnterResultsViewViewModel).TimeValue = timeSpan;
            }
        }
        private void ResetEventCommand_Execute(object sender)
        {
            TimeEntryFeild.ResetTime();
        }

        private async void btnSubmitTapped(object sender, EventArgs e)
        {
            var participantType = ViewModel?.Model?.Challenge?.ChallengeParticipantType;

            // Stays empty without a group play id, so the trackers page can get an empty booking
            // link.
            string bookUrl = string.Empty;

            if (ViewModel?.Model?.Challenge?.ChallengeType == ChallengeType.TeeParticipant || ViewModel?.Model?.Challenge?.ChallengeType == ChallengeType.GroupTeeParticipant)
            {
                if (ViewModel.Model.GroupPlayId.IsNotNullAndEmpty())
                {
                    // For example, group play id 42 gives the server URL followed by book/42.
                    bookUrl = $"{ServiceHelper.ServerUrl}book/{ViewModel.Model.GroupPlayId}";
                }
                if (ViewModel.Model.Challenge.ChallengeType == ChallengeType.TeeParticipant || ViewModel.Model.Challenge.ChallengeType == ChallengeType.GroupTeeParticipant)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new FitnessTrackersPage(true, null, null, false, "", ViewModel.Model.Challenge.Id.StripCollectionName(), bookUrl, true));
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(bookUrl));
                }
                // Returning here keeps tee challenges out of the sign-up and Show logic below.
                return;
            }


            // One-time challenges skip the joined check. Entering a team needs sign-up; otherwise
            // results are entered directly.
            if ((ViewModel.IsNotNull()) && (participantType.IsNotNull()) && (participantType == ChallengeParticipantType.Onetime))
            {
                if (ViewModel.EnterATeam)
                {
                    await ViewModel.NavigateToChallengeSignUpAsync();
                }
                else
                {
                    Show();
                }
            }
            else if ((ViewModel != null) && (!ViewModel.HasJoined))
            {
                await ViewModel.NavigateToChallengeSignUpAsync();
            }
            else
            {
                // Reached when the user has joined, and also when ViewModel is null.
                Show();
            }
        }
    }

}
