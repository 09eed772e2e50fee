/*
 * Shows a payment screen for a MakePaymentModel and sends the payment down one of four routes
 * chosen by its RoutInfo string: "MyPayment", "GroupPlay", "GroupPlayCourse" or "FixturePayment".
 * The constructor builds all the grids and stack layouts once and wires the buttons and expiry
 * entries. LoadData runs each time the page appears and decides which sections show, what amount
 * goes in txtTopupBalance, and the minimum held in _ChargebleAmount. btnPay_Clicked then reads
 * that state: whether CardFormLayout is visible decides if card fields are checked and a token is
 * made, and the amount must reach _ChargebleAmount. On success it sets static refresh flags, trims
 * the navigation stack and pops back.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.UI.Views;
using RenraRix.ViewModels;
using RenraRix.Common;
using RenraRix.Helpers;
using System.Linq;

namespace RenraRix
{
    public partial class MakePayment : CustomContentPage
    {
        // Declare Variables and Objects
        private ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Top bar with a back control, added as the first child of PageContent above the scrolling
        /// area.
        /// </summary>
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        /// <summary>
        /// Prefixed to every amount shown in the summary labels.
        /// </summary>
        string pound = "£";
        /// <summary>
        /// Extra text added after "Payment successful" in the GroupPlay success alert; when it is
        /// empty, only the plain alert is shown.
        /// </summary>
        private string Message { get; set; }
        //Objects for UI/UX
        Grid grdPageTitle = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 40
        },
        grdTopUpBalance = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) }
            },
            ColumnSpacing = 5,
            RowSpacing = 0
        },
        grdForm = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
            },
            ColumnSpacing = 0,
            RowSpacing = 0
        },
        grdSubForm = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 5,
            RowSpacing = 0
        },
        grdButtons = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 5,
            RowSpacing = 0,
            Padding = 10
        };
        /// <summary>
        /// The editor starts with its Text set to the placeholder string, so unless the user edits
        /// it, that string is what gets sent as the payment comment.
        /// </summary>
        MyEditor txtFormEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyEntry txtFormCardNo = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Card Number", Keyboard = Keyboard.Numeric, MaxLength = 16 },
            txtFormExpiryMounth = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Expiry Date(MM)", HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, MaxLength = 2 },
            txtFormExpiryYear = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Expiry Date(YY)", HorizontalOptions = LayoutOptions.FillAndExpand, Keyboard = Keyboard.Numeric, MaxLength = 2 },
            txtFormCVV = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "CVC", Keyboard = Keyboard.Numeric, MaxLength = 3 },
            txtTopupBalance = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        /// <summary>
        /// Both pay buttons share one click handler; the ClassId "payoffline" is the only thing it
        /// uses to tell the offline button apart.
        /// </summary>
        MyButton  btnPay = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Pay Now" },
            btnPayOffline = new MyButton { Style = CustomStyles.SaveButtonStyle, ClassId = "payoffline", Text = "Pay offline" },
            btnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
        /// <summary>
        /// The first four labels are filled with formatted spans in LoadData; lblAlertLabel is
        /// hidden there except when the balance already covers the charge.
        /// </summary>
        MyLabel lblRequestPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Make Payment" },
            lblFixtureAndDate = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start },
            lblCharges = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start },
            lblCurrentBalance = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start },
            lblAlertLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Start, Text = "Do you want to make this payment?" },
            lblTopupBalance = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, Text = "Optionally increase to top up your balance" };
        FooterView MyFooter = new FooterView();
        /// <summary>
        /// Its title label is set in the constructor from the current community name.
        /// </summary>
        HeaderWithLableView HeaderView = new HeaderWithLableView();
        /// <summary>
        /// CardFormLayout's IsVisible is read by btnPay_Clicked as the switch for card validation
        /// and token creation, so hiding it in LoadData means no card is needed.
        /// </summary>
        StackLayout CardFormLayout, topupSectionLayout, MainSectionLayout;
        /// <summary>
        /// _data picks the route; _FixtureInput is used by the GroupPlay route and
        /// _MyGroupPlayDetail only by the GroupPlayCourse route.
        /// </summary>
        MakePaymentModel _data; MovePlayers _FixtureInput; GroupPlayManagerListViewmodel _MyGroupPlayDetail;
        /// <summary>
        /// Used only on the FixturePayment route, where its comment, token, amount and flags are
        /// written before it is sent.
        /// </summary>
        ProcessPayGateInputForFixtures processPayGateInputForFixtures;
        /// <summary>
        /// When IsFromPaymentNotification is true, CommunityId replaces Settings.CurrentCommunityId
        /// as the RavenId of the payment input.
        /// </summary>
        string  CommunityId; bool IsFromPaymentNotification;
        /// <summary>
        /// Minimum amount the pay handler accepts. LoadData sets it only outside the "MyPayment"
        /// route, so on that route it stays 0 and any amount of zero or more passes.
        /// </summary>
        double _ChargebleAmount;
        /// <summary>
        /// After a successful fixture payment, this sends the user back with a refresh flag set
        /// instead of opening a match result page.
        /// </summary>
        bool isFromTeamHub;
        /// <summary>
        /// Changes the GroupPlay route: NextMethod becomes "TeamSignUp", a direct TeamSignup call
        /// is used when no card payment is made, and one extra page is removed after success.
        /// </summary>
        bool IsTeamSignup { get; set; }
        /// <summary>
        /// A payment sheet fixes the amount to the charge and disables editing of the amount entry.
        /// </summary>
        private bool IsPaymentSheet { get; set; }
        /// <summary>
        /// The constructor overwrites this instance with its argument, which may be null; only the
        /// GroupPlayInput lookup guards against null with "?.".
        /// </summary>
        DisplayGroupPlayManagerView TeamSignupDetail = new DisplayGroupPlayManagerView();

        /// <summary>
        /// Only data is required and is read at once for EnableOfflinePayments, so a null data
        /// throws here. The other arguments select route-specific behaviour and can stay at their
        /// defaults when a route does not use them.
        /// </summary>
        public MakePayment(MakePaymentModel data, GroupPlayManagerListViewmodel MyGroupPlayDetail = null, MovePlayers FixtureInput = null, bool _IsNotification = false, string _CommunityId= null, bool _IsPaymentSheet = false, string _Message = "",
            bool _IsTeamSignup = false, DisplayGroupPlayManagerView _TeamSignupDetail = null, ProcessPayGateInputForFixtures _processPayGateInputForFixtures = null, bool isFromTeamHub = false)
        {
            Message = _Message;
            // The community name is read once here, so the title does not follow later changes to
            // Settings.CurrentCommunityName.
            this.HeaderView.HeaderlblText.Text = $"{Settings.CurrentCommunityName} - Make a Payment";
            this.isFromTeamHub = isFromTeamHub;

            _data = data;
            _MyGroupPlayDetail = MyGroupPlayDetail;
            _FixtureInput = FixtureInput;
            CommunityId = _CommunityId;
            IsFromPaymentNotification = _IsNotification;
            IsTeamSignup = _IsTeamSignup;
            TeamSignupDetail = _TeamSignupDetail;
            processPayGateInputForFixtures = _processPayGateInputForFixtures;

            //Events for button
            btnPay.Clicked += btnPay_Clicked;
            // The offline button reuses the pay handler and is only identified by its ClassId
            // there.
            btnPayOffline.Clicked += btnPay_Clicked;
            btnCancel.Clicked += btnCancel_Clicked;

            //Events for date changed event
            txtFormExpiryMounth.TextChanged += ExpiryDate_OnTextChanged;
            // Both expiry entries share the handler that trims text longer than two characters.
            txtFormExpiryYear.TextChanged += ExpiryDate_OnTextChanged;

            //Add Controls to Page
            grdPageTitle.Children.Add(lblRequestPayment, 0, 0);
            // The label takes the 1* column and the amount entry the first 0.5* column; the last
            // 0.5* column stays empty, so the entry sits in the middle quarter.
            grdTopUpBalance.Children.Add(lblTopupBalance, 0, 0);
            grdTopUpBalance.Children.Add(txtTopupBalance, 1, 0);

            // Month, year and CVC share the row in a 1.5 : 1.5 : 1 ratio, so CVC is the narrowest
            // field.
            grdSubForm.Children.Add(txtFormExpiryMounth, 0, 0);
            grdSubForm.Children.Add(txtFormExpiryYear, 1, 0);
            grdSubForm.Children.Add(txtFormCVV, 2, 0);

            // Four equal columns; Pay always covers columns 0 and 1 of row 0.
            grdButtons.Children.Add(btnPay, 0, 0);
            Grid.SetColumnSpan(btnPay, 2);

            // Enable Offline Payments

            if (data.EnableOfflinePayments)
            {
                // With offline payments there are two rows: Pay (0–1) and Pay offline (2–3) on row
                // 0, then Cancel spanning columns 1–2 on row 1 so it sits centred, with 10 units
                // between rows.
                grdButtons.Children.Add(btnPayOffline, 2, 0);
                grdButtons.Children.Add(btnCancel, 1, 1);
                grdButtons.RowSpacing = 10;
                Grid.SetColumnSpan(btnPayOffline, 2);
                Grid.SetColumnSpan(btnCancel, 2);
            }
            else
            {
                // Without offline payments, Cancel fills columns 2–3 next to Pay on a single row.
                grdButtons.Children.Add(btnCancel, 2, 0);
                Grid.SetColumnSpan(btnCancel, 2);
            }

            // LoadData fills this entry with the charge on a payment sheet, so the user cannot
            // change the amount sent.
            txtTopupBalance.IsEnabled = !_IsPaymentSheet;
            IsPaymentSheet = _IsPaymentSheet;

            // Framed summary of event, charge, balance and the confirm question; LoadData hides it
            // on the "MyPayment" route.
            MainSectionLayout = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                  new Frame
                   {
                       OutlineColor = CustomColors.CustomBlackHex,
                       Padding = 0,
                       HasShadow = false,
                       BackgroundColor = Color.White,
                       HorizontalOptions=LayoutOptions.FillAndExpand,
                       VerticalOptions=LayoutOptions.CenterAndExpand,
                       Content = new StackLayout
                       {
                          Padding = 5,
                          Spacing = 1,
                          Children = { lblFixtureAndDate,lblCharges, lblCurrentBalance, lblAlertLabel}
                      }

                   }
                }
            };

            // Framed amount row; LoadData hides it together with the card form when the balance
            // already covers the charge.
            topupSectionLayout = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                  new Frame
                   {
                       OutlineColor = CustomColors.CustomBlackHex,
                       Padding =0,
                       HasShadow = false,
                       BackgroundColor = Color.White,
                       HorizontalOptions = LayoutOptions.FillAndExpand,
                       VerticalOptions = LayoutOptions.CenterAndExpand,
                       Content = new StackLayout
                       {
                          Padding = 5,
                          Spacing = 1,
                          Children = {grdTopUpBalance}
                      }
                   }
                }
            };

            // Card number, expiry/CVC row and comment editor; its visibility is what the pay
            // handler checks.
            CardFormLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 10,
                Children =
                {
                    txtFormCardNo,
                    grdSubForm,
                    txtFormEditor
                }
            };
            
            

            // Page order from top to bottom: header bar, then a scroll area holding the title
            // header, page title, summary, top-up row, card form and buttons.
            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    new ScrollView()
                    {
                        Content=new StackLayout
                        {
                            Children =
                            {
                                HeaderView,
                                grdPageTitle,
                                MainSectionLayout,
                                topupSectionLayout,
                                CardFormLayout,
                                grdButtons
                            },
                            Spacing = 0
                        },
                        Padding=0
                    }
                },
                Spacing = 10,
                BackgroundColor = Color.White
            };
           UpdateContent();
            
            Content.SizeChanged += ((sender, e) => { });
        }

        //On view appearing load payment details
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back from a pushed page recomputes the amount
            // and overwrites any amount the user typed.
            LoadData();
        }

        /// <summary>
        /// Fills the summary labels and sets txtTopupBalance and _ChargebleAmount from _data.
        /// Balance, charge and route decide which of three amount cases applies, and the result is
        /// what btnPay_Clicked enforces.
        /// </summary>
        private void LoadData()
        {
            // Any exception in these steps is caught and dropped, leaving whatever was already set
            // on the labels and entries.
            try
            {
                // On the "MyPayment" route only the amount is set: a negative balance is turned
                // into the debt, for example a balance of -12.5 gives "12.5"; a zero or positive
                // balance leaves the entry as it was.
                if (_data.RoutInfo == "MyPayment")
                {
                    MainSectionLayout.IsVisible = false;

                    if (_data.CurrentBalance < 0)
                        txtTopupBalance.Text = (-_data.CurrentBalance).ToString();

                }
                else
                {
                    // A negative balance is shown in red in the balance line; zero or positive
                    // stays black.
                    Color mColor = CustomColors.CustomBlackHex;
                    if (_data.CurrentBalance < 0)
                    {
                        mColor = CustomColors.CustomRedHex;
                    }

                    //set balance and charge text
                    string textEvent = string.IsNullOrEmpty(_data.EventName) ? "" : _data.EventName;
                    string textEventDate = "";

                    // Course payments show no date; a default DateTime on the model is also
                    // treated as "no date".
                    if (_data.RoutInfo != "GroupPlayCourse")
                    {
                        if (_data.EventDate != new DateTime())
                        {
                            textEventDate = (!string.IsNullOrEmpty(_data.EventDate.ToString("dd/MM/yyyy"))) ? (_data.EventDate.ToString("dd/MM/yyyy")) : "";
                        }
                    }

                    FormattedString fs1 = new FormattedString();
                    // Event name and date are joined with three spaces, so with no name the line
                    // starts with spaces.
                    fs1.Spans.Add(new Span { Text = textEvent + "   " + textEventDate, ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = 12 });
                    lblFixtureAndDate.FormattedText = fs1;

                    // Builds "Charge = £" plus the charge formatted in the current culture, e.g. a
                    // charge of 10 shows "Charge = £10".
                    string textCharge = (string.IsNullOrEmpty(_data.ChargeAmount.ToString())) ? "0" : _data.ChargeAmount.ToString();
                    FormattedString fs2 = new FormattedString();
                    fs2.Spans.Add(new Span { Text = "Charge = " + pound + textCharge, ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold, FontSize = 12 });
                    lblCharges.FormattedText = fs2;


                    // Two spans so that only the amount is bold and coloured by mColor.
                    string text1 = "Your balance before this payment ";
                    string text2 = (string.IsNullOrEmpty(_data.CurrentBalance.ToString())) ? "0" : _data.CurrentBalance.ToString();
                    FormattedString fs3 = new FormattedString();
                    fs3.Spans.Add(new Span { Text = text1, ForegroundColor = Color.Black, FontSize = 12 });
                    fs3.Spans.Add(new Span { Text = pound + text2, ForegroundColor = mColor, FontAttributes = FontAttributes.Bold, FontSize = 12 });
                    lblCurrentBalance.FormattedText = fs3;

                    // Three cases. A payment sheet puts the charge in the entry whatever the
                    // balance is. A charge of 10 with a balance of 4 gives "6", with the card form
                    // shown. A charge of 10 with a balance of 15 hides the amount row and card
                    // form and puts "10" in the entry.
                    if (IsPaymentSheet)
                    {
                        lblAlertLabel.IsVisible = false;
                        txtTopupBalance.Text = _data.ChargeAmount.ToString();
                    }
                    else if (_data.ChargeAmount > _data.CurrentBalance)
                    {
                        lblAlertLabel.IsVisible = false;
                        txtTopupBalance.Text = (_data.ChargeAmount - _data.CurrentBalance).ToString();
                    }
                    else
                    {
                        //Hide the payment form if all is covered
                        topupSectionLayout.IsVisible = false;
                        CardFormLayout.IsVisible = false;
                        // When the balance covers the charge, the entry still holds the charge, so
                        // the minimum becomes the full charge even though no card is asked for.
                        txtTopupBalance.Text = (string.IsNullOrEmpty(_data.ChargeAmount.ToString())) ? "0" : _data.ChargeAmount.ToString();
                    }

                    // Parses the text just written back into the minimum that the pay handler
                    // compares against; both the ToString and the parse use the current culture.
                    _ChargebleAmount = Convert.ToDouble(txtTopupBalance.Text);
                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Pops the top page of the main navigation without awaiting it; any exception is dropped.
        /// </summary>
        private void btnCancel_Clicked(object sender, EventArgs e)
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
        /// Cuts one trailing character from an expiry entry that holds more than two, e.g. "123"
        /// becomes "12". Setting entry.Text raises TextChanged again, and that second call stops
        /// because the length is then 2. Null text throws and is caught.
        /// </summary>
        protected void ExpiryDate_OnTextChanged(object sender, EventArgs e)
        {
            try
            {
                var entry = sender as MyEntry;
                string val = entry.Text;

                if (val.Length > 2)
                {
                    val = val.Remove(val.Length - 1);
                    entry.Text = val;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Method to validate details
        /// </summary>
        public bool CheckValidation(bool CardDetailIsVisible)
        {
            //If no payment is needed do not check anything else
            if (!CardDetailIsVisible)
            {
                // A hidden card form means the balance covers the charge, so card fields are not
                // needed.
                return true;
            }

            // Fields are checked in the order card number, month, year, CVC, and the first empty
            // one returns false. Only emptiness is checked: whitespace, short numbers or past
            // dates pass here.
            if (string.IsNullOrEmpty(txtFormCardNo.Text))
            {
                return false;
            }
            else if ((string.IsNullOrEmpty(txtFormExpiryMounth.Text)))
            {
                return false;
            }
            else if ((string.IsNullOrEmpty(txtFormExpiryYear.Text)))
            {
                return false;
            }

            else if ((string.IsNullOrEmpty(txtFormCVV.Text)))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Validates the amount and card fields, optionally gets a card token, then calls the
        /// service for the route in _data.RoutInfo. The result string decides between a success
        /// path (refresh flags, stack trimming, pop or a result page) and a failure alert. A
        /// loading popup is shown around each awaited service call and closed after it.
        /// </summary>
        private async void btnPay_Clicked(object sender, EventArgs e)
        {
            try
            {
                Boolean paidOffline = false;
                MyButton btnsender = sender as MyButton;
                // The ClassId is compared case-insensitively; the Pay Now button has no ClassId
                // and goes straight to the card path.
                if (MethodExtensions.IsNotNullOrEmpty(btnsender.ClassId) && btnsender.ClassId.ToLower().Equals("payoffline"))
                {
                    var res = await DisplayAlert("", MethodExtensions.PayOfflineMessage, "Pay offline", "Cancel");
                    if (res) {
                        paidOffline = true;
                    } else {
                        // Choosing Cancel in the offline confirmation ends the click before any
                        // amount check or service call.
                        return;
                    }
                }
                TransactionMerchantService Service = new TransactionMerchantService();
                PaymentDetailsForPaymentModel pd = new PaymentDetailsForPaymentModel();

                //convert amount into double
                string charge1 = (string.IsNullOrEmpty(txtTopupBalance.Text)) ? "0" : txtTopupBalance.Text;
                double topupBal = Convert.ToDouble(charge1);

                // Example: a charge of 10 and a balance of 4 set the minimum to 6, so typing 5
                // shows the warning with "£6", while 6 or more continues.
                if (topupBal >= _ChargebleAmount)
                {
                    pd.Amount = topupBal;
                    pd.Comments = txtFormEditor.Text;
                    pd.MerchantId = _data.MerchantId;
                    // The balance sent is the one loaded with the page, not one fetched again at
                    // payment time.
                    pd.BalanceForMerchant = _data.CurrentBalance;

                    //Validate the Payment form
                    if (paidOffline || CheckValidation(CardFormLayout.IsVisible))
                    {
                        string Token = string.Empty;

                        //Check if Payment is happen
                        if (!paidOffline && CardFormLayout.IsVisible)
                        {
                            //Generating Tocken
                            ShowPopup(ProgressLoadingView);
                            Token = await MethodExtensions.CreateToken(txtFormCardNo.Text, Convert.ToInt32(txtFormExpiryMounth.Text), Convert.ToInt32(txtFormExpiryYear.Text), txtFormCVV.Text);
                            ClosePopup();

                            // A null or empty token ends the click after the popup is closed, with
                            // no further message from this method.
                            if (Token.IsNullOrEmpty())
                                return;

                            pd.StripeToken = Token;
                        }

                        //check for my payment
                        if (_data.RoutInfo == "MyPayment")
                        {
                            MakePaymentMerchantInput input = new MakePaymentMerchantInput();
                            input.CurrentUser = Settings.UserName;
                            if (!IsFromPaymentNotification)
                            {
                                input.RavenId = Settings.CurrentCommunityId;
                            }
                            else
                            {
                                input.RavenId = CommunityId;
                            }

                            input.MerchantId = _data.MerchantId;
                            input.PaymentDetails = pd;

                            ShowPopup(ProgressLoadingView);
                            string result = await Service.MakePayment(input);
                            ClosePopup();

                            //check for result
                            if (result == "Success")
                            {
                                // Only the exact string "Success" counts; the static flag asks the
                                // payments feed to reload before this page is popped.
                                MethodExtensions.RefreshPaymentForFeed = true;
                                Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error!!", "Payment Failed", "OK");
                            }
                        }
                        //check for groupplay
                        else if (_data.RoutInfo == "GroupPlay")
                        {
                            string payment = "";

                            // The pay-gate input takes its fixture fields through "?.", so a null
                            // _FixtureInput gives null InnerId, InnerName and NextMethod instead
                            // of throwing here.
                            var _GroupPlayServices = new GroupPlayServices();

                            // team signup -> add to pass payment details                            
                            var processPayGateInput = new Common.Models.GroupPlay.ProcessPayGateInputForGroupPlay()
                            {
                                StripeToken = pd.StripeToken,
                                Amount = topupBal,
                                Comments = txtFormEditor.Text,
                                MerchantId = _data.MerchantId,
                                Id = Settings.CurrentCommunityId.StripCollectionName(),
                                Username = Settings.UserName,
                                NextMethod = IsTeamSignup ? "TeamSignUp" : _FixtureInput?.ActionType,
                                InnerId = _FixtureInput?.GroupPlayManagerId,
                                InnerName = _FixtureInput?.GroupPlayManagerName,
                                PaidOffline = paidOffline
                            };
                            // Bundles the group-play input from TeamSignupDetail (if any), the
                            // move-players input and the pay-gate input for
                            // GroupPlayHandlePaygate.
                            var handlePayGateinput = new Common.Models.GroupPlay.HandlePayGateForGroupPlayInput()
                            {
                                GroupPlayInput = TeamSignupDetail?.GroupPlayInput,
                                MovePlayersInput = _FixtureInput,
                                PayGateInput = processPayGateInput
                            };

                            //chk last method was signup or move player
                            if (!IsFromPaymentNotification)
                            {
                                // This branch writes to _FixtureInput directly, so it needs a
                                // non-null _FixtureInput; a null one throws and ends in the
                                // general error alert.
                                _FixtureInput.PaymentDetails = pd;

                                // When paidOffline is set or
                                // MethodExtensions.IsNotNullAndEmpty(Token) holds, the pay gate
                                // handles the whole action. Otherwise the action runs directly: a
                                // team signup or an availability update.
                                if (paidOffline || MethodExtensions.IsNotNullAndEmpty(Token))
                                {
                                    ShowPopup(ProgressLoadingView);

                                    payment = await _GroupPlayServices.GroupPlayHandlePaygate(handlePayGateinput);
                                    ClosePopup();
                                }
                                else if (IsTeamSignup)
                                {
                                    ShowPopup(ProgressLoadingView);
                                    int signupResult = await _GroupPlayServices.TeamSignup(TeamSignupDetail);
                                    ClosePopup();
                                    // TeamSignup returns an int; only 0 becomes "Success", and any
                                    // other value leaves payment empty so the failure alert shows.
                                    if (signupResult == 0)
                                    {
                                        payment = "Success";
                                    }
                                }
                                else
                                {
                                    ShowPopup(ProgressLoadingView);

                                    payment = await _GroupPlayServices.UpdateGroupPlayPlayerAvailable(_FixtureInput);
                                    ClosePopup();
                                }
                            }
                            else
                            {
                                // From a notification the group-play action is not repeated; only
                                // a merchant payment is made under the notification's CommunityId.
                                MakePaymentMerchantInput input = new MakePaymentMerchantInput();
                                input.CurrentUser = Settings.UserName;
                                input.RavenId = CommunityId;
                                input.MerchantId = _data.MerchantId;
                                input.PaymentDetails = pd;

                                ShowPopup(ProgressLoadingView);
                                payment = await Service.MakePayment(input);
                                ClosePopup();
                            }

                            //check for result
                            if (payment == "Success")
                            {
                                MethodExtensions.RefreshGroupPlayManager = true;

                                // The page at index count - 2 is the one just below this page. For
                                // a stack of Home, FitnessTrackersPage, MakePayment, index 1 is
                                // removed so the final pop lands on Home. This needs MainPage to
                                // be a NavigationPage holding at least two pages.
                                var count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                var prevpage = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                                if (prevpage.GetType().Name == typeof(Views.FitnessTrackers.FitnessTrackersPage).Name)
                                {
                                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(prevpage);
                                }
                                // The count is read again after each possible removal, so up to
                                // four pages can be stripped in turn before this page itself is
                                // popped.
                                count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                prevpage = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                                if (prevpage.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                                {
                                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(prevpage);
                                }
                                // Challenge and step-challenge signups also drop a
                                // SignupDetailPage below and set both leaderboard and
                                // admin-results refresh flags through one chained assignment.
                                if (_FixtureInput?.GpType == Common.GpType.Challenge || _FixtureInput?.GpType == Common.GpType.StepChallenge)
                                {
                                    count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                    prevpage = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                                    if (prevpage.GetType().Name == typeof(SignupDetailPage).Name)
                                    {
                                        ViewModels.Challenges.ChallengeLeaderboardPageViewModel.ResultSaveRefreshData =
                                        ViewModels.Challenges.ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
                                        ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(prevpage);
                                    }
                                }
                                // For team signup the page below is removed whatever its type.
                                if (IsTeamSignup)
                                {
                                    count = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                    prevpage = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[count - 2];
                                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(prevpage);
                                }
                                // Message, when given, follows the success text on a new line;
                                // either way the page pops after the alert is dismissed.
                                if (string.IsNullOrEmpty(Message))
                                {
                                    await DisplayAlert("Information", "Payment successful", "Continue");
                                    Application.Current.MainPage.Navigation.PopAsync();
                                }
                                else
                                {
                                    await DisplayAlert("Information", "Payment successful \n" + Message, "Continue");
                                    Application.Current.MainPage.Navigation.PopAsync();
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error!!", "Payment Failed", "OK");
                            }
                        }
                        else if (_data.RoutInfo == "GroupPlayCourse")
                        {
                            //join course after payment
                            var _Join = new JoinGroupPlayManagerInputModel();
                            // Joining a course needs a non-null _MyGroupPlayDetail; the join
                            // carries the payment details and EnablePayGate set to true, so the
                            // payment and the join go in one call.
                            _Join.RavenId = Settings.CurrentCommunityId;
                            _Join.UserName = Settings.UserName;
                            _Join.GroupPlayManagerId = _MyGroupPlayDetail.Id;
                            _Join.Name = _MyGroupPlayDetail.Name;
                            _Join.Groups = _MyGroupPlayDetail.Groups;
                            _Join.MyGroups = _MyGroupPlayDetail.MyGroups;
                            _Join.AutoAvailable = _MyGroupPlayDetail.AutoAvailable;
                            _Join.AlreadyJoined = _MyGroupPlayDetail.AlreadyJoined;
                            _Join.Groups = _MyGroupPlayDetail.Groups;
                            _Join.EnablePayGate = true;
                            _Join.PaymentDetails = pd;
                            var _joinobj = new JoinGroupPlayManagerInputModelObject();
                            _joinobj.JoinInput = _Join;
                            var _GroupPlayServices = new GroupPlayServices();

                            ShowPopup(ProgressLoadingView);

                            var joinresult = await _GroupPlayServices.JoinGroupPlayManager(_joinobj);
                            ClosePopup();
                            // Only "Success" counts; on success the alert is awaited before the
                            // page pops.
                            if (joinresult == "Success")
                            {
                                await DisplayAlert("Information", "Payment Success!!", "OK");
                                Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error!!", "Payment Failed", "OK");
                            }
                        }
                        //check for fixture payment
                        else if (_data.RoutInfo == "FixturePayment")
                        {
                            // This mutates the shared input object, so a second click sends the
                            // values written by the first one unless they are overwritten again.
                            processPayGateInputForFixtures.Comments = txtFormEditor.Text;
                            processPayGateInputForFixtures.StripeToken = Token;
                            processPayGateInputForFixtures.Amount = topupBal;
                            //if we have enough balance we can opt offline payments
                            if (_data.ChargeAmount <= _data.CurrentBalance)
                            {
                                processPayGateInputForFixtures.EnableOfflinePayments = true;
                            }
                            ShowPopup(ProgressLoadingView);

                            // Called on the type rather than on the Service instance created
                            // above.
                            string result = await TransactionMerchantService.FixturePayment(processPayGateInputForFixtures);
                            ClosePopup();

                            // Success is recognised only by the text "payment done successfully"
                            // in any letter case; that text is shown as-is, and any other result
                            // is handed to ErrorMessage.
                            if (MethodExtensions.IsNotNullOrEmpty(result) && result.ToLower().Equals("payment done successfully"))
                            {
                                await DisplayAlert("Information", result, "OK");
                                // Maps the fixture type text to ActivityType; other values leave
                                // ActivityType as already set on the input. A null
                                // FixtureActivityType throws here.
                                switch (processPayGateInputForFixtures.FixtureActivityType.ToLower())
                                {
                                    case "league":
                                        processPayGateInputForFixtures.ActivityType = ActivityType.Leagues;
                                        break;
                                    case "tournament":
                                        processPayGateInputForFixtures.ActivityType = ActivityType.Tournaments;
                                        break;
                                    case "ladder":
                                        processPayGateInputForFixtures.ActivityType = ActivityType.Ladders;
                                        break;
                                }

                                // Fetches the fixture details so the right result entry page can
                                // be opened after payment.
                                MatchResultView ViewObj = new MatchResultView()
                                {
                                    Username = Settings.UserName,
                                    ActivityId = processPayGateInputForFixtures.InnerId,
                                    MatchId = processPayGateInputForFixtures.FixtureId,
                                    ActivityType = processPayGateInputForFixtures.ActivityType.ToString(),
                                    Id = Settings.CurrentCommunityIdWithoutCollection
                                };

                                MatchResultView model = new MatchResultView();
                                PlayerLeagueServices services = new PlayerLeagueServices();

                                ShowPopup(ProgressLoadingView);

                                model = await services.GetFixtureDetails(ViewObj);
                                ClosePopup();

                                //return to team hub if from team hub
                                if (isFromTeamHub)
                                {
                                    // From the team hub the fixture details are not used: a
                                    // refresh flag is set and the page pops.
                                    MethodExtensions.RefreshMatchResult = true;
                                    Application.Current.MainPage.Navigation.PopAsync();
                                    return; 
                                }

                                if (processPayGateInputForFixtures.FixtureActivityType.ToLower() == "league")
                                {
                                    // Exceptions inside the league branch are caught and dropped,
                                    // so a failure here ends without an alert.
                                    try
                                    {
                                        var divisionDetail = new DivisionParticipantView();
                                        if (model != null)
                                        {
                                            // A null or empty ErrorMessage on the model means the
                                            // fetch worked.
                                            if (model.ErrorMessage == null || model.ErrorMessage == "")
                                            {
                                                // Result entry needs a user or community
                                                // subscription, or free team score entry; otherwise
                                                // the upgrade view is shown on the current page.
                                                var checkpermission = SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled || SubscriptionHelper.IsEnableFreeTeamScoreEntry(true);
                                                if (checkpermission)
                                                {
                                                    // Individual leagues open the player result page;
                                                    // team leagues open the scorecard page or the team
                                                    // result page depending on IncludeScorecard. Other
                                                    // league types open nothing. This payment page stays
                                                    // on the stack under the pushed page.
                                                    if (model.League.LeagueType == Common.LeagueType.Individual)
                                                    {
                                                        await Application.Current.MainPage.Navigation.PushAsync(new AddPlayerLeagueMatchResultPage(model, model.ActivityId, model.Match.Id, processPayGateInputForFixtures.ActivityType.ToString()));
                                                    }
                                                    else if (model.League.LeagueType == Common.LeagueType.Team)
                                                    {
                                                        if (model.League.IncludeScorecard)
                                                        {
                                                            await Application.Current.MainPage.Navigation.PushAsync(new ScoreCardPage(model));
                                                        }
                                                        else
                                                        {
                                                            await Application.Current.MainPage.Navigation.PushAsync(new AddTeamLeagueMatchResultPage(model));
                                                        }

                                                    }
                                                }
                                                else
                                                {
                                                    (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage)
                                                        .ShowSubscriptionUpgradeView();
                                                }
                                            }
                                            else
                                            {
                                                await MethodExtensions.ErrorMessage(null, model?.ErrorMessage);
                                            }
                                        }
                                        else
                                        {
                                            await MethodExtensions.ErrorMessage(null, null);
                                        }
                                    }
                                    catch (Exception ex)
                                    { }
                                }
                                else if (processPayGateInputForFixtures.FixtureActivityType.ToLower() == "tournament")
                                {
                                    if (model != null && string.IsNullOrEmpty(model.ErrorMessage))
                                    {

                                        // A result page opens only when both sides have members or
                                        // a result is already recorded; otherwise "Players are not
                                        // set" is shown.
                                        if ((model.Match.Home.Members != null && model.Match.Home.Members.Count > 0 && model.Match.Away.Members != null && model.Match.Away.Members.Count > 0) || model.Match.Result != MatchResult.None)
                                        {
                                            // Individual and pairs tournaments use the player
                                            // result page; other team types use the scorecard page
                                            // or the team result page depending on
                                            // IncludeScoreCard.
                                            if (model.Tournament.TeamType == Common.TeamType.Individual || model.Tournament.TeamType == Common.TeamType.Pairs)
                                            {
                                                await Application.Current.MainPage.Navigation.PushAsync(new AddPlayerLeagueMatchResultPage(model, model.ActivityId, model.Match.Id, processPayGateInputForFixtures.ActivityType.ToString()));
                                            }
                                            else
                                            {
                                                if (model.Tournament.IncludeScoreCard)
                                                {
                                                    await Application.Current.MainPage.Navigation.PushAsync(new ScoreCardPage(model));
                                                }
                                                else
                                                {
                                                    await Application.Current.MainPage.Navigation.PushAsync(new AddTeamLeagueMatchResultPage(model));
                                                }
                                            }

                                        }
                                        else
                                        {
                                            await (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).DisplayAlert("Information", "Players are not set", "OK");
                                        }
                                    }
                                    else
                                    {
                                        await MethodExtensions.ErrorMessage(null, null);
                                    }
                                }
                            }
                            else
                            {
                                await MethodExtensions.ErrorMessage(null, result);
                            }
                        }
                    }
                    else
                    {
                        // Shown when a visible card form has an empty field.
                        await DisplayAlert("Warning!!", "Please enter valid card Details.", "OK");
                    }
                }
                else
                {
                    // The minimum is joined into the text with default double formatting, e.g.
                    // "You need to pay a minimum of £6 to reconcile your balance".
                    await DisplayAlert("Warning!!", "You need to pay a " +
                        "minimum of £" + _ChargebleAmount +
                        " to reconcile your balance", "Cancel");
                }
                Service = null;
                pd = null;
            }
            catch (Exception ex)
            {
                // Number format failures are reported as an invalid amount; other failures,
                // including network and navigation errors, get a general error. A loading popup
                // open at that moment is closed first.
                ClosePopup();
                if (ex is FormatException || ex is OverflowException)
                    await DisplayAlert("Warning", "Please enter valid amount", "OK");
                else
                    await DisplayAlert("Error!!", "The payment could not be confirmed. Please check your balance before trying again.\n" + ex.Message, "OK");
            }
        }
    }
}
