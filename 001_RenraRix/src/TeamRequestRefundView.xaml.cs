/*
 * Builds a page that either requests a payment from, or refunds, selected members for a team
 * fixture, as chosen by the IsRequest constructor flag. The constructor puts the shared member
 * picker and that mode's amount and comment inputs into one section, shows only that section, and
 * places the matching action button beside Cancel. OnAppearing fills the member picker from the
 * constructor's member list and the merchant picker from MerchantList. On tap, a handler copies
 * the form values and the fixture and group details into an input model and runs the mobile
 * validation utility. Only when it returns "Success" does the handler call MerchantServices behind
 * a loading popup, show the outcome and pop the page.
 */
using System;
using System.Collections.Generic;
using RenraRix.ViewModels.Pickers;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;
using System.Text.RegularExpressions;

namespace RenraRix
{
    public class TeamRequestRefundView : CustomContentPage
    {
        /// <summary>
        /// One loading popup is shared by both action handlers and is shown only while the service
        /// call runs.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        //Controls
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        NotificationBanner BannerView = new NotificationBanner();
        CustomMultiItemListPicker PlayerPicker = new CustomMultiItemListPicker("Select Members", true, false, "Item(s)", false, false, false, false, false, true, false, false);
        /// <summary>
        /// Merchant choice is offered only in request mode; refunds take MerchantId from the
        /// constructor instead.
        /// </summary>
        CustomListPicker MarchantPicker = new CustomListPicker("Select Merchant");
        protected List<string> selectedMembers = new List<string>();
        List<MemberListItem> CommunitySelectMembers = new List<MemberListItem>();
        //Selected Records
        public List<memberDateOrdered> members { get; set; } 
        public string FixtureId { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupplayDate { get; set; }
        public string MerchantId { get; set; }
        public bool IsMerchant { get; set; }
        public List<SelectListItem> MerchantList { get; set; }
        public string PlayesSelected { get; set; }
        //Stacks
        Grid grdPageTitle = new Grid
        {
            ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (CustomStyles.FormBoxViewSize, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                    },
            Padding = 0,
            ColumnSpacing = 0,
            RowSpacing = 0
        };
        /// <summary>
        /// Two equal star columns: the action button for the current mode goes in column 0 and
        /// Cancel in column 1.
        /// </summary>
        Grid grdButtons = new Grid
        {
            ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
                     },
            ColumnSpacing = 5,
            RowSpacing = 0,
            Padding = 10
        };

        /// <summary>
        /// Both sections start hidden; the constructor fills and shows exactly one of them, and the
        /// other stays empty but remains in the layout.
        /// </summary>
        StackLayout RequestSection = new StackLayout { Padding = 5, Spacing = 5, IsVisible = false };
        StackLayout RefundSection = new StackLayout { Padding = 5, Spacing = 5, IsVisible = false };
        //Controls
        MyButton btnRequest = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Request" };
        MyButton btnRefund = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Refund" };
        MyButton btnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
        MyEntry txtRequestAmount = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        /// <summary>
        /// Text starts equal to the placeholder string, so an untouched editor submits that string
        /// as the comment; the same holds for the refund editor.
        /// </summary>
        MyEditor txtRequestEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyEntry txtRefundAmount = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        MyEditor txtRefundEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyLabel lblRequestPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Payment Request" };
        MyLabel lblRefundPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Make a Refund" };

