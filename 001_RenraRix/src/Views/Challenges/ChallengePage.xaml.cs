/*
 * Shows one challenge as a tabbed page with a favorite control, a filter picker and a popup layer.
 * The constructor loads the favorite state, subscribes to view-model messages that update tab
 * visibility, milestones and the picker, and picks the starting tab. Each tab view's binding
 * context receives navigation calls: the first appearance passes the community and challenge data
 * in New mode, and later appearances use Back mode. OnAppearing also removes certain pages sitting
 * directly below this one on the navigation stack. The popup methods all go through _PopUpLayout
 * and dim the underlying content while a popup is open.
 */
using RenraRix.Api.Models.Challenges;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.Users;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.Navigation;
using RenraRix.ViewModels.Challenges;
using RenraRix.ViewModels.Pickers;
using RenraRix.Views.ActivityFinder;
using RenraRix.Views.Community.SubView;
using Prism.Navigation;
using Sharpnado.MaterialFrame;
using Sharpnado.Presentation.Forms.CustomViews.Tabs;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengePage : KeyboardAwarePage, ICustomContentPage
    {
        /// <summary>
        /// Picker entry marked Selected in the first leaderboard list that fills the picker; it is
        /// re-applied on every later LeaderboardRefresh message.
        /// </summary>
        ListData defaultValue;
        public ChallengePageViewModel ViewModel => BindingContext as ChallengePageViewModel;
        readonly string _communityId = string.Empty;
        readonly PartialChallengeModel _partialChallenge;
        readonly ChallengeModel _challengeModel;
        /// <summary>
        /// Holds the leaderboard view choices; it is opened from the header filter button and its
        /// choices are passed to the first tab.
        /// </summary>
        CustomListPicker ChallengeWhichViewPicker;
        bool isFromMyPlay;
        bool _firstNavigation = true;

        bool _popupisactive;
        /// <summary>
        /// Created once per page, so every call to ShowSubscriptionUpgradeView shows the same view
        /// instance.
        /// </summary>
        UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();
        public ChallengePage(string communityId, PartialChallengeModel partialChallenge, ChallengeModel challengeModel)
        {
            InitializeComponent();
            favoriteSubView.UpdateImageWithFrame();
            var favmodel = new ManuallyFavoriteInput()
            {
                CommunityId = Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                ActivityId = challengeModel.Id, UserName = Settings.UserName, ActivityType = ActivityType.Challenge, IsFav = challengeModel.IsFavorite
            };
            favoriteSubView.LoadData(favmodel);
            headerView.FilterButtonHandler += HeaderView_FilterButtonHandler;
            // Unsubscribing first means a repeated registration for this page replaces the handler
            // rather than adding a second one.
            MessagingCenter.Instance.Unsubscribe<ChallengePageViewModel>(this, "ChallengeDetailLoad");
            MessagingCenter.Instance.Subscribe<ChallengePageViewModel>(this, "ChallengeDetailLoad", sender =>
            {
                try
                {
                    if (sender.IsNotNull())
                    {
                        // The handler copies flags into the bound view model and touches header
                        // and tab views, so the work is marshalled to the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ViewModel.CanApproveResults = sender.CanApproveResults;
                            ViewModel.ShowResultTab = sender.ShowResultTab;
                            ViewModel.ShowMilestone = sender.ShowMilestone;
                            ViewModel.IsWhichViewpickerVisible = sender.IsWhichViewpickerVisible;
                            headerView.FilterVisibility(ViewModel.ShowPicker);
                            if (sender.Milestones.IsNotNullAndEmpty())
                            {
                                // Index 2 is the tab that receives the milestone list, the same
                                // tab the ShowMilestoneTab message selects.
                                if (TabsViewSwitcher.Children[2].BindingContext is INavigationAware vm)
                                {
                                    vm.OnNavigatedTo(new SynorexNavigationParameters(Prism.Navigation.NavigationMode.New)
                                    {
                                        {"Milestones",sender.Milestones }
                                    });
                                }
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
            });


            MessagingCenter.Instance.Unsubscribe<ChallengePageViewModel>(this, "ShowMilestoneTab");
            MessagingCenter.Instance.Subscribe<ChallengePageViewModel>(this, "ShowMilestoneTab", sender =>
            {
                try
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.SelectedTabIndex = 2;
                    });
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
            });


            MessagingCenter.Instance.Unsubscribe<ChallengePageViewModel, System.Collections.Generic.List<SelectListItem>>(this, "LeaderboardRefresh");
            MessagingCenter.Instance.Subscribe<ChallengePageViewModel, System.Collections.Generic.List<SelectListItem>>(this, "LeaderboardRefresh", (sender, arg) =>
            {
                try
                {
                    // The picker is filled only while it has no items, so later refreshes do not
                    // rebuild it. Example: a list of three items whose second is Selected sets
                    // defaultValue to the second and gives the picker three entries.
                    if (arg.IsNotNullAndEmpty() && ChallengeWhichViewPicker.Items.IsNullOrEmpty())
                    {
                        var selectedItem = arg.FirstOrDefault(x => x.Selected);
                        if (selectedItem.IsNotNull())
                        {
                            defaultValue = new ListData { Title = selectedItem.Text, Value = selectedItem.Value };
                        }

                        var listdata = new System.Collections.Generic.List<ListData>();
                        foreach (var item in arg)
                        {
                            listdata.Add(new ListData { Title = item.Text, Value = item.Value });
                        }
                        ChallengeWhichViewPicker.ItemSource(listdata);
                    }
                    // This runs on every refresh, including an empty list, as long as a default
                    // was captured earlier.
                    if (defaultValue.IsNotNull())
                    {
                        ChallengeWhichViewPicker.SetItemValue(defaultValue);
                    }
                }

                catch (Exception ex)
                {
                }

            });
            _communityId = communityId;
            _partialChallenge = partialChallenge;
            _challengeModel = challengeModel;
            // The picker is titled "View" and starts with no items; they arrive through the
            // LeaderboardRefresh message.
            ChallengeWhichViewPicker = new CustomListPicker("View", null, Color.Black);
            ChallengeWhichViewPicker.ItemSelected += ChallengePicker_SelectedIndexChanged;

            // Do not force the first tab when the user joined the challenge
            if (challengeModel.Challenge.ChallengeParticipantType == ChallengeParticipantType.Team)
            {
                // For team challenges, a user who captains no team and has no results starts on
                // tab 1.
                if (challengeModel
                        .TeamsImCaptainOf.Concat(challengeModel.MyResults).ToList()
                        .IsNullOrEmpty())
                {
                    ViewModel.SelectedTabIndex = 1;
                }
            }
            else if (challengeModel != null && !challengeModel.HasJoined)
            {
                ViewModel.SelectedTabIndex = 1;
            }
        }

        /// <summary>
        /// The header's filter button opens the picker by giving it focus.
        /// </summary>
        void HeaderView_FilterButtonHandler(object sender, bool e)
        {
            try
            {
                ChallengeWhichViewPicker.ForceFoucas();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Clears the picker's selection, then sends the chosen entry to the first tab's view model
        /// as a Back-mode navigation under the key "ListData".
        /// </summary>
        void ChallengePicker_SelectedIndexChanged(object sender, ListData e)
        {
            try
            {
                ChallengeWhichViewPicker.ClearSelection();

                if (TabsViewSwitcher.Children[0].BindingContext is INavigationAware vm)
                {
                    vm.OnNavigatedTo(new SynorexNavigationParameters(Prism.Navigation.NavigationMode.Back)
                    {
                        {"ListData",e }
                    });
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// The first appearance sends each tab the community id, partial challenge and full
        /// challenge in New mode. Later appearances send Back mode with no parameters, so tabs keep
        /// what they received the first time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Team challenges label the tab "Team Leaderboard"; every other type uses
            // "Leaderboard".
            LeaderBoardLabel.Label = _challengeModel.Challenge.ChallengeType == Common.Models.ChallengeType.Team ? "Team Leaderboard" : "Leaderboard";
            if (_firstNavigation)
            {
                foreach (var view in TabsViewSwitcher.Children)
                {
                    if (view.BindingContext is INavigationAware vm)
                    {
                        vm.OnNavigatedTo(new SynorexNavigationParameters(Prism.Navigation.NavigationMode.New)
                    {
                        {"CommunityId",_communityId},
                        {"PartialChallenge",_partialChallenge},
                        {"ChallengeModel",_challengeModel}
                    });
                    }
                }
                _firstNavigation = false;
            }
            else
            {
                foreach (var view in TabsViewSwitcher.Children)
                {
                    if (view.BindingContext is INavigationAware vm)
                    {
                        vm.OnNavigatedTo(new SynorexNavigationParameters(Prism.Navigation.NavigationMode.Back));
                    }
                }
            }

            // The page directly below this one is read at index Count - 2. If it is the finder web
            // view page, it is removed, and then an older ChallengePage below it is removed too.
            // Example: [Home, ChallengePage, FinderPage, this] becomes [Home, this].
            if (!SynorexFinderAutoLoginWebViewPage.IsFromFinder)
            {
                var stackInd = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count;
                var xamarinFormsNavigationPage = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack[stackInd - 2];
                // Pages are matched by type name rather than by type identity.
                if (xamarinFormsNavigationPage.GetType().Name == typeof(SynorexFinderAutoLoginWebViewPage).Name)
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.RemovePage(xamarinFormsNavigationPage);

                    stackInd = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count;
                    xamarinFormsNavigationPage = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack[stackInd - 2];
                    if (xamarinFormsNavigationPage.GetType().Name == typeof(ChallengePage).Name)
                    {
                        Xamarin.Forms.Application.Current.MainPage.Navigation.RemovePage(xamarinFormsNavigationPage);

                    }
                }
            }

            // This check runs whether or not the finder flag is set, and it applies the same
            // two-step removal when the page below is the fitness trackers page.
            var stackInde = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count;
            var xamarinFormsNavigation = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack[stackInde - 2];
            if (xamarinFormsNavigation.GetType().Name == typeof(RenraRix.Views.FitnessTrackers.FitnessTrackersPage).Name)
            {
                Xamarin.Forms.Application.Current.MainPage.Navigation.RemovePage(xamarinFormsNavigation);

                stackInde = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count;
                xamarinFormsNavigation = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack[stackInde - 2];
                if (xamarinFormsNavigation.GetType().Name == typeof(ChallengePage).Name)
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.RemovePage(xamarinFormsNavigation);

                }
            }
        }

        /// <summary>
        /// Each tab's binding context is told the page is leaving, with null parameters.
        /// </summary>
        protected override void OnDisappearing()
        {
            foreach (var view in TabsViewSwitcher.Children)
            {
                if (view.BindingContext is INavigationAware vm)
                {
                    vm.OnNavigatedFrom(null);
                }
            }
            base.OnDisappearing();
        }

        /// <summary>
        /// The picker is shown only on tab 0, and the header filter button follows ShowPicker. The
        /// newly selected tab's binding context is then told it was selected.
        /// </summary>
        void TabsHost_SelectedTabIndexChanged(object sender, SelectedPositionChangedEventArgs e)
        {
            var selectedIndex = (int)e.SelectedPosition;

            if (ViewModel.IsNotNull())
            {
                ViewModel.PickerVisible = (selectedIndex == 0);
                headerView.FilterVisibility(ViewModel.ShowPicker);
            }
            if (selectedIndex >= 0 && selectedIndex < TabsViewSwitcher.Children.Count)
            {
                // TabHostView doesn't call OnNavigatedTo/From as it's not a navigable page. So we have to do it manually here instead
                if (TabsViewSwitcher.Children[selectedIndex]?.BindingContext is ITabNavigationAware vm)
                {
                    vm.OnTabSelected();
                }
            }
        }

        /// <summary>
        /// The selected tab view itself, not its binding context, gets the back press first; if it
        /// handles it, returning true stops the page from handling it too.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var selectedIndex = ViewModel.SelectedTabIndex;
            if (selectedIndex >= 0 && selectedIndex < TabsViewSwitcher.Children.Count)
            {
                if (TabsViewSwitcher.Children[selectedIndex] is IBackButtonAwareView vm && vm.OnBackButtonPressed())
                {
                    return true;
                }
            }

            return base.OnBackButtonPressed();
        }


        #region Copy implementation APL

        /// <summary>
        /// The page content wrapped by the popup layout; its width and height size the full-page
        /// popups.
        /// </summary>
        View PageContent => _PopUpLayout.Content;

        /// <summary>
        /// The getter reports the layout's own popup state, not the stored field.
        /// </summary>
        public bool PopupIsActive
        {
            get
            {
                return _PopUpLayout.IsPopupActive;
            }
            set
            {
                _popupisactive = value;
            }
        }
        /// <summary>
        /// Makes the popup layout the page's content and hooks its size changes so an open popup is
        /// resized with the page.
        /// </summary>
        public void UpdateContent()
        {
            Content = _PopUpLayout;
            this.Content.SizeChanged += Content_SizeChanged;
        }

        /// <summary>
        /// Does nothing while a popup is already open. When fading, the content underneath dims to
        /// 0.5 opacity over 250 ms.
        /// </summary>
        public void ShowPopup(View PopUp, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    this._PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp);
            }
        }


        /// <summary>
        /// Anchors the popup to the presenter view at the given location, offset by the padding
        /// values.
        /// </summary>
        public void ShowPopup(View popupView, View presenter, ViewModels.PopupLayoutModel.PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    this._PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(popupView, presenter, location, paddingX, paddingY);
            }

        }

        /// <summary>
        /// Places the popup at (x, y), sized to the full width and height of PageContent.
        /// </summary>
        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    this._PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        /// <summary>
        /// Any positive doublefade dims the content to 0.1 instead of 0.5; zero or a negative value
        /// gives no fade.
        /// </summary>
        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (doublefade > 0)
                {
                    this._PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        /// <summary>
        /// Same as the bool overload, but the fade uses the caller's easing.
        /// </summary>
        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    this._PopUpLayout.Content.FadeTo(0.5, 250, easing);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        /// <summary>
        /// Restores full opacity over 250 ms and dismisses the popup; it does nothing when no popup
        /// is open.
        /// </summary>
        public void ClosePopup(Easing easing)
        {
            if (_PopUpLayout.IsPopupActive)
            {
                this._PopUpLayout.Content.FadeTo(1.0, 250, easing);
                _PopUpLayout.DismissPopup();
            }
        }

        /// <summary>
        /// Same as the easing overload, using Easing.BounceOut.
        /// </summary>
        public void ClosePopup()
        {
            if (_PopUpLayout.IsPopupActive)
            {
                this._PopUpLayout.Content.FadeTo(1.0, 250, Easing.BounceOut);
                _PopUpLayout.DismissPopup();

            }
        }



        /// <summary>
        /// Copies the pending shared community into the current community settings.
        /// ShareCommunityId is cleared so that a later call does nothing until a new share is
        /// stored, while the other shared fields are left in place.
        /// </summary>
        public void SetSharedCommunity()
        {
            if (!String.IsNullOrEmpty(Settings.ShareCommunityId))
            {

                Settings.CurrentCommunityId = Settings.ShareCommunityId;
                Settings.CurrentCommunityName = Settings.ShareCommunityName;
                Settings.CurrentCommunitySlug = Settings.ShareCommunitySlug;
                Settings.ShareCommunityId = null;
                Settings.CurrentCommunityBigBannerImageUrl = Settings.SharedCommunityBigBannerImageUrl;
                Settings.CurrentCommunityBigAvtarImageUrl = Settings.SharedCommunityBigAvtarImageUrl;


                Settings.CurrentCommunitySmallBannerImageUrl = Settings.SharedCommunitySmallBannerImageUrl;
                Settings.CurrentCommunitySmallAvtarImageUrl = Settings.SharedCommunitySmallAvtarImageUrl;
            }
        }
        /// <summary>
        /// Passes 2 to the int overload, so the content dims to 0.1 behind the upgrade view at the
        /// origin; exceptions are swallowed.
        /// </summary>
        public void ShowSubscriptionUpgradeView()
        {
            try
            {
                this.ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch { }
        }
        /// <summary>
        /// While a popup is open, it is laid out again at the origin with the new content size, so
        /// it keeps covering the whole page.
        /// </summary>
        private void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                {
                    this._PopUpLayout.ShowPopup(this._PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
                }
            }
            catch (Exception exx) { }
        }

        /// <summary>
        /// Returns the challenge info view declared in the page markup, or a new ChallengeInfoView
        /// if that access throws.
        /// </summary>
        public ContentView ChallengeInfoViewInstance()
        {
            try
            {
                return challengeInfoView;
            }
            catch (Exception ex) { }
            return new ChallengeInfoView();
        }
        #endregion
    }
}
