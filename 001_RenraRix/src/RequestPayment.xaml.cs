/*
 * Shows a form for requesting a payment from one member, with an amount entry, a comment editor,
 * and Request and Cancel buttons, all built in code in the constructor. The constructor stores the
 * member id, merchant id and activity name. btnSendRequest_Clicked reads them when it builds a
 * RequestPaymentInput, together with the user name and community id from Settings. There is no
 * local validation step: the amount text is parsed directly, and the transaction service's reply
 * decides the message shown. A loading overlay covers the service call, and after the result alert
 * the page is popped. A parse failure or service exception lands in the catch instead, which shows
 * a general message and leaves the page open.
 */
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using Xamarin.Forms;

using RenraRix.Common;
using System.Timers;

namespace RenraRix
{
    public class RequestPayment : CustomContentPage
    {
        private LoadingView ProgressLoadingView;
        private AvailableOnWebsitePopupContent AOPC;
        private HeaderView MyHeader;
        private MyLabel lblRequestPayment;
        private MyLabel lblFormAmount;
        private MyLabel lblFormComment;
        private MyEntry txtFormAmount;
        private MyEditor txtFormEditor;
        private MyButton btnSendRequest;
        private MyButton btnCancel;

        private Grid grdPageTitle;
        private Grid grdForm;
        private Grid grdCommentForm;
        private Grid grdFormButtons;
        /// <summary>
        /// Set once in the constructor and read only by btnSendRequest_Clicked. _MemberId becomes
        /// the single entry of nameList, while _MerchantId and _ActivityName are copied as they
        /// are.
        /// </summary>
        private string _MemberId;
        private string _MerchantId;
        private string _ActivityName;
        private PaymentNavigation _PaymentNavigation;
        private FooterView MyFooter;
        private HeaderWithLableView HeaderView;

        /// <summary>
        /// PaymentNavigation may be left out, in which case it stays null. The three strings are
        /// stored without checks.
        /// </summary>
        public RequestPayment(string MemberId, string MerchantId, string ActivityName, PaymentNavigation PaymentNavigation = null)
        {
            ProgressLoadingView = new LoadingView("Loading");
            AOPC = new AvailableOnWebsitePopupContent() { PageTitle = "Request Payments" };
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
            lblRequestPayment = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Request Payment"
            };
            lblFormAmount = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "Amount"
            };
            lblFormComment = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "Comment"
            };
            txtFormAmount = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Amount",
                Keyboard = Keyboard.Numeric,
            };
            // The editor starts with its Text set to the placeholder string, so an unedited
            // comment is sent as that string.
            txtFormEditor = new MyEditor
            {
                Style = CustomStyles.MyEditorStyle,
                Text = CustomStrings.MessageView_Comment_Placeholder,
                Placeholder = CustomStrings.MessageView_Comment_Placeholder
            };
            btnSendRequest = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Request",
            };
            btnCancel = new MyButton
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel",
            };

            this.grdPageTitle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (15) },
                },
                ColumnSpacing = 0, RowSpacing = 0,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                Padding = new Thickness(10, 0, 10, 0),
                HeightRequest = 40,
            };
            // A star column for the amount entry plus a fixed 10-unit empty column on the right.
            // grdCommentForm repeats this layout, so both inputs end at the same edge.
            grdForm = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (10) },
                },
                ColumnSpacing = 0, RowSpacing = 0,
                Padding = 10,
            };
            grdCommentForm = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (10) },
                },
                ColumnSpacing = 0, RowSpacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
            };
            grdFormButtons = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                },
                Padding = 0,
                ColumnSpacing = 5,
                RowSpacing = 0,
            };
            MyFooter = new FooterView();
            this.HeaderView = new HeaderWithLableView();

            this.HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + "Request Payment";

            this._MemberId = MemberId;
            this._MerchantId = MerchantId;
            this._PaymentNavigation = PaymentNavigation;
            this._ActivityName = ActivityName;

            this.btnCancel.Clicked += btnCancel_Clicked;
            this.btnSendRequest.Clicked += btnSendRequest_Clicked;

            grdPageTitle.Children.Add(lblRequestPayment, 0, 0);

            grdForm.Children.Add(txtFormAmount, 0, 0);


            grdCommentForm.Children.Add(txtFormEditor, 0, 0);

            grdFormButtons.Children.Add(btnSendRequest, 0, 0);
            grdFormButtons.Children.Add(btnCancel, 1, 0);

            // Wraps the button grid only to add 10 units of padding, since grdFormButtons has a
            // padding of 0.
            StackLayout ad = new StackLayout()
            {
                Children =
                {
                   grdFormButtons

                },
                Spacing = 5,
                Padding = 10,
            };

            // Only this body scrolls. MyHeader is placed outside it in PageContent and stays fixed
            // at the top.
            var sc = new ScrollView()
            {
                Content = new StackLayout
                {
                    Children =
                         {
                            this.HeaderView,
                            grdPageTitle,
                            grdForm,
                            grdCommentForm,
                            ad
                        },
                    Spacing = 0
                },
                Padding = 0
            };

            PageContent = new StackLayout()
            {
                Children =
                       {
                                 MyHeader,
                              sc,
                            },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            this.Content.SizeChanged += (sender, e) => { };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        public async void btnSendRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                #region "Validate"

                // A one-element array, so the request goes to exactly this page's member.
                string[] individualmebmberId = new string[] { _MemberId };
                TransactionMerchantService transactionService = new TransactionMerchantService();

                RequestPaymentInput objPayment = new RequestPaymentInput();

                objPayment.CurrentUser = Settings.UserName;

                objPayment.RavenId = Settings.CurrentCommunityId;

                objPayment.nameList = individualmebmberId;

                objPayment.MerchantId = this._MerchantId;

                // Parsed with the current culture and no prior check. "25" gives 25.0, but empty
                // or non-numeric text such as "abc" throws before the overlay is shown, and the
                // outer catch reports it.
                objPayment.RequestAmount = double.Parse(this.txtFormAmount.Text);

                objPayment.RequestComment = this.txtFormEditor.Text;

                objPayment.ActivityName = this._ActivityName;



                // ClosePopup runs whether or not RequestPayment throws, so the overlay is always
                // removed.
                ShowPopup(this.ProgressLoadingView);

                // Declared outside the try so the result is still in scope after the finally has
                // closed the overlay.
                string sResult;
                try
                {
                    sResult = await transactionService.RequestPayment(objPayment);
                }
                finally
                {
                    ClosePopup();
                }

                // Only the literal "Success" counts as success. Any other reply is shown as the
                // alert text as it stands.
                if (sResult != null && sResult == "Success")
                {
                    await DisplayAlert("Information", "Payment successfully requested", "OK");
                }
                else
                {
                    await DisplayAlert("Information", sResult, "OK");
                }

                // Reached after either alert, so the page closes whether or not the service
                // accepted the request. Only an exception keeps it open.
                Application.Current.MainPage.Navigation.PopAsync();

                #endregion "Validate"
            }
            catch (Exception ex)
            {
                // One message covers both a bad amount and a failing service call. The page stays
                // open so the user can try again.
                await DisplayAlert("Information", "Unable to send the payment request. Please check the amount and try again.", "OK");
            }
        }

        /// <summary>
        /// Pops straight away with no try/catch around navigation.
        /// </summary>
        public void btnCancel_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

    }
}
