/*
 * Sets up a payment page: it sizes the main scroll view from stored screen settings, then fills a
 * recipient picker from the merchants in the MyTransactions it is given and binds the picker's
 * selection to the view model's SelectedMerchant. The page's content is a popup layout,
 * _PopUpLayout, that wraps the real page content; every ShowPopup overload does nothing while a
 * popup is already active and can dim the wrapped content first, and ClosePopup restores full
 * opacity before dismissing. UpdateContent has to run before size changes can re-lay out an open
 * popup, because it attaches Content_SizeChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common.Models.Payments;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.Payments;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.PaymentFlow
{
    public partial class MakePaymentPage : ContentPage, ICustomContentPage
    {

        private CustomListPicker pickerRecipients = new CustomListPicker("Select Recipient");
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        private MyTransactions MyTransactions;
        private bool _popupisactive;
        UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();

        public MakePaymentPage(MyTransactions _myTransactions)
        {
            InitializeComponent();
            MyTransactions = _myTransactions;
            if (Settings.ContentWidth.IsNotNullAndEmpty())
            {
                try
                {
                    mainScrollview.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
                    // The scroll area's height is the stored height minus header and footer; for
                    // example a stored "800" with a footer of 60 and a header of 50 gives 690.
                    mainScrollview.HeightRequest = Convert.ToDouble(Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight;
                }
                catch (Exception e)
                {
                    e.CommanException();
                }
            }
            try
            {
                // ViewModel is an "as" cast, so if BindingContext is not a
                // MakePaymentPageViewModel this line throws and the empty catch skips all picker
                // setup.
                ViewModel.MyTransactions = MyTransactions;
                pickerRecipients.PickerLabel.FontSize = 20;
                pickerRecipients.PickerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The path is resolved against the binding context the picker inherits once it is
                // placed in frmSelectRecipients.
                pickerRecipients.SetBinding(CustomListPicker.SelectedItemProperty, nameof(ViewModel.SelectedMerchant), BindingMode.Default, converter: null);
                pickerRecipients.InnerCell.HeightRequest = pickerRecipients.InnerCell.MinimumHeightRequest = 40;
                pickerRecipients.Innerfrm.Padding = new Thickness(10, 7, 10, 10);
                pickerRecipients.drpImg.Margin = new Thickness(0, 0, 0, 3);
                pickerRecipients.Innerfrm.BackgroundColor = CustomColors.CustomLightSkinColor;
                frmSelectRecipients.Content = pickerRecipients;

                // If ViewModel or MyTransactions is null, the null-conditional chain yields null,
                // and the comparison with true treats that as no merchants.
                if (ViewModel?.MyTransactions?.Merchants.IsNotNullAndEmpty() == true)
                {
                    // Each merchant becomes one picker row, with MerchantsName shown as the title
                    // and UserId kept as the value.
                    List<ListData> data = ViewModel.MyTransactions.Merchants.Select(x => new ListData { Title = x.MerchantsName, Value = x.UserId }).ToList();
                    pickerRecipients.ItemSource(data);
                }
            }
            catch (Exception)
            {
            }
        }


        RenraRix.ViewModels.Payments.MakePaymentPageViewModel ViewModel => BindingContext as RenraRix.ViewModels.Payments.MakePaymentPageViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        /// <summary>
        /// The wrapped page content; its current width and height size the full-page popups.
        /// </summary>
        View PageContent => _PopUpLayout.Content;

        public bool PopupIsActive
        {
            get
            {
                // The getter reports the layout's own popup state, not the stored field.
                return _PopUpLayout.IsPopupActive;
            }
            set
            {
                _popupisactive = value;
            }
        }

        public void UpdateContent()
        {
            Content = _PopUpLayout;
            Content.SizeChanged += Content_SizeChanged;
        }

        public void ShowPopup(View PopUp, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    // The content fades to half opacity over 250 ms while the popup is shown on
                    // top.
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                _PopUpLayout.ShowPopup(PopUp);
            }
        }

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

        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                {
                    _PopUpLayout.Content.FadeTo(0.5, 250, Easing.BounceIn);
                }
                // The popup is placed at (x, y) and given the content's full width and height as
                // measured at this call.
                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                // Any positive value dims the content much further, to 0.1 opacity instead of 0.5.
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
                // Opacity goes back to 1 before the dismiss, undoing whatever fade the matching
                // ShowPopup applied.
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
            if (!string.IsNullOrEmpty(Settings.ShareCommunityId))
            {
                // The shared community's id, name, slug and image URLs become the current ones.
                Settings.CurrentCommunityId = Settings.ShareCommunityId;
                Settings.CurrentCommunityName = Settings.ShareCommunityName;
                Settings.CurrentCommunitySlug = Settings.ShareCommunitySlug;
                // Clearing the shared id makes a second call do nothing until a new shared id is
                // stored.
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
                // Passing 2 takes the stronger 0.1 fade and shows the upgrade view at the origin,
                // stretched over the whole content.
                ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch
            {
            }
        }

        private void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                {
                    // After a resize the open popup is laid out again at (0, 0) with the new
                    // content size; any failure here is ignored.
                    _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
                }
            }
            catch (Exception) { }
        }

        public ContentView ChallengeInfoViewInstance()
        {
            return null;
        }
    }
}
