/*
 * Loads the current community's challenges through IApiClient and passes each list to the view
 * model of one of the first three child views in TabsViewSwitcher. The load runs on the first
 * appearance and again whenever MethodExtensions.FavouriteActivityChanged is set. OnDisappearing
 * and tab selection forward lifecycle calls to those same child view models. A popup layer,
 * _PopUpLayout, wraps the page content and is used for both the loading indicator and the
 * subscription-upgrade prompt. The ShowPopup overloads dim the underlying content and show a view
 * only when no popup is active, and ClosePopup restores full opacity and dismisses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Api;
using RenraRix.Common.Models.Community;
using CommonServiceLocator;
using RenraRix.Helpers;
using RenraRix.Navigation;
using RenraRix.ViewModels.Challenges;
using RenraRix.ViewModels.PopupLayoutModel;
using Prism.Navigation;
using Xamarin.Forms;
using RenraRix.Views.Payment;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChallengeListPage : ContentPage, ICustomContentPage
    {
        /// <summary>
        /// Set by the constructor, but LoadData takes the community id from
        /// Settings.CurrentCommunityId rather than from this field.
        /// </summary>
        readonly string _communityId = string.Empty;
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Makes the first OnAppearing always load; later appearances reload only when
        /// FavouriteActivityChanged is true.
        /// </summary>
        private bool _firstNavigation = true;
        IReadOnlyList<PartialChallengeModel> _partialChallenges;
		UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();
		/// <summary>
		/// Null whenever BindingContext is not a ChallengeListPageViewModel.
		/// </summary>
		ChallengeListPageViewModel ViewModel => BindingContext as ChallengeListPageViewModel;

		public ChallengeListPage(string communityId, IReadOnlyList<PartialChallengeModel> challenges = null)
        {		
            _communityId = communityId;
            _partialChallenges = challenges;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if ( _firstNavigation || MethodExtensions.FavouriteActivityChanged)
            {
                // Cleared before LoadData starts, because LoadData is async void and OnAppearing
                // does not wait for it to finish.
                _firstNavigation = false;
                LoadData();
            }
        }


        protected override void OnDisappearing()
        {
            // Tells every tab view model that it is being left, passing null parameters; children
            // whose BindingContext is not INavigationAware are skipped.
            foreach (var view in TabsViewSwitcher.Children)
            {
                if (view.BindingContext is INavigationAware navigationAware)
                {
                    navigationAware.OnNavigatedFrom(null);
                }
            }
            base.OnDisappearing();
        }

        private void TabsHost_SelectedTabIndexChanged(object sender, SelectedPositionChangedEventArgs e)
        {
            var position = (int)e.SelectedPosition;
            // Positions below zero or past the last child are ignored, so the indexer below never
            // goes out of range.
            if (position < 0 || position >= TabsViewSwitcher.Children.Count)
            {
                return;
            }
            if (TabsViewSwitcher.Children[position]?.BindingContext is ITabNavigationAware selectedTab)
            {
                selectedTab.OnTabSelected();
            }
        }

        async void LoadData()
        {
            try
            {
                // Dims the page to half opacity behind the loading view; nothing is shown if
                // another popup is already open.
                ShowPopup(ProgressLoadingView, true);
                IApiClient apiClient = ServiceLocator.Current.GetInstance<IApiClient>();
                var communityId = Settings.CurrentCommunityId.StripCollectionName();
                var challnegeList = await apiClient.Challenges.GetCommunityChallengesAsync(communityId);
                if (challnegeList.IsNotNull())
                {
                    // Children 0 to 2 are indexed directly, so TabsViewSwitcher must hold at least
                    // three; a shorter list throws, and the catch below handles it. Index 0 gets
                    // CurrentChallenges, 1 gets FinishedChallenges and 2 gets MyChallenges.
                    for (int i = 0; i < 3; i++)
                    {
                        if (TabsViewSwitcher.Children[i].BindingContext is INavigationAware viewModel)
                        {

                            if (i == 0)
                            {
                                // Each tab receives its own list under "Challenges" and the same
                                // ChallengeSubscriptionValues object.
                                viewModel.OnNavigatedTo(new SynorexNavigationParameters(NavigationMode.New)
                                {
                                    {"Challenges", challnegeList.CurrentChallenges},{"ChallengeSubscriptionValues", challnegeList.ChallengeSubscriptionValues}
                                });
                            }
                            else if (i == 2)
                            {
                                viewModel.OnNavigatedTo(new SynorexNavigationParameters(NavigationMode.New)
                                {
                                    {"Challenges",challnegeList.MyChallenges},{"ChallengeSubscriptionValues",challnegeList.ChallengeSubscriptionValues}
                                });

                            }
                            else if (i == 1)
                            {
                                viewModel.OnNavigatedTo(new SynorexNavigationParameters(NavigationMode.New)
                                {
                                    {"Challenges",challnegeList.FinishedChallenges},{"ChallengeSubscriptionValues",challnegeList.ChallengeSubscriptionValues}
                                });

                            }
                        }
                    }
                }
                // Also reached when the API returns null, in which case no tab is updated and only
                // the loader closes.
                ClosePopup();
            }
            catch (Exception ex)
            {
                // Reports the error, then closes the loader so the page is not left dimmed.
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
            finally
            {
                // Runs on success and on failure, so the next OnAppearing does not reload until
                // the flag is set again.
                MethodExtensions.FavouriteActivityChanged = false;
            }
        }

        #region PopupLayout

        /// <summary>
        /// Holds the page body under the popup layer; its width and height size the full-page
        /// popups.
        /// </summary>
        View PageContent => _PopUpLayout.Content;
        /// <summary>
        /// Reads its value from _PopUpLayout; Content_SizeChanged uses it to decide whether to
        /// re-layout the popup.
        /// </summary>
        public bool PopupIsActive
        {
            get => _PopUpLayout.IsPopupActive;
            set
            {
                _popupisactive = value;
            }
        }

        public void UpdateContent()
        {
            // Swaps in the popup layer as the page content and hooks resizing; each call adds
            // another SizeChanged subscription.
            this.Content = _PopUpLayout;
            this.Content.SizeChanged += Content_SizeChanged;
        }
        public void ShowPopup(View PopUp, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                // Fades the underlying content to 0.5 opacity over 250 ms.
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5f, 250, Easing.BounceIn);
                _PopUpLayout.ShowPopup(PopUp);
            }
        }
        public void ShowPopup(View popupView, View presenter, PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5f, 250, Easing.BounceIn);
                _PopUpLayout.ShowPopup(popupView, presenter, location, paddingX, paddingY);

            }
        }

        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5f, 250, Easing.BounceIn);
                // Places the popup at (x, y) and sizes it to the full page body.
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                // Any positive value fades the content to 0.1 opacity, darker than the 0.5 used by
                // the other overloads; ShowSubscriptionUpgradeView passes 2.
                if (doublefade > 0)
                    _PopUpLayout.Content.FadeTo(0.1f, 250, Easing.BounceIn);
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5f, 250, easing);
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }


        public void ClosePopup(Easing easing)
        {
            if (_PopUpLayout.IsPopupActive)
            {
                // Restores full opacity with the caller's easing, then removes the popup.
                _PopUpLayout.Content.FadeTo(1f, 250, easing);
                _PopUpLayout.DismissPopup();
            }
        }

        public void ClosePopup()
        {
            // Does nothing when no popup is open, so it is harmless in both the success and error
            // paths of LoadData.
            if (_PopUpLayout.IsPopupActive)
            {
                _PopUpLayout.Content.FadeTo(1f, 250, Easing.BounceOut);
                _PopUpLayout.DismissPopup();
            }
        }

        public void SetSharedCommunity()
        {
            // ShareCommunityId is cleared below, so the shared values are copied only once and
            // later calls do nothing.
            if (!string.IsNullOrEmpty(Settings.ShareCommunityId))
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
        #endregion
        public void ShowSubscriptionUpgradeView()
        {
            try
            {
                // Covers the whole page from the origin with the darker fade; any exception is
                // swallowed, so the prompt may silently fail to appear.
                ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch { }
        }

        /// <summary>
        /// When the page is resized, re-shows the current popup at the origin with the new page
        /// size so it keeps covering the page; errors are ignored.
        /// </summary>
        private void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                {
                    _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
                }
            }
            catch (Exception) { }
        }

        private bool _popupisactive;

        public ContentView ChallengeInfoViewInstance()
        {
            // Creates a fresh view on every call; no instance is cached.
            return new ChallengeInfoView();
        }
    }
}
