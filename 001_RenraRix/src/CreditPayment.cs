/*
 * Builds a page where the user enters an amount and a comment to credit one member, then submits
 * them through MerchantServices.CreditPayment. The constructor stores the member, merchant and
 * activity identifiers it is given, wires the two button handlers, and stacks the header, title,
 * amount entry, comment editor and button row into PageContent inside a scroll view. Tapping
 * Credit combines the stored identifiers, the current user and community from Settings, and the
 * typed values into a CreditPaymentModelForMobile. It shows a loading popup during the service
 * call, reports the response and pops the page. Cancel pops the page without sending anything.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    public class CreditPayment : CustomContentPage
    {
        #region "Loader Setup"
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        #endregion
        HeaderView MyHeader;

        #region "FormView Controls"
        MyLabel lblRequestPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Credit Payment" };
        MyLabel lblFormAmount = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Amount" };
        MyLabel lblFormComment = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Comment" };
        MyEntry txtFormAmount = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        /// <summary>
        /// The editor starts with the placeholder string as its Text, so that text is submitted as
        /// CreditComment unless the user replaces it.
        /// </summary>
        MyEditor txtFormEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyButton btnSendRequest = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Credit" };
        MyButton btnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
        Grid grdPageTitle = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
                new ColumnDefinition {Width = 15 },
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 40,
        };
        Grid grdForm = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
                new ColumnDefinition {Width = 10 },
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = 10,
        };

        Grid grdCommentForm = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = new GridLength(1,GridUnitType.Star)},
                new ColumnDefinition {Width = 10 },
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(10, 0, 10, 0),
        };
        Grid grdFormButtons = new Grid
        {
            ColumnDefinitions = {
                new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)}
            },
            Padding = 0,
            ColumnSpacing = 5,
            RowSpacing = 0
        };
        #endregion

        #region Private Variables
        /// <summary>
        /// _MemberId, _MerchantId and _ActivityName are set once by the constructor and read when
        /// the credit request is built.
        /// </summary>
        string _MemberId;
        string _MerchantId;
        string _ActivityName;
        RenraRix.Common.PaymentNavigation _PaymentNavigation;
        string MemberName;

        #endregion
        FooterView MyFooter = new FooterView();
        HeaderWithLableView HeaderView;
        /// <summary>
        /// MemberName only extends the title text; the identifiers are kept for
        /// btnSendRequest_Clicked, and PaymentNavigation defaults to null when omitted.
        /// </summary>
        public CreditPayment(string MemberId, string _MemberName, string MerchantId, string ActivityName, RenraRix.Common.PaymentNavigation PaymentNavigation = null)
        {
            this.HeaderView = new HeaderWithLableView();
            this.HeaderView.HeaderlblText.Text = $"{Helpers.Settings.CurrentCommunityName} - Request Payment";

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");

            _MemberId = MemberId;
            MemberName = _MemberName;
            _MerchantId = MerchantId;
            _PaymentNavigation = PaymentNavigation;
            _ActivityName = ActivityName;
            btnCancel.Clicked += btnCancel_Clicked;
            btnSendRequest.Clicked += btnSendRequest_Clicked;

            // Appends to the existing Text, so for a member named X the title reads "Credit
            // Payment to X".
            lblRequestPayment.Text = lblRequestPayment.Text + " to " + MemberName;
            grdPageTitle.Children.Add(lblRequestPayment, 0, 0);
            grdForm.Children.Add(txtFormAmount, 0, 0);
            grdCommentForm.Children.Add(txtFormEditor, 0, 0);
            grdFormButtons.Children.Add(btnSendRequest, 0, 0);
            grdFormButtons.Children.Add(btnCancel, 1, 0);

            // Only the button row is wrapped here, which gives it its own 10-unit padding apart
            // from the form grids.
            StackLayout stacklayoruLoginDlg = new StackLayout
            {
                Padding = 10,
                Spacing = 5,
                Children =
                {
                    grdFormButtons
                }
            };
            // MyHeader sits outside the ScrollView, so it stays fixed while the header label,
            // title, amount, comment and buttons scroll.
            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children =
                {
                    MyHeader,

                    new ScrollView
                    {
                        Padding=0,
                        Content=new StackLayout
                        {
                            Spacing = 0,
                            Children =
                            {
                                this.HeaderView,
                                grdPageTitle,
                                grdForm,
                                grdCommentForm,
                                stacklayoruLoginDlg
                                
                            }
                        }
                    },
                }
            };
            UpdateContent();
            this.Content.SizeChanged += (sender, e) => { };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// The handler is async void because it is an event handler; anything thrown inside the
        /// try, from parsing, the service call or navigation, is caught at the end and shown as an
        /// alert.
        /// </summary>
        public async void btnSendRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The service takes a list of member ids; this page always sends exactly one.
                List<string> nameList = new List<string>();
                nameList.Add(_MemberId);
                var _createMerchant = new RenraRix.Common.MerchantServices();

                RenraRix.Common.CreditPaymentInputModel objCreditPaymentInputModel;
                objCreditPaymentInputModel = new CreditPaymentInputModel
                {
                    CurrentUser = Settings.UserName,
                    RavenId = Settings.CurrentCommunityId,
                    nameList = nameList, 
                    MerchantId = _MerchantId, 
                    CreditAmount = Convert.ToDouble(txtFormAmount.Text), 
                    CreditComment = txtFormEditor.Text,
                    ActivityName = _ActivityName, 
                    ActivityType = ActivityType.Internal
                };

                RenraRix.Common.CreditPaymentModelForMobile obj = new CreditPaymentModelForMobile();
                obj.CreditPaymentDetail = objCreditPaymentInputModel;
                // The loading popup must be closed on every path, including when the service call throws.
                ShowPopup(ProgressLoadingView, true);
                // Declared before the inner try so the response is still in scope after the
                // finally block has closed the popup.
                string messageResponse;
                try
                {
                    messageResponse = await _createMerchant.CreditPayment(obj);
                }
                finally
                {
                    ClosePopup();
                }
                // Only the exact string "Success" gets the fixed message; any other response text
                // is shown to the user as returned.
                if (messageResponse == "Success")
                {
                    await DisplayAlert("Information", "Payment credited successfully", "OK");
                }
                else
                {
                    await DisplayAlert("Information", messageResponse, "OK");
                }
                // Runs after either alert, so the page closes on failure responses as well as on
                // success; only an exception keeps it open.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Information", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Leaves without any service call; PopAsync is not awaited, so the handler returns
        /// immediately.
        /// </summary>
        public void btnCancel_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();

        
        }



    }
}
