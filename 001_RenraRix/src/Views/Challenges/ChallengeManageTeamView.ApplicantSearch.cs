/*
 * Lets a user manage a challenge team from a page whose view model is built from the applicant
 * list, the current user, a membership flag and a callback. The view model is set as the binding
 * context, and the ViewModel property reads it back. Typing in the search field is throttled so
 * that at most one autocomplete update is pending at a time. Both back paths pop the page. Tapping
 * to add a friend either adds the typed name at once or offers an action sheet of sources.
 */
using System;
using RenraRix.Api.Models;
using RenraRix.Api.Models.Challenges;
using RenraRix.Api.Models.Requests;
using RenraRix.Api.Services;
using RenraRix.UI;
using RenraRix.Utilities;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Challenges;
using Sharpnado.MaterialFrame;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using RenraRix.Api.Models.Challenges.Enums;
using RenraRix.Common;
using Rg.Plugins.Popup.Services;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeManageTeamView : ContentPage, ICustomContentPage
    {
        private readonly IChallengeApplicantApi _challengeApplicantApi;

        bool HasChanges = false;
        readonly bool MustSubmit = false;
        readonly ApplicantType ApplicantType;

        public ChallengeManageTeamView(List<ChallengeApplicantModel> challengeApplicants, ChallengeApplicantModel user, bool isMember, Action callback)
        {
            _challengeApplicantApi = App.Resolve<IChallengeApplicantApi>();
            InitializeComponent();
            // The page passes itself to the view model, so the view model can reach this page's
            // members.
            BindingContext = new ChallengeManageTeamViewModel(challengeApplicants, user, isMember, this, callback);
        }

        /// <summary>
        /// This is null whenever BindingContext holds another type, so every handler that uses it
        /// relies on the constructor's assignment.
        /// </summary>
        ChallengeManageTeamViewModel ViewModel => BindingContext as ChallengeManageTeamViewModel;

        public Page Page => this;

        public bool IsSearching { get; set; }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the platform does no navigation
            // of its own, and CheckForChanges pops the page instead.
            return CheckForChanges();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {

        }

        private async void SearchButton_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(300);
        }

        private void Card_Tapped(object sender, MaterialFrame card)
        {

        }

        private void GoBackButton_OnClicked(object sender, EventArgs e)
        {
            CheckForChanges();
        }

        private bool CheckForChanges()
        {
            // The pop is started but not awaited, so the method returns true at once.
            _ = Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// The first keystroke sets the gate and schedules one update after 1000 ms, and keystrokes
        /// in that window are ignored. The text is read when the timer fires, so typing "a", "ab"
        /// and "abc" within a second gives one search for "abc".
        /// </summary>
        void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsSearching)
            {
                IsSearching = true;
                Task.Delay(1000).ContinueWith(task =>
                {
                    // ContinueWith does not run on the UI thread, so the entry text is read and
                    // the view model updated on the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            await ViewModel.UpdateAutocompleteList(FriendSearch.Text);
                        }
                        finally
                        {
                            // Resetting the flag in finally lets later keystrokes schedule
                            // searches even if the update throws.
                            IsSearching = false;
                        }
                    });
                });
            }
        }

        private void FriendSearch_OnCompleted(object sender, EventArgs e)
        {
            string input = sender as string;
        }

        private void NewFriendTap_OnTapped(object sender, EventArgs e)
        {
            // Applicants that share a Name are listed once, since ToDictionary needs unique keys.
            Dictionary<string, bool> availablePlayers = ViewModel.ChallengeApplicants.OrderBy(x => x.Name).Select(a => (a.Name, true)).Distinct().ToDictionary(t => t.Name, t => t.Item2);
            // Non-empty search text becomes a new member with zero ids and no picture or role.
            if (!string.IsNullOrEmpty(FriendSearch.Text))
            {
                TeamMemberTap_OnTapped(sender, new ChallengeApplicantModel
                {
                    MemberType = ApplicantMemberType.Member,
                    HasLiked = false,
                    Id = 0,
                    Name = FriendSearch.Text,
                    Picture = null,
                    UserId = 0,
                    Role = null,
                    IsAdmin = false
                });
            }
            else
            {
                UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                    .SetCancel()
                    .SetTitle("Select a teammate")
                    .Add("New scorecard player", () =>
                    {
                        PopupNavigation.Instance.PushAsync(new PlayerPopupView(availablePlayers, Callback));
                    })
                    .Add("From registered RenraRix player", () =>
                    {
                        // Subscribing Callback here makes it run when the search entry's input is
                        // completed.
                        FriendSearch.Completed += Callback;
                    })
                    .Add("Import from Facebook", () => { })
                    .Add("Import from iOS Contacts", () => { })
                    .Add("Import from Android Contacts", () => { })
                );
            }
        }
    }
}
