/*
 * Builds a page where a group play manager either asks selected players for a payment or refunds
 * them, with the mode fixed once by the constructor's IsRequest flag. The constructor puts the
 * shared player picker into whichever section is shown and attaches the button handlers. Each time
 * the page appears, OnAppearing fills the player picker from the list given at construction and
 * loads merchants from a service. The Request and Refund handlers copy the form values and the
 * stored group play fields into an input model, and pass it to a utility validator that returns
 * "Success" or a message. Only on "Success" do they call the group play service, with the loading
 * popup shown around the call, and then leave the page.
 */
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace RenraRix
{
    public partial class GroupPlayRequestRefundView : CustomContentPage
    {

        /// <summary>
        /// One loading popup instance is shared by both submit handlers and by LoadMerchants, which
        /// shows and closes it around each service call.
        /// </summary>
        PopupLayoutModel.LoadingView ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
        private HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");

        private NotificationBanner BannerView = new NotificationBanner();
        /// <summary>
        /// There is a single picker instance, and the constructor adds it to only one of the two
        /// sections. Both handlers read its SelectedMemebers list, whichever mode is active.
        /// </summary>
        private CustomMultiItemListPicker PlayerPicker = new CustomMultiItemListPicker("Select Players", true, false, "Item(s)", false, false, false, false, false, true);
        /// <summary>
        /// Only request mode places this picker on screen. Refund mode sends the MerchantId passed
        /// to the constructor instead, yet LoadMerchants still fills this picker in both modes.
        /// </summary>
        private CustomListPicker MarchantPicker = new CustomListPicker("Select Merchant");
        protected List<string> selectedMembers = new List<string>();
        List<MemberWithProfilePic> AvailablePlayers = new List<MemberWithProfilePic>();


        /// <summary>
        /// Columns hold the icon (column 0, FormBoxViewSize wide), a 15-unit gap, the title label
        /// (column 2, taking the remaining width) and a 15-unit right margin.
        /// </summary>
        Grid grdPageTitle = new Grid
        {
            ColumnDefinitions ={
                new ColumnDefinition { Width = new GridLength(CustomStyles.FormBoxViewSize, GridUnitType.Absolute)},
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute)},
            },
            Padding = 0,
            ColumnSpacing = 0,
            RowSpacing = 0,
        };

        /// <summary>
        /// Two equal-width columns: the mode's action button goes in column 0 and Cancel in column
        /// 1.
        /// </summary>
        Grid grdButtons = new Grid
        {
            ColumnDefinitions ={
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
            },
            ColumnSpacing = 5,
            RowSpacing = 0,
            Padding = 10,
        };

        /// <summary>
        /// Both sections start hidden; the constructor makes exactly one of them visible.
        /// </summary>
        StackLayout RequestSection = new StackLayout
        {
            Padding = 5,
            Spacing = 5,
            IsVisible = false
        };

        StackLayout RefundSection = new StackLayout
        {
            Padding = 5,
            Spacing = 5,
            IsVisible = false
        };

        MyButton btnRequest = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Request" };
        MyButton btnRefund = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Refund" };
        MyButton btnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
        MyEntry txtRequestAmount = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        /// <summary>
        /// Text starts as the placeholder string, so an editor the user never touches submits that
        /// string as the comment.
        /// </summary>
        MyEditor txtRequestEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyEntry txtRefundAmount = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        MyEditor txtRefundEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyLabel lblRequestPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Payment Request" };
        MyLabel lblRefundPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Make a Refund" };

        public List<memberDateOrdered> members { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string GroupPlayId { get; set; }
        public string GroupPlayManagerName { get; set; }
        public string GroupPlayDate { get; set; }
        public string MerchantId { get; set; }
        /// <summary>
        /// All constructor arguments are stored before any layout is built, because the submit
        /// handlers read them later when they fill the service models.
        /// </summary>
        public GroupPlayRequestRefundView(bool IsRequest, List<MemberWithProfilePic> _availablePlayers, string _groupplaymanagerid, string _groupPlayId, string _groupplayname, string _groupplaydate, string _merchantid)
        {
            // An exception anywhere in this block is swallowed, so the page still opens with
            // whatever had been built before the failure.
            try
            {
                AvailablePlayers = _availablePlayers;
                GroupPlayManagerId = _groupplaymanagerid;
                GroupPlayId = _groupPlayId;
                GroupPlayManagerName = _groupplayname;
                GroupPlayDate = _groupplaydate;
                MerchantId = _merchantid;

                BannerView.CommunityNameLabel.Text = Settings.CurrentCommunityName;

                grdPageTitle.Children.Add(new IconView(), 0, 0);
                // Request mode shows players, merchant, amount and comment; refund mode shows
                // players, amount and comment only, because its merchant comes from the
                // constructor.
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
                // Cancel goes in column 1 in either mode; only the button in column 0 depends on
                // the mode.
                grdButtons.Children.Add(btnCancel, 1, 0);
                btnCancel.Clicked += btnCancel_Clicked;
                // Both submit handlers are attached, but only the button added to grdButtons above
                // can be clicked.
                btnRequest.Clicked += btnRequest_Clicked;
                btnRefund.Clicked += btnRefund_Clicked;

                // Both sections sit in the same scrolling stack; their IsVisible flags, set above,
                // decide which one takes space.
                PageContent = new StackLayout
                {
                    Children = {
                            MyHeader,
                                new ScrollView
                                {
                                    Content = new StackLayout
                                    {
                                        Children = {
                                            BannerView,
                                            new SeparatorView(),
                                            grdPageTitle,
                                            RequestSection,
                                            RefundSection,
                                            new SeparatorView(),
                                            grdButtons,
                                        },
                                        Spacing = 0
                                    },
                            Padding = 0
                                }

                    },
                    Spacing = 0
                };

                UpdateContent();

                // Each time the content size changes, the banner is resized to the new page width.
                this.Content.SizeChanged += (sender, e) =>
                {
                    BannerView.updateSize(this.Content.Width);
                };
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// OnAppearing runs on every appearance, so the players and merchants are rebuilt whenever
        /// the page comes back into view. LoadMerchants is not awaited, so this method returns
        /// before the merchant list arrives.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            BannerView.updateBannerImage();
            LoadPlayers();
            LoadMerchants();
        }

        /// <summary>
        /// Request flow: collect the fields, validate them locally, and call the service only when
        /// validation returns the exact string "Success".
        /// </summary>
        async void btnRequest_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                RequestPaymentInputModelForGP inputObject = new RequestPaymentInputModelForGP();
                inputObject.CurrentUser = Settings.FirstName;
                inputObject.RavenId = Settings.CurrentCommunityId;
                // Only plain digits pass this check: "250" is converted to 250.0, while "25.50",
                // "-5" or " 25" fail it. A failing or empty entry leaves RequestAmount unassigned,
                // and the validator then judges that value.
                Regex f = new Regex(@"^[0-9]+$");
                if (!string.IsNullOrEmpty(txtRequestAmount.Text) && f.IsMatch(txtRequestAmount.Text))
                {
                    inputObject.RequestAmount = System.Convert.ToDouble(txtRequestAmount.Text);
                }
                inputObject.RequestComment = txtRequestEditor.Text;
                // A missing merchant or an empty player selection is sent as null, so the
                // validator can report it instead of the service.
                if (MarchantPicker.SelectedItem != null)
                {
                    inputObject.MerchantId = MarchantPicker.SelectedItem.Value;
                }
                else
                {
                    inputObject.MerchantId = null;
                }

                if (PlayerPicker.SelectedMemebers.Count != 0)
                {
                    inputObject.nameList = PlayerPicker.SelectedMemebers;
                }
                else
                {
                    inputObject.nameList = null;
                }
                inputObject.GroupPlayManagerId = GroupPlayManagerId;
                inputObject.GroupPlayId = GroupPlayId;
                inputObject.GroupPlayManagerName = GroupPlayManagerName;
                inputObject.groupplaydatetime = GroupPlayDate;
                // The validator's return value is either "Success" or a message, and any message
                // is shown to the user as-is in the Warning alert.
                string ValidateRequestPaymentDetails = RequestPaymentUtility.IsValidRequestPaymentDetails(inputObject);
                if (ValidateRequestPaymentDetails == "Success")
                {
                    GroupPlayServices groupPlayServices = new GroupPlayServices();
                    RequestPaymentModel apiInputModel = new RequestPaymentModel();
                    apiInputModel.RequestPaymentDetail = inputObject;
                    string apiReturnResult = "";

                    // The loading popup is closed after the awaited call returns; if the service
                    // throws, the catch below closes it and tells the user.
                    ShowPopup(ProgressLoadingView, true);
                    apiReturnResult = await groupPlayServices.GroupPlayManagerRequestPayment(apiInputModel);
                    ClosePopup();

                    // Any reply from the service other than "Success" is shown to the user
                    // verbatim.
                    if (apiReturnResult == "Success")
                        await DisplayAlert("Information", "Payment successfully requested", "OK");
                    else
                        await DisplayAlert("Information", apiReturnResult, "OK");

                    // The page is popped after the alert is dismissed, whether the service
                    // succeeded or not; this call is not awaited.
                    Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    // After a validation failure the page stays open, so the user can correct the
                    // inputs and press Request again.
                    await DisplayAlert("Warning", ValidateRequestPaymentDetails, "OK");
                }
            }
            catch (Exception)
            {
                // This runs for any exception in the try block, including ones thrown before
                // ShowPopup was called.
                ClosePopup();
                await DisplayAlert("Error", "Unable to send the payment request. Please try again.", "OK");
            }
        }

        /// <summary>
        /// Mirrors the request flow, but takes the merchant from the constructor and fills the
        /// refund model's own field names.
        /// </summary>
        async void btnRefund_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                RefundPaymentInputModelForGP inputObject = new RefundPaymentInputModelForGP();
                inputObject.CurrentUser = Settings.FirstName;
                inputObject.RavenId = Settings.CurrentCommunityId;
                // Same digits-only rule as for requests: "40" becomes 40.0, while "40.5" leaves
                // RefundAmount unassigned.
                Regex f = new Regex(@"^[0-9]+$");
                if (!string.IsNullOrEmpty(txtRefundAmount.Text) && f.IsMatch(txtRefundAmount.Text))
                {
                    inputObject.RefundAmount = System.Convert.ToDouble(txtRefundAmount.Text);
                }
                inputObject.RefundComment = txtRefundEditor.Text;
                inputObject.MerchantId = MerchantId;
                if (PlayerPicker.SelectedMemebers.Count != 0)
                {
                    // The selection is copied into an array because TeamMembers is filled with an
                    // array here, while the request model takes the list itself.
                    inputObject.TeamMembers = PlayerPicker.SelectedMemebers.ToArray();
                }
                else
                {
                    inputObject.TeamMembers = null;
                }
                inputObject.GroupPlayManagerId = GroupPlayManagerId;
                // The group play id is sent in FixtureId, and the date string in DateTimeString.
                inputObject.FixtureId = GroupPlayId;
                inputObject.GroupPlayManagerName = GroupPlayManagerName;
                inputObject.DateTimeString = GroupPlayDate;
                string ValidateRefundPaymentDetails = RefundPaymentUtility.IsValidRefundPaymentDetails(inputObject);
                if (ValidateRefundPaymentDetails == "Success")
                {
                    GroupPlayServices groupPlayServices = new GroupPlayServices();
                    RefundPaymentModel apiInputModel = new RefundPaymentModel();
                    apiInputModel.RefundPaymentDetail = inputObject;
                    string apiReturnResult = "";

                    ShowPopup(ProgressLoadingView, true);
                    apiReturnResult = await groupPlayServices.GroupPlayManagerRefundPayment(apiInputModel);
                    ClosePopup();

                    if (apiReturnResult == "Success")
                        await DisplayAlert("Information", "Payment successfully refunded", "OK");
                    else
                        await DisplayAlert("Information", apiReturnResult, "OK");

                    // As with requests, the page is popped after any service reply, whether it
                    // succeeded or not.
                    Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", ValidateRefundPaymentDetails, "OK");
                }
            }
            catch (Exception)
            {
                // Closes the popup and shows a generic error, whichever step in the try block
                // threw.
                ClosePopup();
                await DisplayAlert("Error", "Unable to make the refund. Please try again.", "OK");
            }
        }

        /// <summary>
        /// Leaves the page without sending anything; any exception from the navigation call is
        /// ignored.
        /// </summary>
        void btnCancel_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// async void: callers cannot await it, and an exception from the casts below is not
        /// caught here.
        /// </summary>
        public async void LoadMerchants()
        {
            MerchantServices merchantServices = new MerchantServices();
            MerchantListView apiResult = new MerchantListView();
            BaseCommunityInput inputObject = new BaseCommunityInput();
            inputObject.RavenId = Settings.CurrentCommunityId;
            inputObject.Username = Settings.UserName;
            inputObject.Slug = Settings.CurrentCommunitySlug;
            // Id is the part of the community id after the first "/": "communities/42" gives "42".
            // With no "/", IndexOf returns -1, so Substring(0) keeps the whole string.
            inputObject.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
            (((RenraRix.ViewModels.CustomContentPage)((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage)).ShowPopup(ProgressLoadingView, true);
            try
            {
                apiResult = await merchantServices.GetCommuinityMerchants(inputObject);
            }
            catch (Exception)
            {
                // A service exception is treated the same as a null reply.
                apiResult = null;
            }
            (((RenraRix.ViewModels.CustomContentPage)((Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage)).ClosePopup();

            List<ListData> Merchants = new List<ListData>();
            // When the service fails or returns a null list the picker is left untouched, keeping
            // any items from an earlier load.
            if (apiResult != null && apiResult.Merchants != null)
            {
                if (apiResult.Merchants.Count > 0)
                {
                    foreach (var item in apiResult.Merchants)
                    {
                        // Only merchants with hasStripe set are offered. Each shows its Name, and
                        // its MerchantId is the value that btnRequest_Clicked sends.
                        if (item.hasStripe)
                        {
                            Merchants.Add(new ListData { Title = item.Name, Value = item.MerchantId });
                        }
                    }
                }
                // This also runs when the service returns an empty list or no merchant has
                // hasStripe, leaving the picker with no items.
                MarchantPicker.ItemSource(Merchants);
            }
        }

        /// <summary>
        /// Builds the picker items from AvailablePlayers, always putting a "Select All" entry first
        /// with the same text as title and value.
        /// </summary>
        public void LoadPlayers()
        {
            List<MultiSelectList> SelectedMember = new List<MultiSelectList>();
            SelectedMember.Add(new MultiSelectList { Title = "Select All", Value = "Select All" });
            // With three players the picker receives four items; with none it receives only
            // "Select All".
            if (AvailablePlayers.Count > 0)
            {
                foreach (var item in AvailablePlayers)
                {
                    // Each player's name is shown and their Id is stored as the item's value.
                    SelectedMember.Add(new MultiSelectList { Title = item.Name, Value = item.Id });
                }
            }
            PlayerPicker.ItemSource(SelectedMember);
        }

        /// <summary>
        /// Performs the same banner resize as the SizeChanged handler attached in the constructor.
        /// </summary>
        void cbu(System.Object sender, System.EventArgs e)
        {
            BannerView.updateSize(this.Content.Width);
        }
    }
}