        /// <summary>
        /// Stores the fixture, group and merchant context that the handlers and loaders read later,
        /// then builds the layout for one mode; the pickers stay empty until OnAppearing fills
        /// them.
        /// </summary>
        public TeamRequestRefundView(bool IsRequest, List<MemberListItem> _CommunitySelectMembers, string _fixtureid, string _groupId, string _groupname, string _groupplaydate, string _merchantid, bool _IsMerchant, List<SelectListItem> _MerchantList)
        {
            CommunitySelectMembers = _CommunitySelectMembers;
            FixtureId = _fixtureid;
            GroupId = _groupId;
            GroupName = _groupname;
            GroupplayDate = _groupplaydate;
            MerchantId = _merchantid;
            IsMerchant = _IsMerchant;
            MerchantList =_MerchantList;

            PlayerPicker.ItemSelected += (sender, e) =>
            {
                PlayerPicker.PlayesSelected = " members selected";
            };

            
            BannerView.CommunityNameLabel.Text = Settings.CurrentCommunityName;
            // Column 0 of the title grid is the fixed-width icon slot and column 2 is the star
            // column that holds the heading, with columns 1 and 3 as 15-unit gutters.
            grdPageTitle.Children.Add(new IconView { }, 0, 0);
            // The single PlayerPicker can have only one parent layout, so it goes into whichever
            // section this flag selects.
            if (IsRequest==true)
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
            // Cancel is added in both modes and always sits in the right-hand column.
            grdButtons.Children.Add(btnCancel, 1, 0);

            btnCancel.Clicked += btnCancel_Clicked;
            // Both action handlers are wired in either mode, but only the button placed in
            // grdButtons is on screen to be tapped.
            btnRequest.Clicked += btnRequest_Clicked;
            btnRefund.Clicked += btnRefund_Clicked;

            ScrollView ScrollViewContainer = new ScrollView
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

            // The header sits outside the ScrollView, so it stays fixed while the form below it
            // scrolls.
            PageContent = new StackLayout
            {
                Children = {
                    MyHeader, ScrollViewContainer
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            UpdateContent();

            // Each time the page content changes size, the banner is resized to the new width.
            Content.SizeChanged += (sender, e) => {
                BannerView.updateSize(Content.Width);
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BannerView.updateBannerImage();
            // The pickers are refilled on every appearance, not only the first, from the lists
            // captured in the constructor.
            LoadPlayers();
            LoadMerchants();
        }
        private async void btnRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                RequestPaymentInputModel requestpaymentmodel = new RequestPaymentInputModel();
                requestpaymentmodel.CurrentUser = Settings.UserName;
                requestpaymentmodel.RavenId = Settings.CurrentCommunityId;
                // Only plain digit strings count as an amount: "25" becomes 25.0, while "25.50",
                // "-5" or " 25" fail the pattern and leave RequestAmount unset before validation.
                Regex regex = new Regex("^[0-9]+$");
                if (!string.IsNullOrEmpty(txtRequestAmount.Text) && regex.IsMatch(txtRequestAmount.Text) == true)
                {
                    requestpaymentmodel.RequestAmount = Convert.ToDouble(txtRequestAmount.Text);
                }
                requestpaymentmodel.RequestComment = txtRequestEditor.Text;
                // When no merchant is picked, MerchantId is sent as null and the validation
                // utility decides whether that is allowed.
                if(MarchantPicker.SelectedItem!=null)
                {
                    requestpaymentmodel.MerchantId = MarchantPicker.SelectedItem.Value;
                }
                else
                {
                    requestpaymentmodel.MerchantId =null ;
                }
                // An empty member selection is sent as null rather than as an empty list;
                // otherwise the picker's own list is assigned.
                if(PlayerPicker.SelectedMemebers.Count>0)
                {
                    requestpaymentmodel.nameList = PlayerPicker.SelectedMemebers;
                }
                else
                {
                    requestpaymentmodel.nameList = null;
                }

                requestpaymentmodel.InnerName = GroupName;
                requestpaymentmodel.FixtureId = FixtureId;
                requestpaymentmodel.DateTimeString = GroupplayDate;
                requestpaymentmodel.ActivityType = ActivityType.TeamSelection;

                // The validator returns the literal "Success" or a message; any other string is
                // shown as a warning and the service is not called.
                string resultValidation = RequestPaymentMobileUtility.IsValidRequestPaymentDetails(requestpaymentmodel);
                if (resultValidation == "Success")
                {
                    MerchantServices Services = new MerchantServices();
                    RequestPaymentModelForMobile requestPayment = new RequestPaymentModelForMobile();
                    requestPayment.RequestPaymentDetail = requestpaymentmodel;
                    string result = "";
                    // The loading popup is closed before any alert, also when RequestPayment throws.
                    ShowPopup(ProgressLoadingView, true);
                    try
                    {
                        result = await Services.RequestPayment(requestPayment);
                    }
                    finally
                    {
                        ClosePopup();
                    }
                    // The service also signals success with "Success"; any other returned text is
                    // shown to the user as it is.
                    if (result == "Success")
                    {
                        await DisplayAlert("Information", "Payment successfully requested", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Information", result, "OK");
                    }
                    // The page is popped after either service outcome, but not after a validation
                    // warning, which keeps the entered values on screen for correction.
                    Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", resultValidation, "OK");
                }

            }
            catch (Exception ex)
            {
                // Reached if building the model, validating or calling the service throws; by then
                // the finally block has already closed the loading popup.
                await DisplayAlert("Error", "Unable to request payment. Please try again.", "OK");
            }
        }
        /// <summary>
        /// Follows the same flow as a request but uses the refund model and validator, takes the
        /// merchant from MerchantId instead of the picker, and sends the members as an array.
        /// </summary>
        private async void btnRefund_Clicked(object sender, EventArgs e)
        {
            try
            {
                RefundPaymentInputModel refundpaymentmodel = new RefundPaymentInputModel();
                refundpaymentmodel.CurrentUser = Settings.UserName;
                refundpaymentmodel.RavenId = Settings.CurrentCommunityId;
                // Same digits-only rule as for requests: "40" gives 40.0, while "40.5" leaves
                // RefundAmount unset.
                Regex regex = new Regex("^[0-9]+$");
                if (!string.IsNullOrEmpty(txtRefundAmount.Text) && regex.IsMatch(txtRefundAmount.Text) == true)
                {
                    refundpaymentmodel.RefundAmount = Convert.ToDouble(txtRefundAmount.Text);
                }
                refundpaymentmodel.RefundComment = txtRefundEditor.Text;
                // Refunds always use the merchant passed to the constructor, since the merchant
                // picker is not shown in this mode.
                refundpaymentmodel.MerchantId = MerchantId;
                if (PlayerPicker.SelectedMemebers.Count > 0)
                {
                    // The selected members are sent as an array; an empty selection sends null.
                    refundpaymentmodel.Members = PlayerPicker.SelectedMemebers.ToArray();
                }
                else
                {
                    refundpaymentmodel.Members = null;
                }
                refundpaymentmodel.InnerName = GroupName;
                refundpaymentmodel.FixtureId = FixtureId;
                refundpaymentmodel.DateTimeString = GroupplayDate;
                refundpaymentmodel.ActivityType = ActivityType.TeamSelection;

                string resultValidation = RefundPaymentUtilityForMobile.IsValidRefundPaymentDetails(refundpaymentmodel);
                if (resultValidation == "Success")
                {
                    MerchantServices Services = new MerchantServices();
                    RefundPaymentModelForMobile refundPayment = new RefundPaymentModelForMobile();
                    refundPayment.RefundPaymentDetail = refundpaymentmodel;
                    string result = "";

                    ShowPopup(ProgressLoadingView, true);
                    try
                    {
                        result = await Services.RefundPayment(refundPayment);
                    }
                    finally
                    {
                        ClosePopup();
                    }
                    if (result == "Success")
                    {
                        await DisplayAlert("Information", "Payment successfully refunded", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Information", result, "OK");
                    }
                    // As with requests, the page closes after any service reply but stays open
                    // after a validation warning.
                    Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", resultValidation, "OK");
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "Unable to refund payment. Please try again.", "OK");
            }
        }
        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Pops this page off the main page's navigation stack; any exception from that
                // call is caught and ignored.
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Turns MerchantList into picker rows and preselects the entry flagged Selected; when
        /// several are flagged the last one wins, and when none is, the picker gets a ListData with
        /// no Title or Value set.
        /// </summary>
        public async void LoadMerchants()
        {
            List<ListData> listdata = new List<ListData>();
            ListData selecteditem = new ListData();
            // A null MerchantList leaves the merchant picker untouched, while an empty one gives
            // it an empty list.
            if (MerchantList != null)
            {
                if (MerchantList.Count > 0)
                {
                    foreach (SelectListItem Location in MerchantList)
                    {
                        listdata.Add(new ListData { Title = Location.Text, Value = Location.Value });
                        if (Location.Selected == true)
                        {
                            selecteditem.Title = Location.Text;
                            selecteditem.Value = Location.Value;
                        }
                    }
                }
                MarchantPicker.ItemSource(listdata);
                MarchantPicker.SetItemValue(selecteditem);
            }

        }
        /// <summary>
        /// Builds the member picker rows with a "Select All" entry first, followed by one row per
        /// member whose Value is the MemberId.
        /// </summary>
        public void LoadPlayers()
        {
            List<MultiSelectList> items = new List<MultiSelectList>();
            items.Add(new MultiSelectList { Title = "Select All", Value = "Select All" });
            // CommunitySelectMembers must not be null here, because a null list from the
            // constructor throws on Count.
            if (CommunitySelectMembers.Count > 0)
            {
                foreach (MemberListItem Location in CommunitySelectMembers)
                {
                    items.Add(new MultiSelectList { Title = Location.Name, Value = Location.MemberId });
                }
            }
            PlayerPicker.ItemSource(items);
        }
    }
}
