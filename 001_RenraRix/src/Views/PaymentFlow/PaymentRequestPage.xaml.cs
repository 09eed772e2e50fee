/*
 * Builds a page for requesting or crediting a payment to community members, and hosts a popup
 * layer for overlays such as the loading view and the subscription upgrade view. The constructor
 * stores the transactions object and the credit flag, copies them into the view model, sets the
 * title and button text, and builds the recipient picker. The picker's selection is kept in sync
 * with the view model's SelectedMembers through a two-way binding. A search in the picker queries
 * the current community's members and refills the picker's items while keeping the current
 * selection. Every popup call goes through _PopUpLayout, which shows at most one popup at a time.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Payments;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.PaymentFlow
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentRequestPage : ContentPage, ICustomContentPage
    {
        private CustomMultiItemListPicker pickerRecipients;
        /// <summary>
        /// Shared by every search, so the same loading view is shown and dismissed on each query.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        private MyTransactions MyTransactions;
        private bool CreditPayment;
        bool _popupisactive;

        /// <summary>
        /// Created once with the page and reused each time ShowSubscriptionUpgradeView is called.
        /// </summary>
        UpgradeSubscriptionPoppUpView UpgradeSubscriptionView = new UpgradeSubscriptionPoppUpView();
        public PaymentRequestPage(MyTransactions _myTransactions, bool _creditPayment = false)
        {
            InitializeComponent();
            this.MyTransactions = _myTransactions;
            this.CreditPayment = _creditPayment;
            if (Helpers.Settings.ContentWidth.IsNotNullAndEmpty())
            {
                try
                {
                    mainGrid.WidthRequest = Convert.ToDouble(Helpers.Settings.ContentWidth);
                    mainGrid.HeightRequest = Convert.ToDouble(Helpers.Settings.ContentHeight) - CustomStyles.FooterGridHeight - CustomStyles.HeaderGridHight;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
            }

            try
            {
                // ViewModel is the BindingContext cast to the view model type, so the XAML must
                // already have set it. If the cast yields null, this line throws and the catch
                // below skips the rest of the picker setup.
                ViewModel.MyTransactions = MyTransactions;
                ViewModel.CreditPayment = CreditPayment;

                if (ViewModel.CreditPayment)
                {
                    lblTitle.Text = "Credit a Payment";
                    SendRequestButton.Text = "Make Credit";
                }
                else
                {
                    lblTitle.Text = "Request a Payment";
                }

                // The picker gets an initial item list only when the transactions carry team
                // members. Otherwise it starts empty and is filled only by searches.
                if (MyTransactions.TeamMember.IsNotNullAndEmpty())
                {
                    pickerRecipients = new CustomMultiItemListPicker("", true, true, "member(s)");
                    List<MultiSelectList> _dropDownItems = new List<MultiSelectList>();
                    _dropDownItems = MyTransactions.TeamMember.Select(x => new MultiSelectList { Title = x.Name, Value = x.MemberId }).ToList();
                    if (pickerRecipients.SelectItems.IsNotNull())
                    {
                        // Items already selected in the picker are appended, so a refill of the
                        // source does not drop the current selection.
                        _dropDownItems.AddRange(pickerRecipients.SelectItems);
                    }
                    pickerRecipients.ItemSource(_dropDownItems);
                    // A single team member is preselected both in the picker and in the view
                    // model. With two or more members, nothing is selected until the user picks.
                    if (MyTransactions.TeamMember.Count == 1)
                    {
                        pickerRecipients.SetItemValue(_dropDownItems[0]);
                        ViewModel.SelectedMembers = new List<MultiSelectList>();
                        ViewModel.SelectedMembers.Add(_dropDownItems[0]);
                    }
                }
                else
                {
                    pickerRecipients = new CustomMultiItemListPicker("", true, true, "member(s)");
                }

                pickerRecipients.ItemSearched += PickerRecipients_ItemSearched;

                pickerRecipients.PickerLabel.FontSize = 20;
                pickerRecipients.PickerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The two-way binding resolves against the inherited BindingContext once the
                // picker is placed in frmSelectRecipients below. Changes in either the picker or
                // SelectedMembers then flow to the other.
                pickerRecipients.SetBinding(CustomMultiItemListPicker.SelectItemsProperty, "SelectedMembers", BindingMode.TwoWay);
                pickerRecipients.Innerfrm.BackgroundColor = CustomColors.CustomLightSkinColor;

                pickerRecipients.InnerCell.HeightRequest = pickerRecipients.InnerCell.MinimumHeightRequest = 40;
                pickerRecipients.Innerfrm.Padding = new Thickness(10, 7, 10, 10);
                pickerRecipients.drpImg.Margin = new Thickness(0, 0, 0, 3);

                frmSelectRecipients.Content = pickerRecipients;
            }
            catch (Exception)
            {
            }
        }

        private async void PickerRecipients_ItemSearched(object sender, string e)
        {
            try
            {
                // ShowPopup ignores the call while another popup is active, so any open popup is
                // dismissed first to let the loading view appear.
                ClosePopup();
                searchInput input = new searchInput();
                // The search is limited to the current community, whose id is passed through
                // StripCollectionName before it is sent.
                input.CommunityId = Helpers.Settings.CurrentCommunityId.StripCollectionName();
                input.SearchTerm = e;

                ShowPopup(ProgressLoadingView, true);
                var members = await CommunityServices.SearchMemberInCommunity(input);
                ClosePopup();
                if (members.IsNotNullAndEmpty())
                {
                    List<MultiSelectList> _dropDownItems = new List<MultiSelectList>();
                    _dropDownItems = members.Select(x => new MultiSelectList { Title = x.Text, Value = x.Value }).ToList();
                    // Selected items are appended after the search results so that choices made
                    // before the search stay in the picker's source.
                    if (pickerRecipients.SelectItems.IsNotNull())
                    {
                        _dropDownItems.AddRange(pickerRecipients.SelectItems);
                    }
                    pickerRecipients.ItemSource(_dropDownItems);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Users successfully debited", "OK");
                }

                // Focus is returned to the picker after the loading popup has closed, so the user
                // can continue with the results.
                pickerRecipients.ForceFoucas();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }

        }

        RenraRix.ViewModels.Payments.PaymentRequestPageViewModel ViewModel => this.BindingContext as RenraRix.ViewModels.Payments.PaymentRequestPageViewModel;


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// The page content under the popup layer. The full-page overloads size the popup to its
        /// current width and height.
        /// </summary>
        View PageContent => _PopUpLayout.Content;

        /// <summary>
        /// The getter reports the layout's own popup state rather than the stored field.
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
        /// Switches the page to the popup layout and hooks SizeChanged so an open popup is resized
        /// with the page.
        /// </summary>
        public void UpdateContent()
        {
            Content = _PopUpLayout;
            Content.SizeChanged += Content_SizeChanged;
        }

        /// <summary>
        /// All ShowPopup overloads are no-ops while a popup is active. A background fade dims the
        /// content to half opacity over 250 ms.
        /// </summary>
        public void ShowPopup(View PopUp, bool IsBackgroundFade)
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

                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }
        /// <summary>
        /// Any positive doublefade dims the content to 0.1 instead of 0.5, and zero or a negative
        /// value leaves it undimmed.
        /// </summary>
        public void ShowPopup(View PopUp, double x, double y, int doublefade)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (doublefade > 0)
                    _PopUpLayout.Content.FadeTo(0.1, 250, Easing.BounceIn);

                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        public void ShowPopup(View PopUp, double x, double y, bool IsBackgroundFade, Easing easing)
        {
            if (!_PopUpLayout.IsPopupActive)
            {
                if (IsBackgroundFade)
                    _PopUpLayout.Content.FadeTo(0.5, 250, easing);

                _PopUpLayout.ShowPopup(PopUp, Constraint.Constant(x), Constraint.Constant(y), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
        }

        /// <summary>
        /// Restores full opacity and dismisses the popup, and does nothing when no popup is shown.
        /// </summary>
        public void ClosePopup(Easing easing)
        {
            if (_PopUpLayout.IsPopupActive)
            {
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
        /// Copies the shared community's id, name, slug and images into the current-community
        /// settings. ShareCommunityId is cleared, so a second call does nothing until it is set
        /// again.
        /// </summary>
        public void SetSharedCommunity()
        {
            if (!string.IsNullOrEmpty(Helpers.Settings.ShareCommunityId))
            {
                Helpers.Settings.CurrentCommunityId = Helpers.Settings.ShareCommunityId;
                Helpers.Settings.CurrentCommunityName = Helpers.Settings.ShareCommunityName;
                Helpers.Settings.CurrentCommunitySlug = Helpers.Settings.ShareCommunitySlug;
                Helpers.Settings.ShareCommunityId = null;
                Helpers.Settings.CurrentCommunityBigBannerImageUrl = Helpers.Settings.SharedCommunityBigBannerImageUrl;
                Helpers.Settings.CurrentCommunityBigAvtarImageUrl = Helpers.Settings.SharedCommunityBigAvtarImageUrl;
                Helpers.Settings.CurrentCommunitySmallBannerImageUrl = Helpers.Settings.SharedCommunitySmallBannerImageUrl;
                Helpers.Settings.CurrentCommunitySmallAvtarImageUrl = Helpers.Settings.SharedCommunitySmallAvtarImageUrl;
            }
        }
        public void ShowSubscriptionUpgradeView()
        {
            try
            {
                // A doublefade of 2 dims the content to 0.1, and the popup covers the whole page
                // from 0,0.
                ShowPopup(UpgradeSubscriptionView, 0, 0, 2);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Re-shows the open popup at 0,0 with the new page width and height. The popup always ends
        /// up full-page, whatever placement it was shown with.
        /// </summary>
        private void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (PopupIsActive)
                    _PopUpLayout.ShowPopup(_PopUpLayout.popup, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(PageContent.Width), Constraint.Constant(PageContent.Height));
            }
            catch (Exception)
            {
            }
        }

        public ContentView ChallengeInfoViewInstance()
        {
            return null;
        }

    }
}
