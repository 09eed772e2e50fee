/*
 * Xamarin.Forms view for a challenge leaderboard. The constructor sets item templates for three
 * bindable lists, hides the enter-results overlay and subscribes to two MessagingCenter messages
 * that hide or show that overlay. A Weekly/Event picker sends each selection out as a message
 * carrying the chosen title. Scrolling asks the bound view model for more individual or team
 * entries, depending on which list is visible.
 */
using System;
using System.Collections.Generic;
using DLToolkit.Forms.Controls;
using RenraRix.Api.Models.Challenges;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Challenges;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.ViewModels.Pickers;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        public ChallengeLeaderboardView()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(TargetsList, LoadDataTemplate());
            // The entry template receives this view as its only parent value, so each rendered
            // entry can refer back to the leaderboard view.
            BindableLayout.SetItemTemplate(EntriesList, new DataTemplate(new LeaderboardEntryTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            BindableLayout.SetItemTemplate(TeamEntriesList, CreateLeaderboardEntryTemplate());
            EnterResultsOverlay.IsVisible = false;
            // Any earlier subscription by this instance under the same key is removed first, so
            // only one handler runs per message.
            MessagingCenter.Instance.Unsubscribe<ChallengeLeaderboardView>(this, "HideEnterResultSection");
            MessagingCenter.Instance.Subscribe<ChallengeLeaderboardView>(this, "HideEnterResultSection",
               (sender) =>
               {
                   try
                   {
                       EnterResultsOverlay.IsVisible = false;
                   }
                   catch (Exception ex)
                   {
                       ExceptionHelper.CommanException(ex);
                   }
               });

            ChallengeEventPicker = new CustomListPicker("View", null, Color.Black);
            ChallengeEventPicker.ItemSelected += ChallengePicker_SelectedIndexChanged;

            // When the picker starts empty, it is seeded with Weekly then Event, and Weekly is
            // preselected.
            if (ChallengeEventPicker.Items.IsNullOrEmpty())
            {
                var listItems = new List<ListData>();
                var weeklyItem = new ListData() { Title = ChallengeEvent.Weekly.ToString(), Value = ChallengeEvent.Weekly.ToString() };
                var eventItem = new ListData() { Title = ChallengeEvent.Event.ToString(), Value = ChallengeEvent.Event.ToString() };
                listItems.Add(weeklyItem);
                listItems.Add(eventItem);
                ChallengeEventPicker.ItemSource(listItems);
                ChallengeEventPicker.SetItemValue(weeklyItem);
            }
            MessagingCenter.Instance.Unsubscribe<ChallengeLeaderboardView>(this, "ShowEnterResultSection");
            MessagingCenter.Instance.Subscribe<ChallengeLeaderboardView>(this, "ShowEnterResultSection",
               (sender) =>
               {
                   try
                   {
                       // The overlay is shown only while App.IsHideEnterResultSection is false, so
                       // this message cannot override that flag.
                       EnterResultsOverlay.IsVisible = !App.IsHideEnterResultSection;
                   }
                   catch (Exception ex)
                   {
                       ExceptionHelper.CommanException(ex);
                   }
               });

            Settings.ContentWidth.IsNotNullAndEmpty();
        }
        ListData defaultValue;
        /// <summary>
        /// Returns true when the back press closed an open overlay, and false so the default back
        /// navigation runs otherwise.
        /// </summary>
        public bool OnBackButtonPressed()
        {
            if (EnterResultsOverlay.IsOpen)
            {
                EnterResultsOverlay.Dismiss();
                return true;
            }
            return false;
        }

        void ChallengePicker_SelectedIndexChanged(object sender, ListData e)
        {
            try
            {
                // A new ChallengeLeaderboardPageViewModel is used as the sender, so subscribers
                // registered for that sender type receive the title, e.g. "Weekly".
                MessagingCenter.Instance.Send(new ChallengeLeaderboardPageViewModel(), "ChallengeSelectedEventData", e.Title);
            }
            catch (Exception ex)
            {
               ExceptionHelper.CommanException(ex);
            }
        }

        async void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // EntriesVisible selects the paging call, individual entries when true and team
            // entries when false.
            if (ViewModel.EntriesVisible)
            {
                await ViewModel.LoadMoreEntriesAsync();
            }
            else
            {
                await ViewModel.LoadMoreTeamEntriesAsync();
            }
        }

        ChallengeLeaderboardPageViewModel ViewModel
        {
            // Gives null when BindingContext is not a ChallengeLeaderboardPageViewModel.
            get => BindingContext as ChallengeLeaderboardPageViewModel;
        }

        CustomListPicker ChallengeEventPicker;

    }
}
