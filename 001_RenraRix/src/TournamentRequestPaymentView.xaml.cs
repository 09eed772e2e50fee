/*
 * Builds a payment-request form for a tournament, event or challenge, fills its pickers and sends
 * the request. The constructor stores the member and merchant lists that the caller passes in.
 * Each time the page appears, OnAppearing rebuilds both pickers from those lists. The Request
 * button reads the pickers and text fields into a RequestPaymentInputModel and checks it with
 * RequestPaymentMobileUtility. Only a "Success" result from that check leads to a MerchantServices
 * call, made under a loading popup, and the page then pops itself off the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using RenraRix.ViewModels;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.Pickers;
using System.Text.RegularExpressions;

namespace RenraRix
{
    /// <summary>
    /// The whole layout is built in field initialisers and the constructor, and the input model is
    /// assembled only when Request is pressed.
    /// </summary>
    public class TournamentRequestPaymentView : CustomContentPage
    {
        /// <summary>
        /// One loading popup is shared by every request call and shown only while the service
        /// request is awaited.
        /// </summary>
        private PopupLayoutModel.LoadingView ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack,"");
        /// <summary>
        /// A multi-select member picker whose SelectedMemebers collection becomes the request's
        /// name list.
        /// </summary>
        CustomMultiItemListPicker PlayerPicker = new CustomMultiItemListPicker("Select Members", allowMultiSelect: true, _noBGColor: false, unit: "Item(s)",allowMultiSelectWithTick:false,makeGreen: false,isFixture: false,showTitleWithSelectedMember: false, isSkipClear:false, isActivity: true,isCheckedEnbale:false,isMobilePhone:false);
        CustomListPicker MarchantPicker = new CustomListPicker("Select Merchant");

        /// <summary>
        /// Two-column title bar: the label fills the star column, and the 15-unit column stays
        /// empty at the right.
        /// </summary>
        private Grid grdPageTitle = new Grid()
        {
            ColumnDefinitions = {
                                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                  new ColumnDefinition { Width = new GridLength(15,GridUnitType.Absolute)}
                },
            ColumnSpacing = 0,
            RowSpacing = 0,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            Padding = new Thickness(10, 0, 10, 0),
            HeightRequest = 40
        };

        /// <summary>
        /// Two equal star columns, so Request and Cancel always get the same width.
        /// </summary>
        private Grid grdButtons = new Grid()
        {
            ColumnDefinitions = {
                                  new ColumnDefinition { Width = new GridLength(1 , GridUnitType.Star) },
                                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                      },
            ColumnSpacing = 5,
            RowSpacing = 0,
            Padding = 10,
        };

        private StackLayout RequestSection = new StackLayout() { Padding = new Thickness(10,10,10,0), Spacing = 10 };
        MyButton btnRequest = new MyButton { Style = CustomStyles.SaveButtonStyle,Text = "Request" };
        MyButton btnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
        MyEntry txtRequestAmount = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Amount", Keyboard = Keyboard.Numeric };
        MyEditor txtRequestEditor = new MyEditor { Style = CustomStyles.MyEditorStyle, Text = CustomStrings.MessageView_Comment_Placeholder, Placeholder = CustomStrings.MessageView_Comment_Placeholder };
        MyLabel lblRequestPayment = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Payment Request"};
        FooterView MyFooter = new FooterView();
        HeaderWithLableView HeaderView = new HeaderWithLableView();

        public List<SelectListItem> MerchantList { get; set; }
        public List<PaymentRequestMember> PaymentRequestMembers { get; set; }
        public string TournamentId { get; set; }
        public string TournamentName { get; set; }
        public string PlayesSelected { get; set; }
        public ActivityType ActivityName { get; set; }

        public TournamentRequestPaymentView(List<PaymentRequestMember> _PaymentRequestMembers, List<SelectListItem> _MerchantList,string _TournamentId,string _TournamentName, ActivityType _ActivityName)
        {
            
            // Each selection resets the picker's summary suffix to a fixed " members selected"
            // text.
            PlayerPicker.ItemSelected += (_sender,_e) =>
            {
                PlayerPicker.PlayesSelected = " members selected";
            };

            RequestSection.Children.Add(PlayerPicker);
            RequestSection.Children.Add(MarchantPicker);
            RequestSection.Children.Add(txtRequestAmount);
            RequestSection.Children.Add(txtRequestEditor);

            HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - Payment Request";
            

            grdPageTitle.Children.Add(lblRequestPayment, 0, 0);

            grdButtons.Children.Add(btnRequest, 0, 0);
            grdButtons.Children.Add(btnCancel, 1, 0);

            btnCancel.Clicked += btnCancel_Clicked;
            btnRequest.Clicked += btnRequest_Clicked;

            ScrollView _ScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        HeaderView,
                        grdPageTitle,
                        RequestSection,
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
                    _ScrollView
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // The lists are only stored here, and the pickers are filled later by OnAppearing.
            // That means both lists must be set before the page is shown.
            MerchantList = _MerchantList;
            PaymentRequestMembers = _PaymentRequestMembers;
            TournamentId = _TournamentId;
            TournamentName = _TournamentName;
            ActivityName = _ActivityName;

            UpdateContent();

            Content.SizeChanged += (_sender, _e) =>
              {
              };
        }

        /// <summary>
        /// Both loaders run on every appearance, so returning to the page rebuilds the pickers from
        /// the stored lists.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPlayers();
            LoadMerchants();
        }

        private async void btnRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                RequestPaymentInputModel objInput = new RequestPaymentInputModel();
                objInput.CurrentUser = Settings.UserName;
                objInput.RavenId = Settings.CurrentCommunityId;
                // With no merchant chosen, MerchantId stays null and the validator decides whether
                // that is allowed.
                if (MarchantPicker.SelectedItem != null)
                {
                    objInput.MerchantId = MarchantPicker.SelectedItem.Value;
                }
                else
                {
                    objInput.MerchantId = null;
                }

                // An empty selection is sent as null rather than as an empty list.
                if (PlayerPicker.SelectedMemebers.Count > 0)
                {
                    objInput.nameList = PlayerPicker.SelectedMemebers;
                }
                else
                {
                    objInput.nameList = null;
                }

                // Only whole-digit text sets the amount: "250" gives 250.0, while "12.50", "-5" or
                // " 250" fail the pattern and leave RequestAmount unset.
                Regex r = new Regex(@"^[0-9]+$");
                if (!string.IsNullOrEmpty(txtRequestAmount.Text) && r.IsMatch(txtRequestAmount.Text))
                {
                    objInput.RequestAmount = Convert.ToDouble(txtRequestAmount.Text);
                }

                objInput.RequestComment = txtRequestEditor.Text;
                objInput.FixtureId = null;
                objInput.InnerId = TournamentId;
                objInput.InnerName = TournamentName;
                objInput.DateTimeString = null;

                // Only Tournament, Event and Challenge are copied into the model; any other
                // ActivityName leaves the model's ActivityType unset.
                if (ActivityName == ActivityType.Tournament)
                    objInput.ActivityType = ActivityType.Tournament;
                else if (ActivityName == ActivityType.Event)
                    objInput.ActivityType = ActivityType.Event;
                else if (ActivityName == ActivityType.Challenge)
                    objInput.ActivityType = ActivityType.Challenge;

                // The validator returns the literal "Success" or a message, and that message is
                // shown as the warning text.
                string _result = RequestPaymentMobileUtility.IsValidRequestPaymentDetails(objInput);
                if (_result == "Success")
                {
                    MerchantServices objService = new MerchantServices();
                    RequestPaymentModelForMobile objModel = new RequestPaymentModelForMobile();
                    objModel.RequestPaymentDetail = objInput;
                    string resultText = "";

                    // The popup is shown just before the await and closed right after it. The
                    // catch block also closes it, so a thrown call does not leave the loading view
                    // on screen.
                    ShowPopup(ProgressLoadingView, true);
                    resultText = await objService.RequestPayment(objModel);
                    ClosePopup();

                    // Any service text other than "Success" is shown to the user as it is.
                    if (resultText == "Success")
                    {
                        await DisplayAlert("Information", "Payment successfully requested", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Information", resultText, "OK");
                    }

                    // The page is popped after the service answers, whether or not the request
                    // succeeded. A validation failure keeps the page open so the input can be
                    // corrected.
                    Application.Current.MainPage.Navigation.PopAsync();

                }
                else
                {
                    await DisplayAlert("Warning", _result, "OK");
                }



            }
            catch (Exception)
            {
                // The catch block closes the popup even when the exception came before ShowPopup,
                // and then shows one generic message.
                ClosePopup();
                await DisplayAlert("Warning", "The payment request could not be sent. Please try again.", "OK");
            }
        }

        /// <summary>
        /// Cancel pops the page without sending anything, and any exception from navigation is
        /// swallowed.
        /// </summary>
        private void btnCancel_Clicked(object sender, EventArgs e)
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
        /// Turns each SelectListItem into a ListData option and preselects the entry marked
        /// Selected. MerchantList must not be null.
        /// </summary>
        public async void LoadMerchants()
        {
            List<ListData> _List = new List<ListData>();
            ListData _Listmodel = new ListData();
            if (MerchantList.Count > 0)
            {
                foreach (var res in MerchantList)
                {
                    _List.Add(new ListData() { Title = res.Text, Value = res.Value });

                    // When several items are marked Selected, the last one wins. When none is, an
                    // empty ListData is passed as the current value.
                    if (res.Selected)
                    {
                        _Listmodel.Title = res.Text;
                        _Listmodel.Value = res.Value;
                    }
                }
            }
            // The options are set before the selected value, so that the value can refer to one of
            // the loaded options.
            MarchantPicker.ItemSource(_List);
            MarchantPicker.SetItemValue(_Listmodel);
        }

        /// <summary>
        /// Builds the member options with a fixed "Select All" entry first, followed by the
        /// distinct members. PaymentRequestMembers must not be null.
        /// </summary>
        public void LoadPlayers()
        {
            List<MultiSelectList> _PlayerList = new List<MultiSelectList>();
            _PlayerList.Add(new MultiSelectList() { Title = "Select All", Value = "Select All" });

            if (PaymentRequestMembers.Count > 0)
            {
                foreach (PaymentRequestMember objmember in PaymentRequestMembers)
                {
                    // Members with an empty id or the "--BYE--" id are skipped, and so are ids
                    // already added. For example, members A, A, --BYE-- and B give Select All, A,
                    // B.
                    if (!string.IsNullOrEmpty(objmember.MemberId) &&
                       objmember.MemberId != "--BYE--" &&
                       !_PlayerList.Any(x => x.Value == objmember.MemberId))
                    {
                        _PlayerList.Add(new MultiSelectList() { Title = objmember.MemberName, Value = objmember.MemberId });
                    }
                }
            }

            // The list is rebuilt from scratch on each call and replaces the picker's previous
            // items.
            PlayerPicker.ItemSource(_PlayerList);
        }

        /// <summary>
        /// Sets the same fixed summary suffix as the constructor's ItemSelected handler.
        /// </summary>
        private void PlayerPicker_ItemSelected(object sender, ListData e)
        {
            PlayerPicker.PlayesSelected = " members selected";
        }
    }
}
