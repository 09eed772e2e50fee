/*
 * Base page that lays a PopupLayout over whatever view a subclass puts in PageContent, and offers
 * overloads that dim the page and show a popup view over it. The constructor fixes background and
 * padding per platform. UpdateContent must be called after PageContent is set: it wraps that view
 * in the popup layout, makes the layout the page Content and hooks resizing so an open popup is
 * laid out again at the new size. Each show overload does nothing while a popup is already open,
 * and the close overloads restore full opacity before dismissing.
 */
using System;
using RenraRix.Helpers;
using Xamarin.Forms;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.Account.SubViews;
using Xamarin.Essentials;
using RenraRix.Views.Account;
using RenraRix.Views.StartupPages;

namespace RenraRix.ViewModels
{
    public class CustomContentPage : ContentPage
    {
        public View PageContent { get; set; }
        public CustomContentPage()
        {
            // The popup layout and the upgrade view are created once per page and reused for every
            // show.
            _PopUpLayout = new PopupLayout();
            UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();
            this.BackgroundColor = CustomColors.CustomScreenBackGroundColorHex;
            NavigationPage.SetHasNavigationBar(this, false);
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On notched iOS devices, pages in the listed set get no padding and keep the
                // default background. Every other page gets 15 top and 50 bottom padding, the
                // light skin background, and a status bar colour applied through the platform
                // service.
                if (DependencyService.Get<IDevice>().deviceHasNotch())
                {
                    string class_name = this.GetType().Name;
                    // Matching is by the runtime type's short name, so a subclass of a listed page
                    // does not match unless it has the same name.
                    if (class_name == typeof(BackgroundLogin).Name || class_name == typeof(LoginView).Name
                        || class_name == typeof(LoginViewFinder).Name || class_name == typeof(StartupPage).Name
                        || class_name == typeof(OnBoardingPage).Name || class_name == typeof(BEActivityFinderHomePage).Name
                        || class_name == typeof(MenuListPage).Name)
                    {
                        this.Padding = new Thickness(0);
                    }
                    else
                    {
                        this.Padding = new Thickness(0, 15, 0, 50);
                        this.BackgroundColor = CustomColors.CustomLightSkinColor;
                        DependencyService.Get<IDevice>().ApplyStatusBarColor();
                    }
                }
                else
                    this.Padding = new Thickness(0);
            }
            else
                this.Padding = new Thickness(0);
        }

        /// <summary>
        /// Places an open popup again at the origin, sized to PageContent's current width and
        /// height; exceptions from this are ignored.
        /// </summary>
        void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                {
                    _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
                }
            }
            catch (Exception)
            {
            }
        }

        PopupLayout _PopUpLayout;
        private bool _popupisactive;
        private UpgradeSubscriptionPoppUpView UpgradeSubscriptionView;
        public bool PopupIsActive
        {
            get { return _PopUpLayout.IsPopupActive; }
            set { _popupisactive = value; }
        }

        public void UpdateContent()
        {
            // PageContent must already be set because it becomes the layout's base content; each
            // call also adds another SizeChanged handler to the new Content.
            _PopUpLayout.Content = PageContent;
            Content = _PopUpLayout;
            Content.SizeChanged += Content_SizeChanged;
        }

        public void ShowPopup(View PopUp, bool IsBackgroundFade = true)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    // FadeTo is started without awaiting, so the dimming to half opacity over 250
                    // ms runs alongside the popup appearing.
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp);
            }
        }

        /// <summary>
        /// Places the popup relative to presenter at the given location and padding; unlike the
        /// other overloads, it does not fade by default.
        /// </summary>
        public void ShowPopup(View popupView, View presenter, PopupLayout.PopupLocation location, float paddingX = 0, float paddingY = 0, bool IsBackgroundFade = false)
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

        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade = true)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y),
                                       Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        /// <summary>
        /// Any doublefade above zero dims much deeper, to 0.1 opacity; zero or a negative value
        /// skips the fade.
        /// </summary>
        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (doublefade > 0)
                {
                    _PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y),
                                       Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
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
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y),
                                       Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ClosePopup(Easing easing)
        {
            if (_PopUpLayout.IsPopupActive)
            {
                // Opacity goes back to 1, so a page dimmed to 0.5 or 0.1 by any show overload is
                // fully restored.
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

        /// <summary>
        /// Moves a pending shared community, including its four image URLs, into the
        /// current-community settings, then clears ShareCommunityId so later calls skip the copy
        /// until a new share is stored.
        /// </summary>
        public void SetSharedCommunity()
        {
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
                // Uses the deep-fade overload with doublefade 2, at the page origin and full page
                // size; exceptions are ignored.
                ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch (Exception)
            {

            }
        }
    }
}
