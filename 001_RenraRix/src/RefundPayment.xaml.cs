/*
 * Shows a form for refunding a payment to one member, with an amount entry, a comment editor, and
 * Refund and Cancel buttons, all built in code in the constructor. The constructor stores the
 * member and merchant ids. btnRefund_Clicked later copies them into a RefundPaymentInputModel,
 * together with the user name and community id from Settings. That handler validates the model
 * locally and calls the merchant service only when validation returns "Success", with a loading
 * overlay shown around the call. Cancel and a finished service call both pop this page from the
 * main navigation stack.
 */
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

using RenraRix.Common;

namespace RenraRix
{
    public class RefundPayment : CustomContentPage
    {
        private LoadingView ProgressLoadingView;
        private HeaderView MyHeader;
        private Grid grdPageTitle;
        private Grid grdButtons;
        private StackLayout RefundSection;
        private MyButton btnRefund;
        private MyButton btnCancel;
        private MyEntry txtRefundAmount;
        private MyEditor txtRefundEditor;
        private MyLabel lblRefundPayment;
        /// <summary>
        /// Set from the constructor arguments and copied into the refund model: MerchantId as it
        /// is, and MemberId as the only entry of Members.
        /// </summary>
        public string MerchantId { get; set; }
        public string MemberId { get; set; }
        public string PlayesSelected { get; set; }
        private FooterView MyFooter;
        private HeaderWithLableView HeaderView;

        /// <summary>
        /// The whole view tree and both button handlers are set up once per page instance. memberid
        /// and _merchantid are stored without any check.
        /// </summary>
        public RefundPayment(string memberid, string _merchantid)
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
            // Title bar with a star column that holds the heading label and a fixed 15-unit column
            // left empty on the right. Its height is fixed at 40.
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
            // Two equal star columns, so Refund (column 0) and Cancel (column 1) each take half
            // the width, less the 5-unit gap.
            this.grdButtons = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 10
            };
            this.RefundSection = new StackLayout
            {
                Padding = 10,
                Spacing = 10,
            };
            btnRefund = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Refund",
            };
            btnCancel = new MyButton
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel",
            };
            // The numeric keyboard only limits what the soft keyboard offers. The text is still
            // checked against the digit pattern in btnRefund_Clicked before it is converted.
            txtRefundAmount = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Amount",
                Keyboard = Keyboard.Numeric
            };
            // The editor starts with its Text set to the placeholder string, so if the user never
            // edits it, that same string is sent as RefundComment.
            txtRefundEditor = new MyEditor
            {
                Style = CustomStyles.MyEditorStyle,
                Text = CustomStrings.MessageView_Comment_Placeholder,
                Placeholder = CustomStrings.MessageView_Comment_Placeholder
            };
            lblRefundPayment = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Make a Refund"
            };

            MyFooter = new FooterView();
            this.HeaderView = new HeaderWithLableView();
            this.MemberId = memberid;
            this.MerchantId = _merchantid;
            this.HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + "Request Payment";

            this.RefundSection.Children.Add(txtRefundAmount);
            this.RefundSection.Children.Add(txtRefundEditor);
           
                
                grdPageTitle.Children.Add(lblRefundPayment, 0, 0);
                this.grdButtons.Children.Add(btnRefund, 0, 0);
                this.RefundSection.IsVisible = true;
                this.grdButtons.Children.Add(btnCancel, 1, 0);
                btnCancel.Clicked += btnCancel_Clicked;
                this.btnRefund.Clicked += btnRefund_Clicked;

            // Only the body scrolls. MyHeader sits outside this ScrollView in PageContent, so it
            // stays at the top while the form moves.
            var sc = new ScrollView()
            {
                Content = new StackLayout
                {
                    Children =
                         {
                             this.HeaderView,
                             grdPageTitle,
                            this.RefundSection,
                            this.grdButtons,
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

        /// <summary>
        /// Builds a refund for the single member, validates it locally, sends it to the merchant
        /// service and returns to the previous page once the result has been shown. Any exception
        /// is caught here, the loading overlay is closed and a warning is shown.
        /// </summary>
        private async void btnRefund_Clicked(object sender, EventArgs e)
        {
            try
            {
                RefundPaymentInputModel objPayment = new RefundPaymentInputModel();
                //userid
                objPayment.CurrentUser = Settings.UserName;
                //user raven
                objPayment.RavenId = Settings.CurrentCommunityId;
                //Payment Amount

                Regex r = new Regex("^[0-9]+$");
                // Only runs of digits are accepted. "120" matches and becomes 120.0, while
                // "12.50", "-5" or " 7" fail the pattern. In those cases RefundAmount is not
                // assigned here, and the validator below sees whatever value the model already
                // holds. Empty text is skipped before the regex runs.
                if (!string.IsNullOrEmpty(this.txtRefundAmount.Text) && r.IsMatch(this.txtRefundAmount.Text))
                {
                    objPayment.RefundAmount = Convert.ToDouble(this.txtRefundAmount.Text);
                }
                //Payment Comment
                objPayment.RefundComment = this.txtRefundEditor.Text;
                //Merchant ID
                objPayment.MerchantId = this.MerchantId;
                //Member ID
                objPayment.Members = new string[] { this.MemberId };
                //Inner Name is null
                objPayment.InnerName = null;
                //Fixture ID is null
                objPayment.FixtureId = null;
                //Date Time is null
                objPayment.DateTimeString = null;
                //Activity Type - Refund
                objPayment.ActivityType = ActivityType.Refund;
                //Validate Input details
                string sResult = RefundPaymentUtilityForMobile.IsValidRefundPaymentDetails(objPayment);
                // The validator returns "Success" for a usable model. Any other string is its
                // reason and is shown as the warning in the else branch, with no service call and
                // the page left open.
                if (sResult != null && sResult == "Success")
                {
                    //Merchant Service
                    MerchantServices MerchantService = new MerchantServices();
                    //Form a Main model class for refund payment
                    RefundPaymentModelForMobile objOrderPaymentModelForMobile = new RefundPaymentModelForMobile();
                    // The service takes this wrapper model, not the input model itself.
                    objOrderPaymentModelForMobile.RefundPaymentDetail = objPayment;
                    //Call Refund Service and get the success/ failure message
                    string sOrderResult = "";

                    // The overlay must be closed before the alert is shown, also when
                    // RefundPayment throws.
                    ShowPopup(this.ProgressLoadingView);
                    try
                    {
                        sOrderResult = await MerchantService.RefundPayment(objOrderPaymentModelForMobile);
                    }
                    finally
                    {
                        ClosePopup();
                    }

                    // The service reply is compared with the literal "Success". Any other reply is
                    // shown to the user as it stands, and the page is popped in both cases.
                    if (sOrderResult == "Success")
                    {
                        await DisplayAlert("Information", "Payment successfully refunded", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Information", sOrderResult, "OK");
                    }
                    //Back to Parent page
                    Application.Current.MainPage.Navigation.PopAsync();

                }
                else
                {
                    // Validation failed, so the page stays open and the user can correct the
                    // amount or the comment.
                    await DisplayAlert("Warning", sResult, "OK");
                }
            }
            catch (Exception ex)
            {
                // Reached on any exception in the try, including one from the service call after
                // the finally has already closed the overlay. The page is not popped.
                await DisplayAlert("Warning", "The refund could not be completed. Please try again.", "OK");
            }
        }
        /// <summary>
        /// Pops without sending anything. An exception from navigation is swallowed, and the page
        /// then stays.
        /// </summary>
        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            //Redirect to Parent View
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();

            }
            catch (Exception ex)
            {

            }
        }

    }
}
