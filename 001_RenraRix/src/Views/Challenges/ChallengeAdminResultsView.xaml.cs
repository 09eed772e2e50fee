/*
 * Hosts the admin results screen, sizing its main grid from stored content dimensions and driving
 * an enter-results overlay. A button click shows the overlay, and the back button closes it and
 * clears the participant selection. On iOS the overlay's visibility is also set by hand: shown on
 * click, hidden when ChallengeEnterResultsView sends "ChallengeResultClosed".
 */
using System;
using RenraRix.Helpers;
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeAdminResultsView : ContentView, IBackButtonAwareView
    {
        ChallengeAdminResultsPageViewModel ViewModel => BindingContext as ChallengeAdminResultsPageViewModel;

        public ChallengeAdminResultsView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.iOS)
            {
                MessagingCenter.Instance.Subscribe<ChallengeEnterResultsView>(this, "ChallengeResultClosed", (sender) =>
                {
                    EnterResultsOverlay.IsVisible = false;
                });
            }
            if (Settings.ContentWidth.IsNotNullAndEmpty())
            {
                try
                {
                    mainGrid.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
                    // Subtracts footer, header and a further 80 from the stored height, so a
                    // stored "800" gives 720 less the two style heights.
                    mainGrid.HeightRequest = Convert.ToDouble(Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight - 80;

                }
                catch (Exception ex)
                {
                    ex.CommanException();
                }
            }
        }
        public bool OnBackButtonPressed()
        {
            if (EnterResultsOverlay.IsOpen)
            {
                ViewModel?.UnselectParticipantCommand?.Execute();
                EnterResultsOverlay.Dismiss();
                // Returning true consumes the back press; false lets it proceed normally.
                return true;
            }
            return false;
        }

        private void ChallengeParticipantEnterResultsButton_Clicked(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                EnterResultsOverlay.IsVisible = true;
            }
            EnterResultsOverlay.Show();
        }
    }
}
