/*
 * A tabbed payment page that fetches the user's payment transactions on its first appearance and
 * hands them to each tab's view model. Later appearances only tell the tabs they were returned to.
 * MessagingCenter messages let MakePaymentPage show or close a loading popup. A "SwitchTab"
 * message carries a search term; it sets flags that the tab-changed handler reads to fill or clear
 * the transactions tab's search. The page's ShowPopup and ClosePopup methods check
 * _PopUpLayout.IsPopupActive first, so a show is ignored while a popup is up and a close does
 * nothing when none is.
 */
using System;
using System.Linq;
using RenraRix.Common.Models.Payments;
using RenraRix.Controls;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.Payments;
using RenraRix.Views;
using Prism.Navigation;
using NavigationMode = Prism.Navigation.NavigationMode;
using Sharpnado.Presentation.Forms.CustomViews.Tabs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.ViewModels;
using RenraRix.Common;
using RenraRix.Navigation;
using RenraRix.Helpers;

namespace RenraRix.Views.PaymentFlow
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentHomePage : KeyboardAwarePage, ICustomContentPage
    {
        #region "Varibale"

        /// <summary>
        /// Set by the SwitchTab message. The next time tab 1 is selected without a pending switch,
        /// this flag makes the handler clear that tab's filter, then it is reset so the clear
        /// happens once.
        /// </summary>
        bool _firstClearFilter; 
        /// <summary>
        /// True from a SwitchTab message until the tab handler next runs for tab 1. It decides
        /// whether the stored search term is applied or the search is set to null.
        /// </summary>
        bool isFromSwitchTab;
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Search term from the last SwitchTab message, applied to the transactions tab only while
        /// isFromSwitchTab is true.
        /// </summary>
        private string serachTerm = string.Empty;
        /// <summary>
        /// Decides between fetching the transactions and passing them on, or only sending a Back
        /// navigation. It is cleared only after the fetch and hand-off finish.
        /// </summary>
        private bool _firstNavigation = true;
        /// <summary>
        /// Created once with the page and reused each time the upgrade popup is shown.
        /// </summary>
        private UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();
        #endregion
        public PaymentHomePage()
        {
            InitializeComponent();


        }

        public PaymentHomePageViewModel ViewModel => BindingContext as PaymentHomePageViewModel;


        protected override async void OnAppearing()
        {
            base.OnAppearing();


            MessagingCenter.Instance.Subscribe<MakePaymentPage, string>(this, "MakePaymentPageShowPopup", (sender, arg) =>
            {
                try
                {
                    this.ShowPopup(ProgressLoadingView, true);
                }
                catch (Exception error)
                {
                    ExceptionHelper.CommanException(error);
                }
            });


            MessagingCenter.Instance.Subscribe<MakePaymentPage, string>(this, "MakePaymentPageClosePopup", (sender, arg) =>
            {
                try
                {
                    this.ClosePopup();
                }
                catch (Exception error)
                {
                    ExceptionHelper.CommanException(error);
                }
            });


            // The sender type filter means this handler only receives SwitchTab messages whose
            // sender is a PaymentHomePage.
            MessagingCenter.Instance.Subscribe<PaymentHomePage, string>(this, "SwitchTab", (sender, arg) =>
            {
                try
                {
                    serachTerm = arg;
                    isFromSwitchTab = true;
                    _firstClearFilter = true;
                    // Selecting index 1 targets the transactions tab that the selection handler
                    // treats specially.
                    TabsViewSwitcher.SelectedIndex = 1;
                }
                catch (Exception error)
                {
                    ExceptionHelper.CommanException(error);
                }
            });
         

            if (_firstNavigation)
            {
                PaymentTransactionInput transactionInput = new PaymentTransactionInput();
                transactionInput.UserName = Settings.UserName;
                transactionInput.CommunityId = Settings.CurrentCommunityId.StripCollectionName();
                // The loading popup covers the await. It is closed only after the service call
                // returns.
                this.ShowPopup(ProgressLoadingView, true);
                MyTransactions model = await TransactionMerchantService.MyPaymentsTransactions(transactionInput);
                this.ClosePopup();
                foreach (var child in TabsViewSwitcher.Children)
                {
                    // Only children whose BindingContext implements INavigationAware get the
                    // fetched model, under the "Model" key with New mode. Other children are
                    // skipped.
                    if (child.BindingContext is INavigationAware)
                        (child.BindingContext as INavigationAware).OnNavigatedTo(new SynorexNavigationParameters(NavigationMode.New)
                        { { "Model", model } });
                }

                _firstNavigation = false;
            }

            else
            {
                // Later appearances send Back mode with no model, so the tabs are not handed fresh
                // transactions here.
                foreach (var child in TabsViewSwitcher.Children)
                {
                    if (child.BindingContext is INavigationAware)
                        (child.BindingContext as INavigationAware).OnNavigatedTo(new SynorexNavigationParameters(NavigationMode.Back));
                }
            }
        }


        protected override void OnDisappearing()
        {
            // Each tab view model that implements INavigationAware is told it was navigated away
            // from, with null parameters.
            foreach (var child in TabsViewSwitcher.Children)
            {
                if (child.BindingContext is INavigationAware)
                    (child.BindingContext as INavigationAware).OnNavigatedFrom(null);
            }

            base.OnDisappearing();
        }

        private void TabsHost_SelectedTabIndexChanged(object sender, SelectedPositionChangedEventArgs e)
        {
            var tabIndex = (int)e.SelectedPosition;
            // Out-of-range positions are ignored, so only a real child index is looked up.
            if (tabIndex < 0 || tabIndex >= TabsViewSwitcher.Children.Count)
            {
                return;
            }

            var view = TabsViewSwitcher.Children[tabIndex];
            var viewModel = view?.BindingContext as ITabNavigationAware;
            if (viewModel != null)
            {
                if (tabIndex == 1)
                {
                    // Tab 1 is cast to TransactionsDetailViewModel. The code relies on that tab's
                    // binding context being of this type.
                    var TransactionModel = view?.BindingContext as TransactionsDetailViewModel;
                    // Example: after a SwitchTab message with "abc", SearchTerm becomes "abc". A
                    // manual selection of tab 1 sets it to null.
                    TransactionModel.SearchTerm = isFromSwitchTab ? serachTerm : null;

                    // Trace: SwitchTab sets both flags, so the first tab-1 run keeps the term and
                    // skips the clear, then resets isFromSwitchTab. The next manual tab-1
                    // selection sees _firstClearFilter still true, clears the filter once and
                    // resets it.
                    if (!isFromSwitchTab && _firstClearFilter)
                    {
                        _firstClearFilter = false;
                        TransactionModel.ClearFilterCommand.Execute();
                    }
                    isFromSwitchTab = false;
                    
                }
                // Runs for every tab whose view model implements ITabNavigationAware, after any
                // tab-1 search handling above.
                viewModel.OnTabSelected();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Uses the view model's SelectedTabIndex, not the switcher's, to pick the tab.
            // Out-of-range values fall back to default back handling.
            var tabIndex = ViewModel.SelectedTabIndex;
            if (tabIndex < 0 || tabIndex >= TabsViewSwitcher.Children.Count)
            {
                return base.OnBackButtonPressed();
            }

            // Here the view itself, not its binding context, must implement IBackButtonAwareView.
            // A true return means the tab consumed the press.
            var view = TabsViewSwitcher.Children[tabIndex] as IBackButtonAwareView;
            if (view != null)
            {
                if (view.OnBackButtonPressed())
                {
                    return true;
                }
            }

            return base.OnBackButtonPressed();
        }

        #region Popup Methods

         View PageContent => _PopUpLayout.Content;

         bool _popupisactive;
        public bool PopupIsActive
        {
            // Reports the layout's real popup state rather than a stored value.
            get => _PopUpLayout.IsPopupActive;
            set => _popupisactive = value;
        }
        public void UpdateContent()
        {
            // Makes the popup layout the page content and hooks its size changes, so an open popup
            // is re-laid-out on resize.
            Content = _PopUpLayout;
            Content.SizeChanged += Content_SizeChanged;
        }


        public void ShowPopup(View PopUp, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    // Dims the underlying content to half opacity over 250 ms before the popup
                    // appears.
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp);
            }
        }
        public void ShowPopup(View popupView, View presenter, ViewModels.PopupLayoutModel.PopupLayout.PopupLocation location,
            float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }

                _PopUpLayout.ShowPopup(popupView, presenter, location, paddingX, paddingY);
            }
        }
        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                // The popup is placed at (x, y) and sized to the current page content's width and
                // height.
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                // Any positive doublefade dims the content to 0.1 opacity, deeper than the 0.5 of
                // the bool overloads. Zero or less leaves the content undimmed.
                if (doublefade > 0)
                {
                    _PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    _PopUpLayout.Content.FadeTo(0.5, 250, easing);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ClosePopup(Easing easing)
        {
            if (_PopUpLayout.IsPopupActive)
            {
                // Restores full opacity over 250 ms with the given easing, then dismisses the
                // popup.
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
            // Copies the shared community's id, name, slug and image URLs into the
            // current-community settings. It then nulls ShareCommunityId so a repeat call finds no
            // shared id and does nothing.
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


        public void ShowSubscriptionUpgradeView()
        {
            try
            {
                // Passing 2 as doublefade dims the background to 0.1. Any exception from showing
                // the popup is discarded.
                this.ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch { }
        }
        #endregion


        void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                {
                    // Calls the layout directly with its current popup, at the origin and sized to
                    // the new content size. The page's ShowPopup overloads would skip this while a
                    // popup is active.
                    _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
                }
            }
            catch (Exception)
            {
            }
        }

        public ContentView ChallengeInfoViewInstance()
        {
            // Always returns null; this page supplies no challenge info view.
            return null;
        }
    }
}
