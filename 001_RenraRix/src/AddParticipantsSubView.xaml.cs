/*
 * Shows a popup form for choosing two participants for a doubles slot in a group-play activity,
 * checks each choice with the server, and then either adds the pair directly or sends the user to
 * a payment page. Each picker selection clears that side's eligibility and runs
 * CheckIsPartnerSignup, which updates the signed-up flags and MemberSignupAmount. The side is then
 * marked eligible either at once through UpdateAddButton or later, when an eligibility page raises
 * its Success event. The Add button is enabled only when ParticipantOneEligible and
 * ParticipantTwoEligible are both true. AddButton_Clicked reads the shared amount, may replace it
 * with a lowest-price lookup, and then chooses between a direct MakeAvailable call and the payment
 * page. Every popup call goes through the current page of the application's NavigationPage cast to
 * CustomContentPage, and the view puts itself back as that page's popup after picker and check
 * steps.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    public class AddParticipantsSubView : ContentView
    {
        /// <summary>
        /// One loading view instance is shared by every server call in this view and is shown as
        /// the page popup while a call is pending.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Raised with true only after the direct MakeAvailable call returns "Success"; the payment
        /// path and failures do not raise it.
        /// </summary>
        public event EventHandler<bool> SuccessAction;
        /// <summary>
        /// Per-side flags that gate the Add button. They are set true by a preset participant in
        /// the constructor or by UpdateAddButton, and cleared when that side's picker gets a new
        /// selection.
        /// </summary>
        public bool ParticipantOneEligible { get; set; }
        public bool ParticipantTwoEligible { get; set; }
        /// <summary>
        /// Member ids taken from the picker values. They become the two members of the DoublesPair,
        /// and they are compared with the id given to CheckIsPartnerSignup and UpdateAddButton to
        /// decide which side a result belongs to.
        /// </summary>
        public string ParticipantOneId { get; set; }
        public string ParticipantTwoId { get; set; }
        /// <summary>
        /// Set to true only in EligibiltyPage_Success; nothing else in this class reads it.
        /// </summary>
        public bool ShowPopup { get; set; }
        /// <summary>
        /// Null or zero means nothing to charge. Each partner check sets it from both participants'
        /// signed-up flags, and the lowest-price lookup in AddButton_Clicked may replace it.
        /// </summary>
        private double? MemberSignupAmount;
        /// <summary>
        /// Empty unless the constructor is given a slot id; it becomes the DoublesPair Id sent with
        /// the MakeAvailable request.
        /// </summary>
        private string SlotId { get; set; }
        /// <summary>
        /// Set from participant one's check and passed as IsMemberSignedup when asking for the
        /// lowest signup price. A preset participant one already holds its place in the slot.
        /// </summary>
        private  bool IsMemberSignedUp { get; set; } = true;
        /// <summary>
        /// Set from participant two's check and passed as IsPartnerSignedup when asking for the
        /// lowest signup price.
        /// </summary>
        private  bool IsPartnerSignedUp { get; set; }
        /// <summary>
        /// Holds the last non-null MemberId returned by a partner check.
        /// </summary>
        private string PartnerMemberId { get; set; }
        private MyLabel participantOne = new MyLabel { Text = "Participant 1", Style = CustomStyles.MyLabelStyle };
        private CustomListPicker participantOnePicker = new CustomListPicker("Participant 1");
        private MyLabel participantTwo = new MyLabel { Text = "Participant 2", Style = CustomStyles.MyLabelStyle };
        private MyButton CancelButton = new MyButton { Style= CustomStyles.CancelButtonStyle, Text="Close" };
        /// <summary>
        /// Starts disabled with the cancel style. The constructor and UpdateAddButton switch it to
        /// the save style once both sides are eligible, and each new selection switches it back.
        /// </summary>
        private MyButton AddButton = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Add" ,IsEnabled=false};        
        private CustomListPicker participantTwoPicker = new CustomListPicker("Participant 2");
        /// <summary>
        /// Replaced by the constructor argument, which supplies the activity ids, amount, pay-gate
        /// settings and CanEditStatus used by the checks and by the add request.
        /// </summary>
        private DisplayGroupPlayManagerView ModelData = new DisplayGroupPlayManagerView();
        
        /// <summary>
        /// A preset participant counts as eligible without a server check, so passing both details
        /// enables Add at once. Participant one's picker is then locked for anyone who is not an
        /// administrator.
        /// </summary>
        public AddParticipantsSubView(List<SelectListItem> items, DisplayGroupPlayManagerView modelData, ListData participantOneDetail = null, ListData participantTwoDetail = null, string slotId = "")
        {
            ModelData = modelData;
            SlotId=slotId;
            participantOnePicker.PickerClosed += ParticipantOnePicker_PickerClosed;
            participantOnePicker.ItemSelected += ParticipantOnePicker_ItemSelected;
            participantOnePicker.ItemSearched += ParticipantOnePicker_ItemSearched;
            participantTwoPicker.PickerClosed += ParticipantTwoPicker_PickerClosed;
            participantTwoPicker.ItemSelected += ParticipantTwoPicker_ItemSelected;
            participantTwoPicker.ItemSearched += ParticipantTwoPicker_ItemSearched;
            // Each SelectListItem's Text and Value become a ListData Title and Value, and this one
            // list is handed to both pickers.
            var dataItems = items.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
            participantOnePicker.ItemSource(dataItems);
            participantTwoPicker.ItemSource(dataItems);
            // For example, opening the view with participant one set and participant two empty
            // leaves Add disabled until participant two passes CheckIsPartnerSignup.
            if (participantOneDetail.IsNotNull())
            {
                participantOnePicker.SetItemValue(participantOneDetail);
                ParticipantOneId = participantOneDetail.Value;
                ParticipantOneEligible = true;
                if(!Settings.IsAdministrator)
                participantOnePicker.IsEnabled = false;

            }
            if (participantTwoDetail.IsNotNull())
            {
                participantTwoPicker.SetItemValue(participantTwoDetail);
                ParticipantTwoId = participantTwoDetail.Value;
                ParticipantTwoEligible = true;
            }

            if (ParticipantOneEligible && ParticipantTwoEligible)
            {
                AddButton.IsEnabled = true;
                AddButton.Style = CustomStyles.SaveButtonStyle;
            }
            // Two equal star columns put Add on the left and Close on the right, each taking half
            // the width.
            var buttonRow = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
                        
                    },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 10,
            };
            buttonRow.Children.Add(AddButton, 0, 0);
            buttonRow.Children.Add(CancelButton, 1, 0);
            CancelButton.Clicked += CancelButton_Clicked;
            AddButton.Clicked += AddButton_Clicked;

            #region Final Layout
            MyLabel headerText = new MyLabel
            {
                Style = CustomStyles.WidgetDetailLabelStyle,                
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor= CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),                
                Text = "Add participants"

            };
            var headerLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HeightRequest = CustomStyles.ThinSaveButtonHeight + AddMemberPageStyles.CommonHorizontalPaddingAndMargin,
                MinimumHeightRequest = CustomStyles.ThinSaveButtonHeight + AddMemberPageStyles.CommonHorizontalPaddingAndMargin,
                Children = { headerText }
            };

            var labelStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = AddMemberPageStyles.DefaultThickness,
                Children = {participantOne, participantOnePicker, participantTwo, participantTwoPicker }
            };
            var detailLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { headerLayout,new SeparatorView(), labelStack, buttonRow }
            };
            var contentView = new ContentView { Content = detailLayout, VerticalOptions= LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            CustomFrameBorder frame = new CustomFrameBorder { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Radius = 5, BorderWidth = 1, Content = contentView, BackgroundColor = Color.White, BorderColor = CustomColors.CustomDarkGrayBackgroundHex, Padding = 1 };


            // Only iOS gets a top and bottom margin equal to the common padding; other platforms
            // get zero margin.
            var frameStack = new StackLayout
            {
                Children = { frame },
                Padding = AddMemberPageStyles.CommonHorizontalPaddingAndMargin,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = Device.RuntimePlatform == "iOS" ? new Thickness(0, AddMemberPageStyles.CommonHorizontalPaddingAndMargin, 0, AddMemberPageStyles.CommonHorizontalPaddingAndMargin) : 0
            };


            Content = frameStack;
            #endregion
        }

        /// <summary>
        /// Closes this view by closing the current page's popup. Like every popup call here, it
        /// needs MainPage to be a NavigationPage whose current page is a CustomContentPage, or the
        /// cast throws.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
        }
        /// <summary>
        /// Builds one MakeAvailable request for the pair, then picks one of three outcomes from
        /// CanEditStatus, MemberSignupAmount and the pay gate.
        /// </summary>
        private async void AddButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // MakeRefundOnRemove is always true here, and the pair carries both participant
                // ids in picker order together with SlotId.
                MovePlayers input = new MovePlayers
                {
                    ActionType = "MakeAvailable",
                    Category = ModelData.Category,
                    Id = Settings.CurrentCommunityIdWithoutCollection,
                    GroupPlayId = ModelData.GroupPlayInput.Id,
                    GroupPlayManagerId = ModelData.GroupPlayManagerId,
                    Username = Settings.UserName,
                    GroupPlayDateTime = ModelData.GroupPlayInput.GroupPlayDate.GroupPlayDateTime(ModelData.GroupPlayInput.GroupPlayTime, "dd/MM/yyyy HH:mm"),
                    MakeRefundOnRemove = true,
                    GpType = ModelData.GpType,
                    IsLadderSignup = ModelData.IsLadderSignup,
                    ActivityType = ModelData.ActivityType,
                    DoublesPair = new Pair { Members = new List<string>() { ParticipantOneId, ParticipantTwoId }, Id = SlotId }
                };
                //Check it is paid activity then get amount for both participant
                 if (!ModelData.CanEditStatus)
                {
                    // The server is asked for the pair's lowest signup price only when the user
                    // cannot edit the status, using the signed-up flags from the earlier checks.
                    // Any exception here is swallowed, so the amount set by the partner checks
                    // stays in force.
                    try
                    {
                        GetLowestSignupPriceInput input1 = new GetLowestSignupPriceInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            ActivityId = ModelData.GroupPlayManagerId,
                            MembersId = ParticipantOneId,
                            PartnerId = ParticipantTwoId,
                            IsMemberSignedup = IsMemberSignedUp,
                            IsPartnerSignedup = IsPartnerSignedUp ? true :false
                            
                        };
                        // While the price is fetched, the view is shown again as the page popup,
                        // and the popup is closed once the call returns.
                        GroupPlayServices service = new GroupPlayServices();
                        ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                        var signupPriceloweststatus = await GroupPlayServices.GetLowestSignupPrice(input1);
                        ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                        if (signupPriceloweststatus != null)
                        {
                            // A returned value replaces the amount from the partner checks. If it
                            // cannot be converted to a double, Convert throws and the inner catch
                            // keeps the earlier amount.
                            MemberSignupAmount = Convert.ToDouble(signupPriceloweststatus);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Failed", signupPriceloweststatus, "Cancel");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                //Check if canedit or member signup amount is zero dont display make mayment page else display make payment page
                if (ModelData.CanEditStatus || MemberSignupAmount.IsNull() || MemberSignupAmount.Value == 0)
                {
                    // Direct path, taken when the user can edit the status or nothing is owed,
                    // meaning the amount is null or exactly 0. The view popup is swapped for the
                    // loading view while the request runs.
                    GroupPlayServices service = new GroupPlayServices();
                    string status = "";
                    ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    status = await service.UpdateGroupPlayPlayerAvailable(input);
                    ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                    // Only the exact string "Success" counts; any other status text is shown to
                    // the user as the error message.
                    if (status == "Success")
                    {
                        if (SuccessAction.IsNotNull())
                            SuccessAction.Invoke(this, true);
                    }
                    else
                    {
                        await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Error", status, "Cancel");
                    }

                }
                else if (ModelData.GroupPlayInput.EnablePayGate && MemberSignupAmount.IsNotNull() && MemberSignupAmount.Value > 0)
                {
                    // Payment path, taken only when the pay gate is on and the amount is positive.
                    // The request is passed to MakePayment with extra fields, so that page carries
                    // out the add instead of this handler.
                    MakePaymentModel data = new MakePaymentModel();
                    input.GroupPlayManagerName = ModelData.GroupPlayManagerName;
                    input.EnablePayGate = ModelData.GroupPlayInput.EnablePayGate;
                    // SignupAmount carries the activity's configured amount, while ChargeAmount
                    // below carries MemberSignupAmount, which may be the lower looked-up price.
                    // For example, with an activity amount of 20 and a lookup result of 10,
                    // SignupAmount is 20 and ChargeAmount is 10.
                    input.SignupAmount = ModelData.GroupPlayInput.Amount;
                    // Receives the id of the participant who is not the current member. If the
                    // current member is participant one, participant two's id is used; otherwise
                    // participant one's id is used.
                    input.PaymentMembersCount = Settings.CurrentCommunityCurrentMemberId == ParticipantOneId ?ParticipantTwoId: ParticipantOneId;
                    data.RoutInfo = "GroupPlay";
                    data.MerchantId = ModelData.GroupPlayInput.PaymentRecipientId;
                    data.MerchantName = ModelData.GroupPlayInput.PaymentRecipient;
                    data.StripeKey = ModelData.GroupPlayInput.StripePublishableKey;
                    data.ChargeAmount = MemberSignupAmount.Value;
                    data.CurrentBalance = ModelData.GroupPlayInput.MemberBalanceForMerchant;
                    data.EventName = ModelData.Name;
                    data.EventDate = ModelData.GroupPlayInput.GroupPlayDate.GetValueOrDefault();
                    data.EnableOfflinePayments = ModelData.GroupPlayInput.EnableOfflinePayments;
                    // The push is not awaited, so the handler returns as soon as navigation
                    // starts.
                    _ = Application.Current.MainPage.Navigation.PushAsync(new MakePayment(data, null, input));
                }
                else
                {
                    // Reached when the pay gate is off and the amount is positive, or when the
                    // amount is negative, since neither earlier branch accepts a value below zero.
                    await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Failed", "Online payment is not enabled for this activity.", "Cancel");
                }
            }
            catch (Exception)
            {
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                // Any other failure, including a failed cast or request, closes the current popup
                // and shows a generic error.
                await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Error", "Could not add participants. Please try again.", "Cancel");
            }
        }

        
        #region private method
        /// <summary>
        /// Puts this view back as the page popup when participant one's picker closes; any
        /// exception is ignored.
        /// </summary>
        private void ParticipantOnePicker_PickerClosed(object sender, bool e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Puts this view back as the page popup when participant two's picker closes; any
        /// exception is ignored.
        /// </summary>
        private void ParticipantTwoPicker_PickerClosed(object sender, bool e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A new choice clears the eligibility flag and disables the Add button before the check
        /// runs.
        /// </summary>
        private void ParticipantOnePicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                ParticipantOneId = e.Value;
               
                ParticipantOneEligible = false;
                AddButton.IsEnabled = false;
                AddButton.Style = CustomStyles.CancelButtonStyle;
                // CheckIsPartnerSignup is async void, so it returns at its first await, and the
                // ShowPopup call below runs while the check is still pending. Eligibility is set
                // later, when the check finishes.
                CheckIsPartnerSignup(e.Value);
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Mirrors ParticipantOnePicker_ItemSelected for the second side and runs the same check.
        /// </summary>
        private void ParticipantTwoPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                ParticipantTwoId = e.Value;
                ParticipantTwoEligible = false;
                AddButton.IsEnabled = false;
                AddButton.Style = CustomStyles.CancelButtonStyle;
                CheckIsPartnerSignup(e.Value);
               
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception)
            {
            }
           
        }

        /// <summary>
        /// Asks the server about one chosen member and rejects the choice if it is the logged-on
        /// user or is already paired. Otherwise it records that side's signed-up flag and the base
        /// amount, then runs the eligibility check. The id passed in decides which side is updated,
        /// by matching it against ParticipantOneId and ParticipantTwoId.
        /// </summary>
        public async void CheckIsPartnerSignup(string CurrentMemberId)
            {
            try
            {
                var memberChildIdOfPartner = CurrentMemberId;
                CheckIsMemberSignedUpInput checkMemberSignupInput = new CheckIsMemberSignedUpInput
                {
                    MemberId = memberChildIdOfPartner,
                    CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                    ActivityId = ModelData.GroupPlayManagerId,
                    Username = Settings.UserName
                };

                GroupPlayServices _groupPlayServices = new GroupPlayServices();

                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                var checkMmbersignupResult = await _groupPlayServices.CheckIsPartnerSignedup(checkMemberSignupInput);
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();


                BaseCommunityInput eInput = new BaseCommunityInput();

                // A null result or any status other than "Success" ends with a not-found alert and
                // leaves this side ineligible.
                if (checkMmbersignupResult is not null && checkMmbersignupResult.Status == "Success")
                { 
                    // Both rejections return before any flag changes, so the side stays ineligible
                    // and Add stays disabled until another member is chosen.
                    if(checkMmbersignupResult.MemberId == ModelData.LoggedOnUserId)
                    {
                        await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Failed", "You can not choose yourself as a partner.", "Cancel");
                        return;
                    }
                    if (checkMmbersignupResult.IsMemberPaired)
                    {
                        await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Failed", checkMmbersignupResult.Error, "Cancel");
                        return;
                    }
                    // A member who is already signed up owes nothing, so the amount is cleared
                    // once both participants are. Otherwise the activity's full amount applies
                    // until AddButton_Clicked looks up a lower one.
                    if (CurrentMemberId == ParticipantOneId)
                        IsMemberSignedUp = checkMmbersignupResult.IsMemberSignedUp;
                    // If the same id is in both pickers, this one result sets both flags.
                    if (CurrentMemberId == ParticipantTwoId)
                        IsPartnerSignedUp = checkMmbersignupResult.IsMemberSignedUp;
                    // For example, with participant one preset (flag true) and participant two
                    // reported as not signed up, the amount becomes the activity's Amount. If
                    // participant two is reported as signed up, the amount becomes null, and
                    // nothing is charged unless the lowest-price lookup sets a value.
                    if (IsMemberSignedUp && IsPartnerSignedUp)
                    {
                        MemberSignupAmount = null;
                    }
                    else
                    {
                        MemberSignupAmount = ModelData.GroupPlayInput.Amount;
                        
                    }
                    
                    // The eligibility request targets the member id the server returned, not the
                    // id that was chosen, and it uses the community id both with and without the
                    // collection name.
                    eInput.Id = Settings.CurrentCommunityIdWithoutCollection;
                    eInput.RavenId = Settings.CurrentCommunityId;
                    eInput.InnerId = ModelData.GroupPlayManagerId;
                    eInput.MemberId = checkMmbersignupResult.MemberId;
                    eInput.ActivityType = ActivityType.GroupPlayDiaryForMobile;
                    eInput.Username = checkMmbersignupResult.Username;
                    if (checkMmbersignupResult.MemberId != null)
                    {
                        PartnerMemberId = checkMmbersignupResult.MemberId;
                    }
                    ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    GroupPlayServices _groupPlayServices1 = new GroupPlayServices();
                    var result = await _groupPlayServices1.CheckEligibility_V2(eInput);
                    ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                    // Eligibility data counts as present when the user-data list is non-null or
                    // the group list is non-empty. Otherwise the else branch marks the member
                    // eligible at once.
                    if (result != null && (result.UserDataToDisplayForMobile is not null ||
                        result.AndGroupsAndOrGroups.IsNotNullAndEmpty()))
                    {


                        // An inactive user gets only a toast. UpdateAddButton is not called, so
                        // this side stays ineligible.
                        if (result.UserNotActive == true)
                        {

                            // Alert the Eligibility Message
                            DependencyService.Get<IToastNotification>().ShowMessage("This user is not yet active in your community and may not join this team", false);
                           
                        }
                        else if ((result.UserDataToDisplayForMobile is not null &&
                        result.UserDataToDisplayForMobile.Count > 0) || result.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                        {
                            // Non-empty eligibility data sends the user to the eligibility page,
                            // which receives the current amount. Its Success event later marks the
                            // side eligible through EligibiltyPage_Success.
                            LinkedDataTeamEligibiltyPage linkedDataTeamEligibiltyPage = new LinkedDataTeamEligibiltyPage(ModelData.GroupPlayManagerId, result.MemberId, checkMmbersignupResult.Username, result, checkMmbersignupResult.Membername, "", true, eInput.Id, "", null, false, "", "", ModelData.IsAdminOrOrganiser, ModelData.GpType,MemberSignupAmount);
                            linkedDataTeamEligibiltyPage.Success += EligibiltyPage_Success;
                            await Application.Current.MainPage.Navigation.PushAsync(linkedDataTeamEligibiltyPage);

                        }
                        else
                        {
                            // Reached when the user-data list exists but is empty and there are no
                            // groups. There is nothing to show, so the side is marked eligible.
                            UpdateAddButton(CurrentMemberId);
                            ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                        }
                    }
                    else
                    {
                        // A null result or one with no eligibility data also marks the side
                        // eligible and shows the view again.
                        UpdateAddButton(CurrentMemberId);
                        ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);

                    }
                }
                else
                {
                    await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Failed", "Sorry! data not found", "Cancel");
                }
            }
            catch (Exception)
            {
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                // Any exception closes the current popup and shows an alert; the side keeps the
                // ineligible state set on selection.
                await ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).DisplayAlert("Failed", "Could not check this participant. Please try again.", "Cancel");
            }

            }

        /// <summary>
        /// Handles the eligibility page's Success event. The string it passes is treated as a
        /// member id and matched against the two participant ids.
        /// </summary>
        private void EligibiltyPage_Success(object sender, string e)
        {
            try
            {
                UpdateAddButton(e);
                ( (CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                ShowPopup = true;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only ever turns flags and the button on; turning them off is left to the selection
        /// handlers. An id that matches neither participant changes nothing, and an id equal to
        /// both marks both sides. For example, with side one already eligible, confirming side two
        /// enables Add and switches it to the save style.
        /// </summary>
        private void UpdateAddButton(string id)
        {
            if (id == ParticipantOneId)
                ParticipantOneEligible = true;
            if (id == ParticipantTwoId)
                ParticipantTwoEligible = true;
            if (ParticipantOneEligible && ParticipantTwoEligible)
            {
                AddButton.IsEnabled = true;
                AddButton.Style = CustomStyles.SaveButtonStyle;
            }
        }
        /// <summary>
        /// Replaces participant one's list with server search results for the typed term, limited
        /// to this activity and the "double" search kind. A null or empty result leaves the current
        /// list in place. Focus returns to the picker in both cases, and exceptions are passed to
        /// ExceptionHelper.
        /// </summary>
        private async void ParticipantOnePicker_ItemSearched(object sender, string e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                searchInput input = new searchInput
                {
                    CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                    SearchTerm = e,
                    SearchIn = "double",
                    GroupID = ModelData.GroupPlayManagerId
                };

                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                var result = await CommunityServices.SearchMemberInCommunity(input);
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();

                if (result.IsNotNullAndEmpty())
                {
                    List<ListData> dataItems = new List<ListData>();

                    dataItems = result.Select(x => new ListData
                    {
                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                    participantOnePicker.ItemSource(dataItems);
                }
                participantOnePicker.ForceFoucas();

            }
            catch (Exception ex)
            {

                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Runs the same search as ParticipantOnePicker_ItemSearched, but replaces only participant
        /// two's list.
        /// </summary>
        private async void ParticipantTwoPicker_ItemSearched(object sender, string e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();
                searchInput input = new searchInput
                {
                    CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                    SearchTerm = e,
                    SearchIn = "double",
                    GroupID = ModelData.GroupPlayManagerId
                };

                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                var result = await CommunityServices.SearchMemberInCommunity(input);
                ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ClosePopup();

                if (result.IsNotNullAndEmpty())
                {
                    List<ListData> dataItems = new List<ListData>();

                    dataItems = result.Select(x => new ListData
                    {
                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                    participantTwoPicker.ItemSource(dataItems);
                }
                participantTwoPicker.ForceFoucas();

            }
            catch (Exception ex)
            {

                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion

    }
}
