/*
 * Builds a page that either requests a payment from chosen members of a group activity or refunds
 * them, depending on the constructor's IsRequest flag. The constructor builds both the request and
 * refund sections, but fills and shows only the one for the chosen mode. The shared member picker
 * goes into that section alone, and the matching action button is added beside Cancel. Each time
 * the page appears, the member and merchant pickers are refilled from the lists given to the
 * constructor. Each button handler reads the form into an input model and checks it with a
 * validation utility. If that passes, it sends the model through MerchantServices, shows the
 * result and leaves the page.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class GroupRequestRefundView : CustomContentPage
    {
        Grid grdPageTitle;
        Grid grdButtons;
        StackLayout RequestSection, RefundSection;

        private LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        NotificationBanner BannerView;

        MyButton btnRequest, btnRefund, btnCancel;
        MyEntry txtRequestAmount, txtRefundAmount;
        MyEditor txtRequestEditor, txtRefundEditor;
        MyLabel lblRequestPayment, lblRefundPayment;
        CustomMultiItemListPicker PlayerPicker;
        CustomListPicker MarchantPicker;

        /// <summary>
        /// Always an empty list here; the member choices are read from
        /// PlayerPicker.SelectedMemebers instead.
        /// </summary>
        protected List<string> selectedMembers;
        public List<memberDateOrdered> members { get; set; }
        /// <summary>
        /// Holds the members offered in the picker; the constructor later replaces the empty list
        /// with the caller's list, so passing null makes LoadPlayers throw when the page appears.
        /// </summary>
        private List<MemberDetails> CommunitySelectMembers;
        public string FixtureId { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupplayDate { get; set; }
        /// <summary>
        /// Used only by the refund path; the request path takes its merchant from MarchantPicker
        /// instead.
        /// </summary>
        public string MerchantId { get; set; }
        public bool IsMerchant { get; set; }
        /// <summary>
        /// Options for MarchantPicker; an item marked Selected becomes the picker's preset value in
        /// LoadMerchants.
        /// </summary>
        public List<SelectListItem> MerchantList { get; set; }
        public string PlayesSelected { get; set; }
        public GroupRequestRefundView(bool IsRequest, List<MemberDetails> _CommunitySelectMembers, string _fixtureid, string _groupId, string _groupname, string _groupplaydate, string _merchantid, bool _IsMerchant, List<SelectListItem> _MerchantList)
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            BannerView = new NotificationBanner();
            // One picker instance serves both modes, so it is added to exactly one section below;
            // a view can have only one parent.
            PlayerPicker = new CustomMultiItemListPicker("Select Members",
                                                                    true,
                                                                    false,
                                                                    "Item(s)",
                                                                    false);
            MarchantPicker = new CustomListPicker("Select Merchant");
            selectedMembers = new List<string>();
            CommunitySelectMembers = new List<MemberDetails>();

            // Column 0 holds the icon and column 2 the heading, with the 15-unit columns 1 and 3
            // acting as fixed gaps around the stretching title column.
            grdPageTitle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = CustomStyles.FormBoxViewSize},
                    new ColumnDefinition(){ Width = 15},
                    new ColumnDefinition(){ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition(){ Width = 15}
                },
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            // Two equal star columns: the mode's action button sits in column 0 and Cancel in
            // column 1.
            grdButtons = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)}
                },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 10
            };

            // Both sections start hidden and are stacked in the page; the mode branch below fills
            // one and sets only that one visible.
            RequestSection = new StackLayout
            {
                Padding = 5,
                Spacing = 5,
                IsVisible = false
            };

            RefundSection = new StackLayout
            {
                Padding = 5,
                Spacing = 5,
                IsVisible = false
            };

            btnRequest = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Request"
            };

            btnRefund = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Refund"
            };


            btnCancel = new MyButton
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel"
            };


            txtRequestAmount = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Amount",
                Keyboard = Keyboard.Numeric
            };

            // Text starts equal to the placeholder string, so if the user never edits it that same
            // text is sent as the comment.
            txtRequestEditor = new MyEditor
            {
                Style = CustomStyles.MyEditorStyle,
                Text = CustomStrings.MessageView_Comment_Placeholder,
                Placeholder = CustomStrings.MessageView_Comment_Placeholder
            };


            txtRefundAmount = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Amount",
                Keyboard = Keyboard.Numeric
            };

            txtRefundEditor = new MyEditor
            {
                Style = CustomStyles.MyEditorStyle,
                Text = CustomStrings.MessageView_Comment_Placeholder,
                Placeholder = CustomStrings.MessageView_Comment_Placeholder
            };



            lblRequestPayment = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Payment Request"
            };

            lblRefundPayment = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Make a Refund"
            };
            // The caller's list replaces the empty one created above; the object is shared, not
            // copied.
            CommunitySelectMembers = _CommunitySelectMembers;
            FixtureId = _fixtureid;
            GroupId = _groupId;
            GroupName = _groupname;
            GroupplayDate = _groupplaydate;
            MerchantId = _merchantid;
            IsMerchant = _IsMerchant;
            MerchantList = _MerchantList;

            // On any selection the picker's PlayesSelected text is set to the fixed " members
            // selected", whatever the count.
            PlayerPicker.ItemSelected += (object sender, ListData e) =>
            {
                PlayerPicker.PlayesSelected = " members selected";
            };

            BannerView.CommunityNameLabel.Text = Settings.CurrentCommunityName;

            grdPageTitle.Children.Add(new IconView(), 0, 0);
            // Request mode also offers MarchantPicker, because a request sends the merchant the
            // user picks; refund mode uses the MerchantId given to the constructor.
            if (IsRequest)
            {
                RequestSection.Children.Add(PlayerPicker);
                RequestSection.Children.Add(MarchantPicker);
                RequestSection.Children.Add(txtRequestAmount);
                RequestSection.Children.Add(txtRequestEditor);
                BannerView.ActivityNameLabel.Text = "Payment Request";
                grdPageTitle.Children.Add(lblRequestPayment, 2, 0);
                grdButtons.Children.Add(btnRequest, 0, 0);

                RequestSection.IsVisible = true;
                RefundSection.IsVisible = false;
            }
            else
            {
                RefundSection.Children.Add(PlayerPicker);
                RefundSection.Children.Add(txtRefundAmount);
                RefundSection.Children.Add(txtRefundEditor);
                BannerView.ActivityNameLabel.Text = "Make a Refund";
                grdPageTitle.Children.Add(lblRefundPayment, 2, 0);
                grdButtons.Children.Add(btnRefund, 0, 0);

                RequestSection.IsVisible = false;
                RefundSection.IsVisible = true;
            }
            // Cancel is placed in column 1 in both modes, after the mode's own button in column 0.
            grdButtons.Children.Add(btnCancel, 1, 0);

            btnCancel.Clicked += btnCancel_Clicked;
            btnRequest.Clicked += btnRequest_Clicked;
            btnRefund.Clicked += btnRefund_Clicked;

            // Banner, title, both sections and buttons scroll together beneath the fixed header.
            var scrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        BannerView,
                        new SeparatorView(),

                        grdPageTitle,
                        RequestSection,
                        RefundSection,
                        new SeparatorView(),
                        grdButtons

                    },
                    Spacing = 0
                },
                Padding = 0
            };


            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    scrollView
                },
                Spacing = 0
            };
            UpdateContent();


            // Keeps the banner matched to the page width; the handler reads Content.Width each
            // time the size changes.
            this.Content.SizeChanged += (sender, e) =>
            {
                BannerView.updateSize(Content.Width);
            };

        }



        /// <summary>
        /// Pickers are refilled on every appearance, so returning to the page resets their item
        /// lists.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            BannerView.updateBannerImage();
            LoadPlayers();
            LoadMerchants();
        }


        /// <summary>
        /// The amount, comment, merchant and members are gathered into RequestPaymentInputModel and
        /// validated before anything is sent. The page is popped after any service reply, not only
        /// after success.
        /// </summary>
        async void btnRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                var requestmodel = new RequestPaymentInputModel();
                requestmodel.CurrentUser = Settings.UserName;
                requestmodel.RavenId = Settings.CurrentCommunityId;
                // Only whole digit strings pass: "250" becomes 250.0, while "12.50", "-5" or an
                // empty box leave RequestAmount unassigned for the validator to judge.
                Regex r = new Regex("^[0-9]+$");
                if ((!string.IsNullOrEmpty(this.txtRequestAmount.Text) && (r.IsMatch(this.txtRequestAmount.Text))))
                    requestmodel.RequestAmount = Convert.ToDouble(this.txtRequestAmount.Text);
                requestmodel.RequestComment = txtRequestEditor.Text;
                if (MarchantPicker.SelectedItem != null)
                    requestmodel.MerchantId = MarchantPicker.SelectedItem.Value;
                else
                    requestmodel.MerchantId = null;

                // An empty selection is sent as null rather than as an empty list.
                if (PlayerPicker.SelectedMemebers.Count > 0)
                    requestmodel.nameList = PlayerPicker.SelectedMemebers;
                else
                    requestmodel.nameList = null;

                requestmodel.InnerName = GroupName;
                requestmodel.FixtureId = FixtureId;
                requestmodel.DateTimeString = GroupplayDate;
                requestmodel.ActivityType = ActivityType.Group;

                // The utility returns "Success" or a message; that message is shown as the warning
                // and the page stays open so the user can correct the form.
                string strvalidaterequest = RequestPaymentMobileUtility.IsValidRequestPaymentDetails(requestmodel);
                if (strvalidaterequest == "Success")
                {
                    var pserv = new MerchantServices();
                    var requestpaymentmodel = new RequestPaymentModelForMobile();
                    requestpaymentmodel.RequestPaymentDetail = requestmodel;
                    string resp = "";
                    // The loading popup is closed before any alert so the alert is not hidden
                    // behind it, including when the service call throws.
                    ShowPopup(ProgressLoadingView, true);
                    try
                    {
                        resp = await pserv.RequestPayment(requestpaymentmodel);
                    }
                    finally
                    {
                        ClosePopup();
                    }
                    if (resp == "Success")
                    {
                        await DisplayAlert("Information", "Payment successfully requested", "OK");
                    }
                    else
                        await DisplayAlert("Information", resp, "OK");
                    // Reached for both a success reply and any other reply string. If the service
                    // throws, the outer catch shows the error instead, and the page is not popped.
                    Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", strvalidaterequest, "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Payment request failed: " + ex.Message, "OK");
            }
        }


        /// <summary>
        /// Follows the same steps as btnRequest_Clicked but builds RefundPaymentInputModel. The
        /// members go in as an array and the merchant comes from the MerchantId property, not from
        /// a picker.
        /// </summary>
        async void btnRefund_Clicked(object sender, EventArgs e)
        {
            try
            {
                var refundmodel = new RefundPaymentInputModel();
                refundmodel.CurrentUser = Settings.UserName;
                refundmodel.RavenId = Settings.CurrentCommunityId;
                // Same digits-only rule as the request path: "40" gives 40.0, and "40.5" leaves
                // RefundAmount unassigned.
                Regex r = new Regex("^[0-9]+$");
                if ((!string.IsNullOrEmpty(this.txtRefundAmount.Text) && (r.IsMatch(this.txtRefundAmount.Text))))
                    refundmodel.RefundAmount = Convert.ToDouble(this.txtRefundAmount.Text);
                refundmodel.RefundComment = txtRefundEditor.Text;
                // The refund has no merchant picker, so the merchant comes from the MerchantId
                // given to the constructor.
                refundmodel.MerchantId = MerchantId;

                // As with requests, no selection is sent as null rather than as an empty array.
                if (PlayerPicker.SelectedMemebers.Count > 0)
                    refundmodel.Members = PlayerPicker.SelectedMemebers.ToArray();
                else
                    refundmodel.Members = null;

                refundmodel.InnerName = GroupName;
                refundmodel.FixtureId = FixtureId;
                refundmodel.DateTimeString = GroupplayDate;
                refundmodel.ActivityType = ActivityType.Group;


                string strvalidaterefund = RefundPaymentUtilityForMobile.IsValidRefundPaymentDetails(refundmodel);
                if (strvalidaterefund == "Success")
                {
                    var pserv = new MerchantServices();
                    var refundpaymentmodel = new RefundPaymentModelForMobile();
                    refundpaymentmodel.RefundPaymentDetail = refundmodel;
                    string resp = "";
                    // Unlike the request path this one has no comment here, but the popup is
                    // handled the same way. The finally block closes it before any alert, even
                    // when RefundPayment throws.
                    ShowPopup(ProgressLoadingView, true);
                    try
                    {
                        resp = await pserv.RefundPayment(refundpaymentmodel);
                    }
                    finally
                    {
                        ClosePopup();
                    }
                    if (resp == "Success")
                    {
                        await DisplayAlert("Information", "Payment successfully refunded", "OK");
                    }
                    else
                        await DisplayAlert("Information", resp, "OK");
                    // Popped whether the reply was "Success" or an error string; a thrown
                    // exception skips this and goes to the catch.
                    Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", strvalidaterefund, "OK");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Refund failed: " + ex.Message, "OK");
            }
        }


        /// <summary>
        /// Leaves the page without sending anything.
        /// </summary>
        void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Turns MerchantList into picker items and presets the picker to the item marked Selected;
        /// if several are marked, the last one wins.
        /// </summary>
        public async void LoadMerchants()
        {
            List<ListData> source = new List<ListData>();

            // Stays with unset Title and Value when no item is marked Selected, and is still
            // passed to SetItemValue.
            ListData selecteditem = new ListData();
            // When MerchantList is null the picker is left untouched. An empty list still sets an
            // empty source and the blank preset item.
            if (MerchantList != null)
            {
                if (MerchantList.Count > 0)
                {
                    foreach (var item in MerchantList)
                    {
                        source.Add(new ListData { Title = item.Text, Value = item.Value });

                        if (item.Selected == true)
                        {
                            selecteditem.Title = item.Text;
                            selecteditem.Value = item.Value;
                        }
                    }
                }
                MarchantPicker.ItemSource(source);
                MarchantPicker.SetItemValue(selecteditem);
            }
        }


        /// <summary>
        /// Rebuilds the member list with "Select All" first, followed by one entry per community
        /// member, keeping the caller's order.
        /// </summary>
        public void LoadPlayers()
        {
            var listsource = new List<MultiSelectList>();
            // The "Select All" entry uses the same string as its Title and Value, so it is always
            // the first item, even when there are no members.
            listsource.Add(new MultiSelectList { Title = "Select All", Value = "Select All" });

            if (CommunitySelectMembers.Count > 0)
            {
                foreach (var item in CommunitySelectMembers)
                {
                    listsource.Add(new MultiSelectList { Title = item.Text, Value = item.Value });
                }
            }
            PlayerPicker.ItemSource(listsource);
        }

        /// <summary>
        /// Does the same as the lambda attached to PlayerPicker.ItemSelected in the constructor.
        /// </summary>
        void PlayerPicker_ItemSelected(object sender, ListData e) => PlayerPicker.PlayesSelected = " members selected";

        /// <summary>
        /// Does the same as the SizeChanged lambda attached in the constructor.
        /// </summary>
        void Content_SizeChanged(object sender, EventArgs e) => BannerView.updateSize(Content.Width);
    }
}
