/*
 * A Xamarin.Forms page that lists a challenge's participants and applicants, and routes popups
 * through one popup layout. The constructor stores the challenge, the selected leaderboard entry
 * and the manage-team flag. OnAppearing copies them into the view model held in BindingContext and
 * asks it to load data. Every ShowPopup overload does nothing while a popup is already open;
 * otherwise it may fade the page content and then shows the popup. ClosePopup restores full
 * opacity and dismisses. After UpdateContent hooks SizeChanged, an open popup is resized to match
 * the page content.
 */
using System;
using RenraRix.Api.Models.Challenges;
using RenraRix.ViewModels.Challenges;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Helpers;
using RenraRix.ViewModels;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeManageTeamView:ContentPage,ICustomContentPage
    {
        ChallengeModel ChallengeModel;
        private ChallengeLeaderboardEntryViewModel ChallengeLeaderboardEntryViewModel;
        private bool IsFromManageTeam;

        public ChallengeManageTeamView(ChallengeModel Model, ChallengeLeaderboardEntryViewModel selectedEntry= null, bool isFromManageTeam = false)
        {
            InitializeComponent();
            // Each row template receives this page as its only parentValues entry.
            BindableLayout.SetItemTemplate(ParticipantsList, new DataTemplate(new ParticipantRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            BindableLayout.SetItemTemplate(ApplicantList, new DataTemplate(new ApplicantRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate));
            ChallengeModel = Model;
            ChallengeLeaderboardEntryViewModel = selectedEntry;
            IsFromManageTeam = isFromManageTeam;
        }

        /// <summary>
        /// This is null when BindingContext is not a ChallengeManageTeamViewModel, and OnAppearing
        /// dereferences it, so the binding context must be set before the page first appears.
        /// </summary>
        private ChallengeManageTeamViewModel ViewModel => BindingContext as ChallengeManageTeamViewModel;
        private string _id = string.Empty;

        LoadingView ProgressLoadingView = new LoadingView("Loading");
        UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // These copies and the load run on every appearance, so coming back to the page
            // reloads with the same challenge, entry and flag.
            ViewModel.ChallengeModel = ChallengeModel;
            ViewModel.selectedEntry = ChallengeLeaderboardEntryViewModel;
            ViewModel.LoadManageTeamData(IsFromManageTeam);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #region PopUp Loader
        /// <summary>
        /// The popup overloads take their width and height from this inner content, not from the
        /// page.
        /// </summary>
        private View PageContent => _PopUpLayout.Content;
        private bool _popupisactive;
        public bool PopupIsActive
        {
            // The value comes from the layout's live state, so it stays correct however the popup
            // was opened or closed.
            get => _PopUpLayout.IsPopupActive;
            set => _popupisactive = value;
        }

        /// <summary>
        /// Each call adds another SizeChanged handler, so calling it twice makes each resize
        /// re-show the popup twice.
        /// </summary>
        public void UpdateContent()
        {
            Content = _PopUpLayout;
            Content.SizeChanged += Content_SizeChanged;
        }

        /// <summary>
        /// If a popup is already active, the new popup is dropped silently rather than queued.
        /// </summary>
        public void ShowPopup(View PopUp, Boolean IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);

                _PopUpLayout.ShowPopup(PopUp);
            }
        }
        public void ShowPopup(View popupView, View presenter, PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);

                _PopUpLayout.ShowPopup(popupView, presenter, location, paddingX, paddingY);
            }
        }
        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {

                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);

                // The popup's origin is (x, y), and its size is the content's current width and
                // height, read once here; Content_SizeChanged updates it later.
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {

                // Any positive value dims the content to 0.1, darker than the 0.5 the other
                // overloads use. Zero or a negative value leaves the opacity unchanged.
                if (doublefade > 0)
                    _PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);

                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        public void ShowPopup(View PopUp, double x, double y, Boolean IsBackgroundFade, Easing easing)
        {
            if (!_PopUpLayout.IsPopupActive)
            {

                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5, 250, easing);

                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ClosePopup(Easing easing)
        {
            if (_PopUpLayout.IsPopupActive)
            {
                // Opacity is brought back to 1 whether or not the popup was opened with a fade.
                _PopUpLayout.Content.FadeTo(1, 250, easing);
                _PopUpLayout.DismissPopup();
            }

      
        }

        public void ClosePopup()
        {
            if (_PopUpLayout.IsPopupActive)
            {
                _PopUpLayout.Content.FadeTo(1, 250, Easing.BounceOut);
                _PopUpLayout.DismissPopup();
            }
        }
        public void SetSharedCommunity()
        {
            // Clearing ShareCommunityId means a second call does nothing until it is set again.
            // The other Shared* values stay in place.
            if (!string.IsNullOrEmpty(Settings.ShareCommunityId))
            {
                Settings.CurrentCommunityId = Settings.ShareCommunityId;
                Settings.CurrentCommunityName = Settings.ShareCommunityName;
                Settings.CurrentCommunitySlug = Settings.ShareCommunitySlug;
                Settings.ShareCommunityId = null;

                //Set Photos
                Settings.CurrentCommunityBigBannerImageUrl = Settings.SharedCommunityBigBannerImageUrl;
                Settings.CurrentCommunityBigAvtarImageUrl = Settings.SharedCommunityBigAvtarImageUrl;
                Settings.CurrentCommunitySmallBannerImageUrl = Settings.SharedCommunitySmallBannerImageUrl;
                Settings.CurrentCommunitySmallAvtarImageUrl = Settings.SharedCommunitySmallAvtarImageUrl;
            }
        }

        public void ShowSubscriptionUpgradeView()
        {
            try
            {
                // The 2 takes the strong-fade path, so the content dims to 0.1 and the upgrade
                // view sits at (0, 0). Any exception thrown while showing it is swallowed.
                ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch { }
        }

        public ContentView ChallengeInfoViewInstance()
        {
            return new ChallengeInfoView();
        }
        #endregion


        private void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                    _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
            catch (Exception) { }
        }
    }

}
