/*
 * Builds a data-entry form at run time from a community's linked-data field list, collects the
 * user's answers and sends them to the server. The constructor lays out the buttons, and the first
 * OnAppearing calls LoadData. LoadData fetches the fields if none were passed in, then adds one
 * label row and one control per field. It also records each field's starting value in dictionaries
 * keyed by field name, one dictionary per kind of value. The event handlers keep those
 * dictionaries current and show or hide dependent fields through
 * UserDataFieldsDependenciesVisibility, matching views by a ClassId naming scheme.
 * SaveButton_Clicked turns the dictionaries into ListOfFieldsValue, has the server validate it,
 * and then saves the linked data, adds a member or requests membership before navigating away.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
    /// <summary>
    /// Linked data page
    /// </summary>
    /// <seealso cref="CustomContentPage" />
    public class LinkedDataViewPage : CustomContentPage
    {
        #region Private variables
        /// <summary>
        /// The date
        /// </summary>
        private string Date;
        /// <summary>
        /// The month
        /// </summary>
        private string Month;
        /// <summary>
        /// The year
        /// </summary>
        private string Year;
        /// <summary>
        /// The is first time
        /// </summary>
        private bool IsFirstTime = true;
        /// <summary>
        /// The progress loading view
        /// </summary>
        private RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// My header
        /// </summary>
        private HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack);
        /// <summary>
        /// The popupview
        /// </summary>
        private AlertPopupView popupview = new AlertPopupView();
        /// <summary>
        /// The user detail bool field value
        /// </summary>
        private Dictionary<string, bool> UserDetailBoolFieldValue = new Dictionary<string, bool>();
        /// <summary>
        /// The user detail string field value
        /// </summary>
        private Dictionary<string, string> UserDetailStringFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// The user detail date field value
        /// </summary>
        private Dictionary<string, string> UserDetailDateFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// The user detail date field identifier value
        /// </summary>
        private Dictionary<string, string> UserDetailDateFieldIdValue = new Dictionary<string, string>();
        /// <summary>
        /// The user detail location field identifier value
        /// </summary>
        private Dictionary<string, string> UserDetailLocationFieldIdValue = new Dictionary<string, string>();
        /// <summary>
        /// The user detail location data value
        /// </summary>
        private Dictionary<string, string> UserDetailLocationDataValue = new Dictionary<string, string>();
        /// <summary>
        /// Gets the type of the list of fields value.
        /// </summary>
        /// <value>
        /// The type of the list of fields value.
        /// </value>
        public List<SelectListItem> ListOfFieldsValue { get; set; }
        /// <summary>
        /// The user detail time field value
        /// </summary>
        private Dictionary<string, string> UserDetailTimeFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// The user current selected field value
        /// </summary>
        private Dictionary<string, List<String>> UserCurrentSelectedFieldValue = new Dictionary<string, List<String>>();
        /// <summary>
        /// The un editable field count
        /// </summary>
        private int unEditableFieldCount = 0;
        /// <summary>
        /// The fields count
        /// </summary>
        private int fieldsCount = 0;
        /// <summary>
        /// The admin opt out is present
        /// </summary>
        private bool adminOptOutIsPresent = false;
        /// <summary>
        /// The admin opt out value
        /// </summary>
        private bool adminOptOutValue = false;
        /// <summary>
        /// The is location control
        /// </summary>
        private bool IsLocationControl = false;
        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        public string latitude { get; set; }
        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        public string longitude { get; set; }
        /// <summary>
        /// The close linked data modal
        /// </summary>
        private bool CloseLinkedDataModal = false;
        /// <summary>
        /// The user detail linked data
        /// </summary>
        private LinkedDataPartialView UserDetailLinkedData = new LinkedDataPartialView();
        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value>
        /// The country.
        /// </value>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the county.
        /// </summary>
        /// <value>
        /// The county.
        /// </value>
        public string County { get; set; }

        /// <summary>
        /// Gets or sets the borough.
        /// </summary>
        /// <value>
        /// The borough.
        /// </value>
        public string Borough { get; set; }

        /// <summary>
        /// Gets or sets the post code.
        /// </summary>
        /// <value>
        /// The post code.
        /// </value>
        public string PostCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is location first time.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is location first time; otherwise, <c>false</c>.
        /// </value>
        private bool IsLocationFirstTime { get; set; }

        /// <summary>
        /// Gets or sets the current location field.
        /// </summary>
        /// <value>
        /// The current location field.
        /// </value>
        private string CurrentLocationField { get; set; }

        /// <summary>
        /// Gets or sets the community identifier.
        /// </summary>
        private string CommunityId { get; set; }

        /// <summary>
        /// Gets or sets the community code.
        /// </summary>
        private string CommunityCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the page was opened from joining a community.
        /// </summary>
        private bool IsFromJoinCommunity { get; set; }

        /// <summary>
        /// Gets or sets the user data fields.
        /// </summary>
        public List<UserDataFieldForMobile> UserDataForMobile { get; set; }

        /// <summary>
        /// The title lable
        /// </summary>
        public MyLabel TitleLable = new MyLabel
        {
            Style = CustomStyles.MyHeaderLabelStyle,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Start,
            TextColor = CustomColors.CustomBlueHex,
            Text = "Please provide the following information",
            Margin = new Thickness(5, 8, 5, 5)
        };
        /// <summary>
        /// The Back button
        /// </summary>
        private MyButton BackButton = new MyButton
        {
            Text = "Cancel",
            Style = CustomStyles.SaveButtonStyleforTeam,
            FontSize = CustomFonts.H7
        };
        /// <summary>
        /// The save button
        /// </summary>
        private MyButton SaveButton = new MyButton
        {
            Style = CustomStyles.SaveButtonStyleforTeam,
            Text = "Continue",
            FontSize = CustomFonts.H7
        };
        /// <summary>
        /// The button grid
        /// </summary>
        private Grid ButtonGrid = new Grid
        {
            ColumnDefinitions = {
                                new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                            },
            RowSpacing = 10,
            ColumnSpacing = 5,
            Padding = 5
        };
        /// <summary>
        /// The bt previous
        /// </summary>
        private MyButton btnPrevious = new MyButton
        {
            Style = CustomStyles.CancelButtonStyle,
            Text = "Previous"
        };
        /// <summary>
        /// The bt not a participant
        /// </summary>
        private MyButton btnNotAParticipant = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            HorizontalOptions = LayoutOptions.Center,
            Text = "Not a participant",
            ClassId = "adminoptout",
            Padding = new Thickness(40, 0, 40, 0)
        };
        /// <summary>
        /// The btn save and add another
        /// </summary>
        private MyButton btnSaveAndAddAnother = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Save And Add Another"
        };
        /// <summary>
        /// The form content
        /// </summary>
        private Xamarin.Forms.StackLayout FormContent = new StackLayout { Spacing = 0, Padding = new Thickness(5, 5, 5, 0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// The user other details
        /// </summary>
        private Xamarin.Forms.StackLayout UserOtherDetails = new StackLayout { Spacing = 5, Padding = new Thickness(5, 5, 5, 0), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// The admin opt out check BOX sl
        /// </summary>
        private Xamarin.Forms.StackLayout AdminOptOutCheckBoxSL = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// The email behav
        /// </summary>
        public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();
        /// <summary>
        /// The link tap gesture recognizer
        /// </summary>
        private TapGestureRecognizer LinkTapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Flag that identifies if come from add member
        /// </summary>
        private bool IsFromAddMember = false;
        /// <summary>
        /// The add member input
        /// </summary>
        private AddMemberInput addMemberInput = new AddMemberInput();
        #endregion Private variables



        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedDataViewPage" /> class.
        /// </summary>
        /// <param name="_CommunityId">The community identifier.</param>
        /// <param name="_CommunityCode">The community code.</param>
        /// <param name="_UserData">The user data.</param>
        public LinkedDataViewPage(string _CommunityId, string _CommunityCode, LinkedDataPartialView _UserData, AddMemberInput addMemberInput = null, bool _IsFromAddMember = false, bool _IsFromJoinCommunity = false)
        {

            // The passed-in field data is kept as is; when it is null, LoadData fetches it by
            // community code on first appearance. addMemberInput is only read in the add-member
            // branch of SaveButton_Clicked, which reads its CommunityLinkedData, so a caller that
            // sets _IsFromAddMember has to pass it.
            UserDetailLinkedData = _UserData;
            this.addMemberInput = addMemberInput;
            CommunityId = _CommunityId;
            CommunityCode = _CommunityCode;
            IsFromAddMember = _IsFromAddMember;
            IsFromJoinCommunity = _IsFromJoinCommunity;
            // The opt-out container goes first and the field area second. LoadData clears both
            // before each build, so this order holds across reloads.
            FormContent.Children.Add(AdminOptOutCheckBoxSL);
            FormContent.Children.Add(UserOtherDetails);

            // Default layout: a single row, with Cancel in column 0 and Continue in column 1 of
            // the two equal-width columns.
            ButtonGrid.Children.Add(BackButton, 0, 0);
            ButtonGrid.Children.Add(SaveButton, 1, 0);
            // In the add-member flow the grid becomes two rows: Cancel and Save And Add Another on
            // top, Previous and Next below. SaveButton_Clicked tells Next apart from the other
            // buttons by its text, so the text "Next" set here is part of that handler's logic.
            if (IsFromAddMember)
            {
                SaveButton.Text = "Next";
                SaveButton.Style = CustomStyles.SaveButtonStyle;

                BackButton.Text = "Cancel";
                BackButton.Style = CustomStyles.CancelButtonStyle;

                // Clearing removes the row-0 placement made just above, so each button is placed
                // only once in the new arrangement.
                ButtonGrid.Children.Clear();
                ButtonGrid.Children.Add(BackButton, 0, 0);
                ButtonGrid.Children.Add(btnSaveAndAddAnother, 1, 0);
                ButtonGrid.Children.Add(btnPrevious, 0, 1);
                ButtonGrid.Children.Add(SaveButton, 1, 1);
                btnPrevious.Clicked += BtnPrevious_Clicked;
                // Save And Add Another shares the save handler. The handler's text check sends it
                // down the branch that sets AddMemberPage.IsAddNewMember and pops a single page.
                btnSaveAndAddAnother.Clicked += SaveButton_Clicked;
            }

            // One recognizer is shared by every link label that LoadData creates. The handler
            // reads the tapped label's ClassId as the link's URL.
            LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;
            // Cancel pops this page. In the add-member flow it first removes the stack entry just
            // below this page (index Count - 2, so index 2 of a four-page stack), and the user
            // lands two pages back. MainPage is cast to NavigationPage, and that cast throws if
            // the main page is any other type.
            BackButton.Clicked += (sender, e) =>
            {
                if (IsFromAddMember)
                {
                    var pages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                    var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[pages - 2];
                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                }
                Application.Current.MainPage.Navigation.PopAsync();
            };
            // Continue and Not a participant share one handler. Not a participant is recognised
            // inside the handler by its ClassId "adminoptout".
            SaveButton.Clicked += SaveButton_Clicked;
            btnNotAParticipant.Clicked += SaveButton_Clicked;
            // Page body from top to bottom: title, separator, form, separator, buttons. All of it
            // scrolls together below the fixed header.
            StackLayout FormMainContent = new StackLayout
            {
                Children = {
                    TitleLable,
                    new SeparatorView(),
                    FormContent,
                    new SeparatorView(),
                    ButtonGrid,
                },
                BackgroundColor = Color.White
            };
            ScrollView HeaderContent = new ScrollView
            {
                Content = new StackLayout { Children = { FormMainContent }, Spacing = 0, Padding = 0 },
            };
            // PageContent and UpdateContent come from CustomContentPage. No field controls exist
            // yet at this point; LoadData builds them when OnAppearing first runs.
            PageContent = new StackLayout { Children = { MyHeader, HeaderContent }, Spacing = 0 };
            UpdateContent();
        }

        /// <summary>
        /// Handles the Clicked event of the BtnPrevious control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            // Previous only pops this page, without the extra stack removal that Cancel does in
            // the add-member flow. Any navigation exception is passed to ExceptionHelper.
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        #endregion Constructor

        #region Events  
        /// <summary>
        /// Handles the Clicked event of the SaveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public async void SaveButton_Clicked(object sender, EventArgs e)
        {
            // First, an inner try detects the opt-out button. Then, unless every field is
            // read-only, ValidateDate starts a new ListOfFieldsValue that the loops below extend,
            // and the server validates the values. A valid form, or an opt-out, is then saved, or
            // submitted with AddMember in add-member mode. Any exception that escapes these steps
            // ends in the generic error message.
            try
            {
                MyButton button = null;
                try
                {
                    // The sender is matched by ClassId, not by reference, so any MyButton whose
                    // ClassId is "adminoptout" in any letter case triggers the opt-out. The
                    // indexer adds the key when the form has no adminoptout field. The chained
                    // assignment also sets adminOptOutValue, which skips the server validation
                    // step below.
                    button = sender as MyButton;
                    if (button.IsNotNull() && button.ClassId.IsNotNullAndEmpty() && button.ClassId.ToLower().Equals("adminoptout"))
                    {
                        UserDetailBoolFieldValue["adminoptout"] = adminOptOutValue = true;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
                // LoadData sets CloseLinkedDataModal when every field other than adminoptout is
                // read-only. Nothing is sent in that case: the page only opens the community
                // detail page and removes the stack entry just below the top.
                if (CloseLinkedDataModal)
                {
                    await MethodExtensions.OpenCommunityDetailPage(CommunityId);
                    var pages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                    var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[pages - 2];
                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                }
                else
                {
                    // ValidateDate must run first because it replaces ListOfFieldsValue with a new
                    // list holding the date values, and every loop below appends to that list.
                    // Without this step the list would be null on the first tap and would keep
                    // growing on later taps.
                    if (ValidateDate())
                    {
                        // Only checked boxes are sent, each with the value "on"; an unchecked box
                        // adds no entry at all. adminoptout is included here when it is true.
                        foreach (var item in UserDetailBoolFieldValue)
                        {
                            if (item.Value == true)
                            {
                                ListOfFieldsValue.Add(new SelectListItem
                                {
                                    Text = item.Key.ToString(),
                                    Value = "on"
                                });
                            }
                        }
                        // Values from text, number, picker, multi-select, typeahead, location and
                        // label fields are all in this dictionary and are all sent. A null value
                        // is sent as an empty string.
                        foreach (var item in UserDetailStringFieldValue)
                        {
                            ListOfFieldsValue.Add(new SelectListItem
                            {
                                Text = item.Key.ToString(),
                                Value = item.Value == null ? "" : item.Value.ToString()
                            });
                        }
                        try
                        {
                            foreach (var item in UserDetailTimeFieldValue)
                            {
                                // Time values are read from the control at save time, not from the
                                // dictionary. The dictionary only lists which time fields exist.
                                // Only the time entry with this ClassId is taken, so a validation
                                // label shown for the same field is skipped.
                                var control = UserOtherDetails.Children.FirstOrDefault(x => x is CustomTimeEntry && x.ClassId.IsNotNullOrEmpty() && x.ClassId.Equals(item.Key));
                                // When no time entry with that ClassId is found, the field is
                                // still sent with a null value, so every time field appears in the
                                // list. An exception anywhere in this loop is swallowed, and
                                // saving continues with the time entries added before it.
                                if (control.IsNotNull())
                                {
                                    CustomTimeEntry ctrl = (CustomTimeEntry)control;
                                    ListOfFieldsValue.Add(new SelectListItem
                                    {
                                        Text = item.Key,
                                        Value = ctrl.GetTime()
                                    });
                                }
                                else
                                {
                                    ListOfFieldsValue.Add(new SelectListItem
                                    {
                                        Text = item.Key,
                                        Value = null
                                    });
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }


                        // Payload for SaveLinkedData. It uses the same ListOfFieldsValue instance
                        // built above, takes the user name from Settings, and has a fixed view
                        // string and modal flag.
                        LinkedDataPartialView UserData = new LinkedDataPartialView();
                        UserData.Username = RenraRix.Helpers.Settings.UserName;
                        UserData.CommunityCode = CommunityCode;
                        UserData.CurrentViewString = "CommunityDashboardView";
                        UserData.IsModal = true;
                        UserData.ListOfFieldsValue = ListOfFieldsValue;

                        ValidCheckModel validationResult = null;
                        // Server validation runs only when the user has not opted out. With
                        // opt-out set, validationResult stays null, and the condition further down
                        // lets the save go ahead on the opt-out alone.
                        if (adminOptOutValue == false)
                        {
                            List<UserDataFieldForMobile> userDataForMobile = UserDetailLinkedData?.UserDataForMobile;
                            if (userDataForMobile.IsNotNullAndEmpty())
                            {
                                // Each field's UsersValue is replaced by the collected value with
                                // the same name, or by null when none was collected (an unchecked
                                // box, for example). A date field left at its default parts yields
                                // "01/01/0001" from ValidateDate and becomes null here.
                                // SingleOrDefault throws if two collected entries share a name,
                                // and that ends in the outer catch's generic error.
                                userDataForMobile = userDataForMobile.Select(x =>
                                {
                                    x.UsersValue = ListOfFieldsValue.SingleOrDefault(z => z.Text.Equals(x.FieldName)) != null ?
                                                        (ListOfFieldsValue.SingleOrDefault(z => z.Text.Equals(x.FieldName)).Value.Equals("01/01/0001") &&
                                                        x.DataType.ToLower().Equals("date") ? null :
                                                        ListOfFieldsValue.SingleOrDefault(z => z.Text.Equals(x.FieldName)).Value) : null;
                                    return x;
                                }).ToList();
                            }

                            ValidCheckModel validData = new ValidCheckModel
                            {
                                UserDataForMobile = userDataForMobile
                            };
                            // The loading popup is shown around the server check, and
                            // UserServices.ValidateLinkedData receives the fields with their
                            // updated values.
                            ShowPopup(ProgressLoadingView, true);
                            validationResult = await UserServices.ValidateLinkedData(validData);
                            ClosePopup();
                            // A result without field data counts as a failure and shows the
                            // generic error. When the server marks the form invalid, its returned
                            // field list replaces the local one and LoadData(true) rebuilds the
                            // form from it. LoadData shows that list's Validation entries as red
                            // texts, and the user then taps again.
                            if (validationResult != null && validationResult.UserDataForMobile.IsNotNullAndEmpty())
                            {
                                if (validationResult.IsFormValid == false)
                                {
                                    UserDetailLinkedData.UserDataForMobile = validationResult.UserDataForMobile;
                                    UserCurrentSelectedFieldValue.Clear();
                                    LoadData(true);
                                }
                            }
                            else
                            {
                                await MethodExtensions.ErrorMessage(null);
                            }
                        }
                        // Reached after an opt-out, or when the server result has IsFormValid set
                        // to true. An invalid or missing result stops after the handling above.
                        if (adminOptOutValue == true || (validationResult != null && validationResult.IsFormValid == true))
                        {

                            if (IsFromAddMember)
                            {
                                // Add-member branch: the valid lists are replaced by an empty
                                // list, and each field of the member's linked data gets the
                                // collected value with the same name, or null. All is used only to
                                // visit every item; its lambda returns true, so the walk does not
                                // stop early. Unlike the validation step, FirstOrDefault takes the
                                // first match if names repeat.
                                addMemberInput.CommunityLinkedData.ListOfValidLists = new List<ValidLists>();
                                addMemberInput.CommunityLinkedData.UserDataForMobile.All(arg =>
                                {
                                    arg.UsersValue = ListOfFieldsValue.FirstOrDefault(x => x.Text == arg.FieldName)?.Value;
                                    return true;
                                });
                                ShowPopup(ProgressLoadingView, true);
                                // AddMember receives the input together with its own
                                // IsLinkedDataEnable flag. A result with an empty ErrorMessage
                                // counts as success and shows SuccessMsg; a non-empty ErrorMessage
                                // is shown as an error. A null result shows nothing, and the
                                // navigation below still happens.
                                AddMemberInput objMembership = await MemberServices.AddMember(addMemberInput, addMemberInput.IsLinkedDataEnable);
                                ClosePopup();
                                if (objMembership.IsNotNull() && objMembership.ErrorMessage.IsNullOrEmpty())
                                {
                                    await DisplayAlert("Success", objMembership.SuccessMsg, "OK");
                                }
                                else if (objMembership.IsNotNull() && objMembership.ErrorMessage.IsNotNullOrEmpty())
                                {
                                    await MethodExtensions.ErrorMessage(null, objMembership?.ErrorMessage);
                                }
                                // The button's text decides where to go. Next removes the stack
                                // entry just below this page and then pops, ending two pages back.
                                // Any other button (Save And Add Another, or Not a participant)
                                // sets AddMemberPage.IsAddNewMember and pops one page.
                                // RefreshGroupPlayManager is set in both cases.
                                if ((sender as MyButton).Text == "Next")
                                {
                                    var pages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                    var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[pages - 2];
                                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                                }
                                else
                                {
                                    AddMemberPage.IsAddNewMember = true;
                                }
                                MethodExtensions.RefreshGroupPlayManager = true;
                                Application.Current.MainPage.Navigation.PopAsync();
                                return;
                            }
                            // Normal save path. The response is compared case-insensitively with
                            // "success". Any other text shows the generic error, and a null
                            // response throws in ToLower, which also ends in the outer catch's
                            // generic error.
                            UserServices Svc = new UserServices();
                            ShowPopup(ProgressLoadingView, true);
                            String Response = await Svc.SaveLinkedData(UserData);
                            ClosePopup();
                            if (Response.ToLower().Equals("success"))
                            {
                                // When the page was opened while joining a community, a membership
                                // request follows the save. The loading popup is shown on the
                                // navigation page's current page, cast to CustomContentPage.
                                if (IsFromJoinCommunity)
                                {
                                    var membershipRequestInput = new MembershipRequestInput()
                                    {
                                        UserName = Settings.UserName,
                                        CommunityId = CommunityId,
                                        CommunityCode = CommunityCode,
                                        AppFlag = ServiceHelper.AppName,
                                    };
                                    var svc = new MemberServices();
                                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                                    var objMembership = await svc.RequestMembership(membershipRequestInput);
                                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                                    // Only a result whose Message is "success" in any letter case
                                    // counts. If IsRequester is set, the alert with
                                    // MethodExtensions.AwaitingApprovalMessage is shown and this
                                    // page is popped without opening the community. The alert is
                                    // not awaited, so the pop runs while the alert is on screen.
                                    if (objMembership.IsNotNull() && objMembership.Message.ToLower().Equals("success"))
                                    {
                                        if (objMembership.IsRequester)
                                        {
                                            DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
                                            Application.Current.MainPage.Navigation.PopAsync();
                                            return;
                                        }
                                        // Otherwise the communities list is flagged for refresh,
                                        // the community detail page is opened, and the stack entry
                                        // just below the top is removed. Any exception in these
                                        // steps is swallowed.
                                        try
                                        {
                                            MethodExtensions.RefreshMyCommunities = true;
                                            await MethodExtensions.OpenCommunityDetailPage(CommunityId);
                                            var _pages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                            var _page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[_pages - 2];
                                            ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(_page);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        // A null result, or a message other than success, is
                                        // passed to ErrorMessage with the server's message, if
                                        // there is one.
                                        await MethodExtensions.ErrorMessage(null, objMembership?.Message);
                                    }
                                }
                                else
                                {
                                    // Outside the join flow, a successful save opens the community
                                    // detail page and removes the stack entry just below the top.
                                    await MethodExtensions.OpenCommunityDetailPage(CommunityId);
                                    var pages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                                    var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[pages - 2];
                                    ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                                }
                            }

                            else
                            {
                                await MethodExtensions.ErrorMessage(null);
                            }
                        }
                    }
                    else
                    {
                        await DisplayAlert("Warning", "Please select valid date", "Cancel");
                    }

                }
            }
            catch (Exception ex)
            {
                // Every exception not caught further in, including failed server calls and failed
                // navigation casts, ends here in the generic error message. The exception object
                // itself is not passed on.
                await MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Called when the page is displayed.
        /// </summary>
        protected override void OnAppearing()
        {
            // LoadData runs only on the first appearance. Later appearances, such as returning
            // from a link page pushed by LinkTapGestureRecognizer_Tapped, keep the built controls
            // and the collected dictionaries. A rebuild would reset every control to the field's
            // stored UsersValue.
            base.OnAppearing();
            if (IsFirstTime)
            {
                IsFirstTime = false;
                LoadData();
            }
        }

        /// <summary>
        /// Called when when navigation to the current page has ended.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Forces a full garbage collection each time the page goes out of view.
            base.OnDisappearing();
            GC.Collect();
        }
        #endregion Events

        #region Private methods

        /// <summary>
        /// Validates the date.
        /// </summary>
        /// <returns></returns>
        private bool ValidateDate()
        {
            // Rebuilds ListOfFieldsValue from the three stored parts of each date field. The keys
            // FieldName + "/dd", "/mm" and "/yyyy" exist for every field listed in
            // UserDetailDateFieldIdValue, because LoadData adds all four entries together.
            // Example: day "5", month "03" and year "1990" give "05/03/1990".
            ListOfFieldsValue = new List<SelectListItem>();
            foreach (var item in UserDetailDateFieldIdValue)
            {
                string str = "";
                if (UserDetailDateFieldValue[item.Key + "/dd"].IsNullOrEmpty() == false)
                {
                    // Day picker values are unpadded ("1" to "31"), so a single digit gets a
                    // leading zero. Month values need no padding because the month picker's values
                    // are already "01" to "12".
                    if (UserDetailDateFieldValue[item.Key + "/dd"].Length == 1)
                    {
                        str = "0";
                    }
                    str = str + UserDetailDateFieldValue[item.Key + "/dd"] + "/";
                }
                if (UserDetailDateFieldValue[item.Key + "/mm"].IsNullOrEmpty() == false)
                {
                    str = str + UserDetailDateFieldValue[item.Key + "/mm"] + "/";
                }
                // A date is added only when its year part is non-empty; an empty day or month part
                // is simply left out of the string. With the defaults that LoadData stores, the
                // result is "01/01/0001".
                if (UserDetailDateFieldValue[item.Key + "/yyyy"].IsNullOrEmpty() == false)
                {
                    str = str + UserDetailDateFieldValue[item.Key + "/yyyy"];
                    ListOfFieldsValue.Add(new SelectListItem
                    {
                        Text = item.Key,
                        Value = str
                    });
                }
            }
            // The result is true for every input; the method's effect is the rebuilt list.
            return true;
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="IsFromContinue">if set to <c>true</c> [is from continue].</param>
        private async void LoadData(Boolean IsFromContinue = false)
        {
            // Builds the form. If no field data was given, it is fetched by community code behind
            // the loading popup. When there are fields, the counters, flags and value dictionaries
            // are replaced by new ones, so a rebuild after failed validation starts clean, and a
            // label row plus a control is added for each field in list order. With no fields the
            // user is sent to the community detail page; with no data at all the generic error is
            // shown. An exception shows the generic error and leaves the form partly built.
            try
            {
                if (UserDetailLinkedData == null)
                {
                    LinkedDataPartialView UserData = new LinkedDataPartialView
                    {
                        Username = Settings.UserName,
                        CommunityCode = CommunityCode,
                        CurrentViewString = "CommunityDashboardView",
                        IsModal = true
                    };
                    UserServices Svc = new UserServices();
                    ShowPopup(ProgressLoadingView, true);
                    UserDetailLinkedData = await Svc.GetLinkedDatabyCommunityCode(UserData);
                    ClosePopup();
                }
                if (UserDetailLinkedData != null)
                {
                    // Both containers are emptied first, so a rebuild does not stack new rows
                    // below the old ones.
                    AdminOptOutCheckBoxSL.Children.Clear();
                    UserOtherDetails.Children.Clear();
                    if (UserDetailLinkedData.UserDataForMobile != null && UserDetailLinkedData.UserDataForMobile.Count > 0)
                    {
                        unEditableFieldCount = 0;
                        fieldsCount = 0;
                        adminOptOutIsPresent = false;
                        CloseLinkedDataModal = false;
                        UserDetailBoolFieldValue = new Dictionary<string, bool>();
                        UserDetailStringFieldValue = new Dictionary<string, string>();
                        UserDetailDateFieldValue = new Dictionary<string, string>();
                        UserDetailDateFieldIdValue = new Dictionary<string, string>();
                        UserDetailLocationFieldIdValue = new Dictionary<string, string>();
                        UserDetailLocationDataValue = new Dictionary<string, string>();
                        UserDetailTimeFieldValue = new Dictionary<string, string>();

                        foreach (var DataField in UserDetailLinkedData.UserDataForMobile)
                        {
                            // This is rebuilt for every field from all dependent field names
                            // recorded so far, both on the first load and on a reload after a
                            // failed validation. UserCurrentSelectedFieldValue is cleared before that
                            // reload and refilled as each picker restores its value (see the call
                            // to UserDataFieldsDependenciesVisibility). So a dependent field is
                            // shown only if its controlling picker comes earlier in
                            // UserDataForMobile.
                            List<string> DependencyValues = UserCurrentSelectedFieldValue?.SelectMany(x => x.Value).ToList();
                            if (!DataField.CanEdit)
                            {
                                unEditableFieldCount++;
                            }
                            // Label row for the field. UserDataFieldsDependenciesVisibility finds
                            // it by its ClassId, FieldName + "label", and shows or hides it
                            // together with the control (ClassId FieldName) and the separator
                            // (FieldName + "separator"). Fields flagged IsFromDependentSoHide
                            // start hidden.
                            Grid LabelGrid = new Grid
                            {
                                ClassId = DataField.FieldName + "label",
                                IsVisible = !DataField.IsFromDependentSoHide,
                                ColumnDefinitions = {
                                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                                },
                                RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
                                RowSpacing = 0,
                                ColumnSpacing = 5,
                                Padding = 0
                            };
                            // Required fields get " *" appended. Only the plain-label branches use
                            // this text; the link label below uses the raw Label.
                            string labetext = DataField.Label;
                            if (DataField.IsRequired)
                                labetext = labetext + " *";
                            RenraRix.Controls.InnerScrollView ScollView = new RenraRix.Controls.InnerScrollView();
                            StackLayout sl = new StackLayout();
                            // A link label is used only when LabelLink is set and Label contains
                            // both braces. Otherwise the text sits in a horizontal inner scroll
                            // view, so a long label can scroll sideways.
                            if (DataField.LabelLink.IsNotNullAndEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                LinksLabel linklabel = new LinksLabel()
                                {
                                    IsSignleLinkWithCustomText = true,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                };
                                linklabel.Link = DataField.LabelLink;
                                linklabel.LinksText = DataField.Label;
                                sl = new StackLayout
                                {
                                    Spacing = 0,
                                    Padding = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Children = { linklabel }
                                };
                                
                            }
                            else
                            {
                                MyLabel Label = new MyLabel { Text = labetext, Style = CustomStyles.MyLabelStyle };
                                ScollView = new RenraRix.Controls.InnerScrollView
                                {
                                    Content = new StackLayout
                                    {
                                        Spacing = 0,
                                        Padding = 0,
                                        Orientation = StackOrientation.Horizontal,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children = { Label }
                                    },
                                    Orientation = ScrollOrientation.Horizontal
                                };
                            }
                            // The help icon is tinted with the app theme colour, falling back to
                            // the standard blue. Its container is visible only when HelpText is
                            // non-empty. One tap recognizer, added to both the icon and its
                            // container, opens ShowHelpText with this field's text.
                            MyImage HelpIcon = new MyImage
                            {
                                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                                Source = CustomImages.HelpQuestionSource,
                                Aspect = Aspect.AspectFit,
                                HeightRequest = CustomStyles.HeaderButtonSize - 5,
                                WidthRequest = CustomStyles.HeaderButtonSize - 5,
                                VerticalOptions = LayoutOptions.Center
                            };
                            StackLayout QuestionMark = new StackLayout
                            {
                                Padding = 0,
                                Spacing = 0,
                                Children = { HelpIcon },
                                IsVisible = !DataField.HelpText.IsNullOrEmpty(),
                            };
                            var Taptoseeview = new TapGestureRecognizer();
                            Taptoseeview.Tapped += (s, e) => {
                                ShowHelpText(DataField.HelpText);
                            };
                            HelpIcon.GestureRecognizers.Add(Taptoseeview);
                            QuestionMark.GestureRecognizers.Add(Taptoseeview);
                            // The same condition as above picks which label view goes in column 0;
                            // column 1 always holds the help icon.
                            if (DataField.LabelLink.IsNotNullAndEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                LabelGrid.Children.Add(sl, 0, 0);
                            }
                            else
                            {
                                LabelGrid.Children.Add(ScollView, 0, 0);
                            }
                            LabelGrid.Children.Add(QuestionMark, 1, 0);
                            //Text Entry
                            if (DataField.DataType.ToLower().Equals("string") && string.IsNullOrEmpty(DataField.ValidList) == true)
                            {
                                MyEntry UserInput = new MyEntry
                                {
                                    Style = CustomStyles.MyEntryStyle,
                                    Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue,
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    Placeholder = DataField.Label,
                                    IsVisible = !DataField.IsFromDependentSoHide
                                };
                                UserInput.Unfocused += TextBoxLabelEntry_Unfocused;
                                // Dictionary.Add throws if the same FieldName is added to the
                                // string dictionary twice, and that ends in LoadData's catch with
                                // the generic error.
                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                UserOtherDetails.Children.Add(LabelGrid);
                                UserOtherDetails.Children.Add(UserInput);
                                // For a dependent field, visibility is recomputed from the
                                // dependent names recorded so far. The field is shown only if an
                                // earlier picker's current value lists it; the same check follows
                                // every control type below.
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    UserInput.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }
                            //Number Feild
                            if (DataField.DataType.ToLower().Equals("integer") || DataField.DataType.ToLower().Equals("decimal"))
                            {
                                if (string.IsNullOrEmpty(DataField.ValidList) == true)
                                {
                                    MyEntry NumberFeild = new MyEntry
                                    {
                                        Style = CustomStyles.MyEntryStyle,
                                        Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue,
                                        IsEnabled = DataField.CanEdit,
                                        ClassId = DataField.FieldName,
                                        Placeholder = DataField.Label,
                                        Keyboard = Keyboard.Numeric,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };
                                    NumberFeild.textColor = NumberFeild.IsEnabled ? Color.Black : Color.Gray;
                                    NumberFeild.Unfocused += TextBoxLabelEntry_Unfocused;
                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                    UserOtherDetails.Children.Add(LabelGrid);
                                    UserOtherDetails.Children.Add(NumberFeild);
                                    if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                    {
                                        NumberFeild.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                    }
                                }
                            }

                            // Time fields use a CustomTimeEntry. If SetTime cannot take the stored
                            // value, the exception is swallowed and the entry starts without it.
                            if (DataField.DataType.ToLower().Equals("time") && string.IsNullOrEmpty(DataField.ValidList) == true)
                            {
                                CustomTimeEntry TimePickerFeild = new CustomTimeEntry(false)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    IsVisible = !DataField.IsFromDependentSoHide,
                                };
                                try
                                {
                                    if (!string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        TimePickerFeild.SetTime(DataField.UsersValue);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                                UserDetailTimeFieldValue.Add(TimePickerFeild.ClassId, DataField.UsersValue);

                                UserOtherDetails.Children.Add(LabelGrid);
                                UserOtherDetails.Children.Add(TimePickerFeild);
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    TimePickerFeild.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }
                            //Picker
                            if (string.IsNullOrEmpty(DataField.ValidList) == false && DataField.Typeahead == false && DataField.MultiSelect == false)
                            {
                                CustomListPicker Picker = new CustomListPicker(DataField.Label, null, null, true, null, null, false, false, true)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    IsVisible = !DataField.IsFromDependentSoHide
                                };
                                foreach (ValidLists validList in UserDetailLinkedData.ListOfValidLists)
                                {
                                    if (validList.FieldName == DataField.FieldName)
                                    {
                                        List<ListData> Items = new List<ListData>();
                                        ListData Data = new ListData { Title = DataField.Label, Value = "" };
                                        Items.Add(Data);
                                        foreach (string item in validList.ValidList)
                                        {
                                            Items.Add(new ListData { Title = item, Value = item });
                                        }
                                        Picker.ItemSource(Items);
                                        // A stored value is restored as the selection and passed
                                        // to UserDataFieldsDependenciesVisibility, which records
                                        // this picker's dependent field names in
                                        // UserCurrentSelectedFieldValue. Dependent fields built
                                        // later read that record through DependencyValues;
                                        // controls not yet built are not touched here.
                                        // ItemSelected is attached only after this restore.
                                        if (DataField.UsersValue.IsNotNullAndEmpty())
                                        {
                                            ListData itemValue = new ListData { Title = DataField.UsersValue, Value = DataField.UsersValue };
                                            Picker.SetItemValue(itemValue);
                                            UserDataFieldsDependenciesVisibility(Picker.ClassId, itemValue.Value);
                                        }
                                        Picker.ItemSelected += CustomPicker_ItemSelected;
                                        UserOtherDetails.Children.Add(LabelGrid);
                                        UserOtherDetails.Children.Add(Picker);
                                        UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                        if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                        {
                                            Picker.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                        }
                                    }
                                }

                            }

                            //For MultiSelect Control
                            if (DataField.ValidList.IsNotNullAndEmpty() && DataField.Typeahead == false
                                && DataField.MultiSelect == true)
                            {
                                CustomMultiItemListPicker Picker = new CustomMultiItemListPicker
                                (DataField.Label, false, true, "Item(s)", false)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    IsVisible = !DataField.IsFromDependentSoHide
                                };
                                foreach (ValidLists validList in UserDetailLinkedData.ListOfValidLists)
                                {
                                    if (validList.FieldName == DataField.FieldName)
                                    {
                                        List<MultiSelectList> Items = new List<MultiSelectList>();
                                        foreach (string item in validList.ValidList)
                                        {
                                            Items.Add(new MultiSelectList { Title = item, Value = item });
                                        }
                                        if (DataField.UsersValue.IsNotNullAndEmpty())
                                        {
                                            var userValues = DataField.UsersValue.Split(',').ToList();
                                            Items = Items.Select(x =>
                                            {
                                                if (userValues.Any(s => s == x.Title))
                                                {
                                                    x.SelectedImageName = (string)CustomImages.InactiveWizardImageSource;
                                                    x.IsSelected = true;
                                                }
                                                return x;
                                            }).ToList();
                                        }
                                        Picker.ItemSource(Items);
                                        Picker.MultiItemSelected += CustomMultiItemListPicker_ItemsSelected;
                                        UserOtherDetails.Children.Add(LabelGrid);
                                        UserOtherDetails.Children.Add(Picker);
                                        UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                        if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                        {
                                            Picker.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                        }
                                    }
                                }

                            }

                            // Typeahead applies regardless of MultiSelect. Items from every
                            // matching ValidLists entry are gathered, each group led by a label
                            // item with an empty value. Unlike the picker branches, the label row
                            // and control are added even when no entry matches, with an empty item
                            // list. Text and ItemSource are set before LOadControl is called.
                            if (string.IsNullOrEmpty(DataField.ValidList) == false && DataField.Typeahead == true)
                            {
                                List<ListData> Items = new List<ListData>();
                                foreach (ValidLists validList in UserDetailLinkedData.ListOfValidLists)
                                {
                                    if (validList.FieldName == DataField.FieldName)
                                    {
                                        ListData Data = new ListData { Title = DataField.Label, Value = "" };
                                        Items.Add(Data);
                                        foreach (string item in validList.ValidList)
                                        {
                                            Items.Add(new ListData { Title = item, Value = item });
                                        }
                                    }
                                }
                                AutoCompleteTextBox autoComplete = new AutoCompleteTextBox(false)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    ItemSource = Items,
                                    PlaceHolder = DataField.Label,
                                    IsVisible = !DataField.IsFromDependentSoHide

                                };
                                if (DataField.UsersValue.IsNotNullAndEmpty())
                                {
                                    autoComplete.Text = DataField.UsersValue;
                                }
                                autoComplete.LOadControl();
                                autoComplete.FocusChanged += AutoCompleteTextBox_FocusChanged;
                                UserOtherDetails.Children.Add(LabelGrid);
                                UserOtherDetails.Children.Add(autoComplete);
                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    autoComplete.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }

                            // Location fields take an address from a search popup rather than
                            // typed text. Text starts as the placeholder string while the
                            // dictionary starts at "", so the placeholder text itself is not sent.
                            if (DataField.DataType.ToLower().Equals("location"))
                            {
                                IsLocationControl = true;

                                LocationEditor Location = new LocationEditor
                                {
                                    WidthRequest = 200,
                                    Style = CustomStyles.LocationEntryStyle,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Placeholder = CustomStrings.Location_Placeholder,
                                    Text = CustomStrings.Location_Placeholder,
                                    ClassId = DataField.FieldName,
                                    IsEnabled = DataField.CanEdit,
                                    IsVisible = !DataField.IsFromDependentSoHide
                                };

                                // On focus the editor is unfocused at once and the popup is shown
                                // instead. It appears on the navigation page's current page or,
                                // when MainPage is not a NavigationPage, on MainPage itself; both
                                // are cast to CustomContentPage. IsLocationFirstTime and
                                // CurrentLocationField record which editor asked.
                                Location.Focused += (object sender, FocusEventArgs e) =>
                                {
                                    Location.Unfocus();
                                    IsLocationFirstTime = true;
                                    CurrentLocationField = Location.ClassId;
                                    AutoCompleteLocationPopup popup = new AutoCompleteLocationPopup(false)
                                    {
                                        ClassId = DataField.FieldName
                                    };
                                    if (Xamarin.Forms.Application.Current.MainPage.GetType() == typeof(NavigationPage))
                                    {
                                        ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).
                                                ShowPopup(popup, 0, 0, true);
                                    }
                                    else
                                    {
                                        ((CustomContentPage)Xamarin.Forms.Application.Current.MainPage).
                                                ShowPopup(popup, 0, 0, true);
                                    }
                                };

                                // SelectAddressEvent is raised on the type, not on an instance, so
                                // a handler is attached for each location field on every build,
                                // and all of them run for one selection. The IsLocationFirstTime
                                // flag lets only the first one act. That handler finds the editor
                                // by CurrentLocationField rather than its own captured editor, so
                                // the right field is updated whichever handler runs first.
                                AutoCompleteLocationPopup.SelectAddressEvent += (object sender, AddressModel selectedAddress) =>
                                {
                                    if (IsLocationFirstTime)
                                    {
                                        try
                                        {
                                            // Single throws when no LocationEditor has that
                                            // ClassId, or when more than one does. The exception
                                            // is swallowed, but the flag below is still cleared. A
                                            // null address leaves the field unchanged.
                                            LocationEditor SelectedLocation = (LocationEditor)UserOtherDetails.Children.Single(a => a is LocationEditor && a.ClassId.IsNotNullOrEmpty() && a.ClassId.Equals(CurrentLocationField));
                                            if (selectedAddress.IsNotNull())
                                            {
                                                SelectedLocation.Text = selectedAddress.Address;
                                                Location.Unfocus();
                                                UserDetailStringFieldValue[SelectedLocation.ClassId] = selectedAddress.Address;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                        IsLocationFirstTime = false;
                                    }
                                };
                                UserDetailStringFieldValue.Add(DataField.FieldName, "");
                                if (DataField.UsersValue.IsNotNullAndEmpty())
                                {
                                    Location.Text = DataField.UsersValue;
                                    UserDetailStringFieldValue[DataField.FieldName] = DataField.UsersValue;
                                }
                                UserOtherDetails.Children.Add(LabelGrid);
                                UserOtherDetails.Children.Add(Location);
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    Location.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }

                            // Dates use three list pickers in a grid: Year, Month and Day from
                            // left to right, with ClassIds FieldName + "/yyyy", "/mm" and "/dd".
                            // DayPicker_ItemSelected is attached to all three and stores each pick
                            // in UserDetailDateFieldValue under that ClassId.
                            if (DataField.DataType.ToLower().Equals("date"))
                            {
                                List<ListData> Items_Year = new List<ListData>();
                                List<ListData> Items_Month = new List<ListData>();
                                CustomListPicker Picker_Year;
                                CustomListPicker Picker_Month;
                                CustomListPicker Picker_Day;
                                Grid DynamicDateGrid = new Grid();
                                DynamicDateGrid.IsVisible = !DataField.IsFromDependentSoHide;
                                DynamicDateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                DynamicDateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                DynamicDateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                DynamicDateGrid.ColumnSpacing = 2;
                                DynamicDateGrid.RowSpacing = 0;
                                DynamicDateGrid.ClassId = DataField.FieldName;
                                Picker_Day = new CustomListPicker("Day")
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName + "/dd"
                                };
                                Picker_Month = new CustomListPicker("Month")
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName + "/mm"
                                };
                                Picker_Year = new CustomListPicker("Year")
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName + "/yyyy"
                                };
                                Picker_Day.ItemSelected += DayPicker_ItemSelected;
                                Picker_Month.ItemSelected += DayPicker_ItemSelected;
                                Picker_Year.ItemSelected += DayPicker_ItemSelected;
                                DynamicDateGrid.Children.Add(Picker_Year, 0, 0);
                                DynamicDateGrid.Children.Add(Picker_Month, 1, 0);
                                DynamicDateGrid.Children.Add(Picker_Day, 2, 0);
                                Items_Month = new List<ListData>();
                                Items_Month.Clear();
                                string mont = null;
                                // Month titles are the current culture's abbreviated names. The
                                // values are always "01" to "12", so ValidateDate and DaysInMonth
                                // get numbers whatever the display language.
                                DateTimeFormatInfo dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
                                for (int k = 1; k <= 12; k++)
                                {
                                    if (k < 10) mont = "0" + Convert.ToString(k); else mont = Convert.ToString(k);
                                    string monthName = dateTimeFormat.GetAbbreviatedMonthName(k);
                                    Items_Month.Add(new ListData { Title = monthName, Value = mont });
                                }
                                Picker_Month.ItemSource(Items_Month);
                                Items_Year = new List<ListData>();
                                Items_Year.Clear();
                                // Years run downward from the current year plus 15 to the current
                                // year minus 100, newest first: 116 entries.
                                var maxYear = DateTime.Now.Year + 15;
                                var minYear = DateTime.Now.Year - 100;
                                for (int k = maxYear; k >= minYear; k--)
                                {
                                    Items_Year.Add(new ListData { Title = Convert.ToString(k), Value = Convert.ToString(k) });
                                }
                                Picker_Year.ItemSource(Items_Year);
                                // Refills the day list with 1 to count, unpadded, clears the day
                                // selection and resets the stored day to "01". On the first call
                                // below, the date keys are not in the dictionary yet, so only the
                                // list is filled.
                                void SetDayInPicker(int count)
                                {
                                    List<ListData> Items_Day = new List<ListData>();
                                    Items_Day.Clear();
                                    Picker_Day.SetItemValue(null);
                                    if (UserDetailDateFieldValue.ContainsKey(Picker_Day.ClassId))
                                    {
                                        UserDetailDateFieldValue[Picker_Day.ClassId] = "01";
                                    }
                                    for (int day = 1; day <= count; day++)
                                    {
                                        Items_Day.Add(new ListData { Title = Convert.ToString(day), Value = Convert.ToString(day) });
                                    }
                                    Picker_Day.ItemSource(Items_Day);
                                }
                                // The initial fill allows 31 days until a month is chosen.
                                SetDayInPicker(31);
                                // This handler is attached after DayPicker_ItemSelected, so the
                                // new month is stored first; then the day list is rebuilt for that
                                // month and the day goes back to "01". With no year chosen, the
                                // current year is used, so February gets 29 days only when the
                                // current year is a leap year. Conversion errors are swallowed.
                                Picker_Month.ItemSelected += (sender, e) =>
                                {

                                    try
                                    {
                                        if (Picker_Year.SelectedItem.IsNull())
                                        {
                                            SetDayInPicker(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(Picker_Month.SelectedItem.Value)));
                                        }
                                        else
                                        {
                                            SetDayInPicker(DateTime.DaysInMonth(Convert.ToInt32(Picker_Year.SelectedItem.Value), Convert.ToInt32(Picker_Month.SelectedItem.Value)));

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                };
                                // A year change matters only for February, whose length depends on
                                // the year. It then rebuilds the day list (29 days in a leap year,
                                // 28 otherwise) and resets the day to "01". For other months the
                                // chosen day stays.
                                Picker_Year.ItemSelected += (sender, e) =>
                                {
                                    try
                                    {
                                        if (Picker_Month.SelectedItem.IsNotNull())
                                        {
                                            if (Picker_Month.SelectedItem.Value.Equals("02"))
                                            {
                                                SetDayInPicker(DateTime.DaysInMonth(Convert.ToInt32(Picker_Year.SelectedItem.Value), Convert.ToInt32(Picker_Month.SelectedItem.Value)));
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                };
                                UserOtherDetails.Children.Add(LabelGrid);
                                UserOtherDetails.Children.Add(DynamicDateGrid);
                                // The default parts "01", "01" and "0001" make an untouched date
                                // come out as "01/01/0001", which SaveButton_Clicked sends as null
                                // for date fields.
                                UserDetailDateFieldValue.Add(Picker_Day.ClassId, "01");
                                UserDetailDateFieldValue.Add(Picker_Month.ClassId, "01");
                                UserDetailDateFieldValue.Add(Picker_Year.ClassId, "0001");
                                // A stored value equal to one of the three empty forms keeps the
                                // defaults. Otherwise the part before the first space is split on
                                // "/" into day, month and year: "15/03/1990 00:00:00" gives day
                                // "15", month "03", year "1990", and the title of month 3. A value
                                // with fewer than two slashes, or a non-numeric month, throws and
                                // ends in LoadData's catch.
                                if (DataField.UsersValue != "01 Jan 0001" && DataField.UsersValue != "01/01/0001" && DataField.UsersValue != "01/01/0001 00:00:00" && DataField.UsersValue.IsNotNullAndEmpty())
                                {
                                    var dateField = DataField.UsersValue.Split(' ')[0].Split('/');
                                    // Date, Month and Year are class fields, overwritten by each
                                    // date field in turn.
                                    Date = dateField[0];
                                    Month = dateField[1];
                                    Year = dateField[2];
                                    int monthValue = Convert.ToInt32(Month);
                                    DateTimeFormatInfo monthFormat = CultureInfo.CurrentCulture.DateTimeFormat;
                                    Picker_Day.SetItemValue(new ListData { Title = Date, Value = Date });
                                    Picker_Month.SetItemValue(new ListData { Title = monthFormat.GetAbbreviatedMonthName(monthValue), Value = Convert.ToString(Month) });
                                    Picker_Year.SetItemValue(new ListData { Title = Year, Value = Year });
                                    UserDetailDateFieldValue[Picker_Day.ClassId] = Date;
                                    UserDetailDateFieldValue[Picker_Month.ClassId] = Month;
                                    UserDetailDateFieldValue[Picker_Year.ClassId] = Year;
                                }
                                // This entry is what makes ValidateDate include the field; both
                                // its key and its value are FieldName.
                                UserDetailDateFieldIdValue.Add(DataField.FieldName, DataField.FieldName);
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    DynamicDateGrid.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }
                            // A checkbox starts checked only when the stored value is "true" in
                            // any letter case. The checkbox and its label (a link label when
                            // LabelLink is set, otherwise the text with any " *") replace the
                            // label row's content, so that row itself becomes the input.
                            if (DataField.DataType.ToLower().Equals("bool"))
                            {
                                RenraRix.Controls.CheckBox UserInput = new RenraRix.Controls.CheckBox
                                {
                                    Style = CustomStyles.MyCheckBoxStyle,
                                    DefaultText = string.Empty,
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Checked = (DataField.UsersValue.IsNotNullOrEmpty() && DataField.UsersValue.ToLower().Equals("true")) ? true : false
                                };

                                StackLayout checkboxWrapper = new StackLayout
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    VerticalOptions = LayoutOptions.FillAndExpand
                                };

                                Grid checkboxGrid = new Grid
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    ColumnDefinitions = {
                                 new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize + 5, GridUnitType.Absolute) },
                                 new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                             },
                                    Style = CustomStyles.FormGridStyle,
                                    RowSpacing = 5,
                                    ColumnSpacing = 5,
                                    Padding = 0
                                };
                                checkboxGrid.Children.Add(UserInput, 0, 0);
                                if (DataField.LabelLink.IsNotNullAndEmpty())
                                {
                                    LinksLabel linklabel = new LinksLabel()
                                    {
                                        IsSignleLinkWithCustomText = true,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                    };
                                    linklabel.Link = DataField.LabelLink;
                                    linklabel.LinksText = DataField.Label;
                                    checkboxGrid.Children.Add(linklabel, 1, 0);
                                }
                                else
                                {
                                    MyLabel Label = new MyLabel { Text = labetext, Style = CustomStyles.MyLabelStyle };
                                    checkboxGrid.Children.Add(Label, 1, 0);
                                }

                                checkboxWrapper.Children.Add(checkboxGrid);

                                UserInput.CheckedChanged += CheckBoxData_CheckedChanged;
                                // The starting state goes into the dictionary, and
                                // CheckBoxData_CheckedChanged keeps it current.
                                UserDetailBoolFieldValue.Add(DataField.FieldName, UserInput.Checked);
                                LabelGrid.Children.Clear();
                                LabelGrid.Children.Add(checkboxWrapper, 0, 0);
                                LabelGrid.Children.Add(QuestionMark, 1, 0);
                                // The adminoptout field gets no row in the form: its checkbox is
                                // built but not added. Instead the Not a participant button goes
                                // into row 1 of the button grid across both columns, and
                                // adminOptOutValue starts from the stored value.
                                if (DataField.FieldName.ToLower().Equals("adminoptout"))
                                {
                                    adminOptOutIsPresent = true;
                                    adminOptOutValue = UserInput.Checked;
                                    ButtonGrid.Children.Add(btnNotAParticipant, 0, 1);
                                    Grid.SetColumnSpan(btnNotAParticipant, 2);
                                }
                                else
                                {
                                    UserOtherDetails.Children.Add(LabelGrid);
                                }
                                // Here the visibility result is applied to the label row, because
                                // that row holds the checkbox.
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    LabelGrid.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }
                            // Label fields show UsersValue as read-only text below the label row,
                            // and that value is sent back unchanged through the string dictionary.
                            if (DataField.DataType.ToLower().Equals("label"))
                            {
                                MyLabel Label = new MyLabel
                                {
                                    Text = DataField.UsersValue,
                                    Style = CustomStyles.MyLinkedDataLabelStyle,
                                    IsVisible = !DataField.IsFromDependentSoHide,
                                    ClassId = DataField.FieldName
                                };
                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                UserOtherDetails.Children.Add(LabelGrid);
                                UserOtherDetails.Children.Add(Label);
                                if (DataField.IsFromDependentSoHide && DependencyValues.IsNotNull())
                                {
                                    Label.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, DependencyValues, LabelGrid);
                                }
                            }

                            // Each validation entry with DisplayValidationText adds a red message
                            // below the field. The message shares the field's ClassId, so
                            // dependency toggling hides and shows it with the control, and lookups
                            // that need the control itself also filter by type.
                            foreach (var item in DataField.Validation)
                            {
                                if (item.DisplayValidationText)
                                {
                                    MyLabel ValidationLabel = new MyLabel
                                    {
                                        TextColor = CustomColors.CustomRedHex,
                                        Style = CustomStyles.MyLabelStyle,
                                        Text = item.ValidationText,
                                        IsVisible = !DataField.IsFromDependentSoHide,
                                        ClassId = DataField.FieldName
                                    };
                                    UserOtherDetails.Children.Add(ValidationLabel);
                                }
                            }
                            // A separator follows every field except the last one in the list,
                            // with ClassId FieldName + "separator" for dependency toggling; three
                            // fields get two separators.
                            if (UserDetailLinkedData.UserDataForMobile.IndexOf(DataField) != (UserDetailLinkedData.UserDataForMobile.Count - 1))
                            {
                                UserOtherDetails.Children.Add(new SeparatorView
                                {
                                    IsVisible = !DataField.IsFromDependentSoHide,
                                    ClassId = DataField.FieldName + "separator"
                                });
                            }
                        }
                        // fieldsCount leaves out the adminoptout field. Example: five fields
                        // including adminoptout, four of them read-only and adminoptout editable,
                        // gives 4 == 4 and sets CloseLinkedDataModal. If adminoptout itself is
                        // read-only, it counts toward the read-only total but not toward
                        // fieldsCount, so the two no longer match.
                        if (adminOptOutIsPresent)
                        {
                            fieldsCount = UserDetailLinkedData.UserDataForMobile.Count - 1;
                        }
                        else
                        {
                            fieldsCount = UserDetailLinkedData.UserDataForMobile.Count;
                        }
                        if (unEditableFieldCount == fieldsCount)
                        {
                            CloseLinkedDataModal = true;
                        }
                        else
                        {
                            CloseLinkedDataModal = false;
                        }
                        // Links fill a two-column grid row by row: the first goes to column 0, row
                        // 0, the second to column 1, row 0, and the third to column 0, row 1. Each
                        // label keeps its URL in ClassId for LinkTapGestureRecognizer_Tapped.
                        if (UserDetailLinkedData.LinksForMobile != null && UserDetailLinkedData.LinksForMobile.Count > 0)
                        {
                            Grid LinksGrid = new Grid
                            {
                                ColumnDefinitions = {
                                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                                },
                                RowSpacing = 5,
                                ColumnSpacing = 0,
                                Padding = new Thickness(10, 0, 10, 0)
                            };
                            int LinksGridRow = 0;
                            int LinksGridColumn = 0;
                            UserOtherDetails.Children.Add(new SeparatorView());
                            foreach (LinkedDataUrlsForMobile item in UserDetailLinkedData.LinksForMobile)
                            {
                                MyLabelWithUnderLine Link = new MyLabelWithUnderLine
                                {
                                    Text = item.Text,
                                    ClassId = item.Link,
                                    Style = CustomStyles.MyLabelStyle,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand
                                };
                                Link.GestureRecognizers.Add(LinkTapGestureRecognizer);
                                if (LinksGridColumn == 2)
                                {
                                    LinksGridColumn = 0;
                                    LinksGridRow = LinksGridRow + 1;
                                }
                                LinksGrid.Children.Add(Link, LinksGridColumn++, LinksGridRow);
                                // With exactly one link, the label is placed directly into the
                                // form after the separator, and the grid is not added.
                                if (UserDetailLinkedData.LinksForMobile.Count == 1)
                                {
                                    UserOtherDetails.Children.Add(Link);
                                }
                            }
                            if (UserDetailLinkedData.LinksForMobile.Count != 1)
                            {
                                UserOtherDetails.Children.Add(LinksGrid);
                            }
                        }
                    }
                    else
                    {
                        // A field list that is empty gives the form nothing to show, so the
                        // community detail page is opened and the stack entry just below the top
                        // is removed.
                        await MethodExtensions.OpenCommunityDetailPage(CommunityId);
                        var pages = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count;
                        var page = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[pages - 2];
                        ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(page);
                    }
                }
                else
                {
                    // Null data, whether passed in or returned by GetLinkedDatabyCommunityCode,
                    // shows the generic error and leaves the form empty.
                    await MethodExtensions.ErrorMessage(null);
                }
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Users the data fields dependencies visibility.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldValue">The field value.</param>
        private async void UserDataFieldsDependenciesVisibility(string fieldName, string fieldValue)
        {
            // Shows the fields that depend on a picker's new value and hides those that depended
            // on its previous one. Views in UserOtherDetails are found by ClassId: FieldName for
            // controls and validation texts, FieldName + "label" for label rows, FieldName +
            // "separator" for separators. UserCurrentSelectedFieldValue maps each picker to the
            // names it last revealed. Example: if Country lists County for "UK", picking "UK"
            // shows County and records Country → [County]; picking another value later hides
            // County.
            try
            {
                UserDataFieldForMobile DetailLinkedDataField = UserDetailLinkedData.UserDataForMobile.FirstOrDefault(x => x.FieldName == fieldName);
                if (DetailLinkedDataField.IsNotNull() && DetailLinkedDataField.DependentFields.IsNotNullAndEmpty())
                {
                    // Fields not flagged IsFromDependentSoHide always stay visible, even when a
                    // previous value listed them.
                    IEnumerable<UserDataFieldForMobile> UserDataFieldForMobile = UserDetailLinkedData.UserDataForMobile.Where(x => !x.IsFromDependentSoHide);
                    if (UserCurrentSelectedFieldValue.IsNotNullAndEmpty() && UserCurrentSelectedFieldValue.ContainsKey(fieldName))
                    {
                        List<View> CurrentSelectedDependencyControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() &&
                    UserCurrentSelectedFieldValue[fieldName].Any(z => z == x.ClassId)).ToList();
                        List<View> CurrentSelectedDependencyLabelControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() &&
                     UserCurrentSelectedFieldValue[fieldName].Any(z => $"{z}label" == x.ClassId)).ToList();
                        List<View> CurrentSelectedDependencySeparatorControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() &&
                     UserCurrentSelectedFieldValue[fieldName].Any(z => $"{z}separator" == x.ClassId)).ToList();
                        // The three lists are walked with the same index i. The Count checks
                        // prevent an out-of-range access when the label or separator list is
                        // shorter than the control list.
                        for (int i = 0; i < CurrentSelectedDependencyControl.Count; i++)
                        {
                            if (!UserDataFieldForMobile.Any(x => x.FieldName == CurrentSelectedDependencyControl[i].ClassId))
                            {
                                if (CurrentSelectedDependencyControl.IsNotNullOrEmpty() && CurrentSelectedDependencyControl.Count > i)
                                {
                                    CurrentSelectedDependencyControl[i].IsVisible = false;
                                }
                                if (CurrentSelectedDependencyLabelControl.IsNotNullOrEmpty() && CurrentSelectedDependencyLabelControl.Count > i)
                                {
                                    CurrentSelectedDependencyLabelControl[i].IsVisible = false;
                                }
                                if (CurrentSelectedDependencySeparatorControl.IsNotNullOrEmpty() && CurrentSelectedDependencySeparatorControl.Count > i)
                                {
                                    CurrentSelectedDependencySeparatorControl[i].IsVisible = false;
                                }
                            }
                        }
                    }
                    // Only a DependentFields entry whose Value equals the new value and is
                    // non-empty counts. When none matches (the picker's empty placeholder item,
                    // for example), the old fields stay hidden and this picker's old record stays
                    // in UserCurrentSelectedFieldValue.
                    List<string> DependencyFields = DetailLinkedDataField.
                        DependentFields.FirstOrDefault(x => x.Value == fieldValue && x.Value.IsNotNullAndEmpty())?.Fields;
                    if (DependencyFields.IsNotNullAndEmpty())
                    {
                        List<View> CurrentSelectedDependencyControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() &&
                            DependencyFields.Any(z => z == x.ClassId))?.ToList();
                        List<View> CurrentSelectedDependencyLabelControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() &&
                            DependencyFields.Any(z => $"{z}label" == x.ClassId))?.ToList();
                        List<View> CurrentSelectedDependencySeparatorControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() &&
                     DependencyFields.Any(z => $"{z}separator" == x.ClassId))?.ToList();
                        // The names are recorded before they are shown, so the next change of this
                        // picker can find them and hide them again.
                        UserCurrentSelectedFieldValue.AddOrUpdate(fieldName, DependencyFields);
                        for (int i = 0; i < CurrentSelectedDependencyControl.Count; i++)
                        {
                            if (CurrentSelectedDependencyControl.IsNotNullOrEmpty() && CurrentSelectedDependencyControl.Count > i)
                            {
                                CurrentSelectedDependencyControl[i].IsVisible = true;
                            }
                            if (CurrentSelectedDependencyLabelControl.IsNotNullOrEmpty() && CurrentSelectedDependencyLabelControl.Count > i)
                            {
                                CurrentSelectedDependencyLabelControl[i].IsVisible = true;
                            }
                            if (CurrentSelectedDependencySeparatorControl.IsNotNullOrEmpty() && CurrentSelectedDependencySeparatorControl.Count > i)
                            {
                                CurrentSelectedDependencySeparatorControl[i].IsVisible = true;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here shows the generic error. The method is async void, and its
                // callers do not await it.
                await MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Shows the help text.
        /// </summary>
        /// <param name="text">The text.</param>
        private void ShowHelpText(string text)
        {
            // One AlertPopupView instance serves all help texts; its label text is replaced before
            // each show.
            popupview.HelpLabel.Text = text;
            ShowPopup(popupview, 0, 0, true);
        }
        #endregion Private methods

        #region Event Handlers
        /// <summary>
        /// Handles the CheckedChanged event of the CheckBoxData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs{System.Boolean}"/> instance containing the event data.</param>
        void CheckBoxData_CheckedChanged(object sender, EventArgs<bool> e)
        {
            // The dictionary is updated only for checkboxes that LoadData registered. For
            // adminoptout, the value also sets adminOptOutValue and hides the whole field area
            // while checked, showing it again when unchecked.
            RenraRix.Controls.CheckBox ItemValue = (RenraRix.Controls.CheckBox)sender;
            if (UserDetailBoolFieldValue.ContainsKey(ItemValue.ClassId))
                UserDetailBoolFieldValue[ItemValue.ClassId] = ItemValue.Checked;
            if (ItemValue.ClassId.ToLower().Equals("adminoptout"))
            {
                adminOptOutValue = ItemValue.Checked;
                if (ItemValue.Checked == true)
                    UserOtherDetails.IsVisible = false;
                else
                    UserOtherDetails.IsVisible = true;
            }
        }

        /// <summary>
        /// Handles the Unfocused event of the TextBoxLabelEntry control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FocusEventArgs"/> instance containing the event data.</param>
        void TextBoxLabelEntry_Unfocused(object sender, FocusEventArgs e)
        {
            // Text is captured when the entry loses focus, not on each keystroke. An entry whose
            // ClassId was not registered is ignored.
            MyEntry view = (MyEntry)sender;
            if (UserDetailStringFieldValue.ContainsKey(view.ClassId))
                UserDetailStringFieldValue[view.ClassId] = view.Text;
        }

        /// <summary>
        /// Handles the ItemSelected event of the CustomPicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ListData"/> instance containing the event data.</param>
        void CustomPicker_ItemSelected(object sender, ListData e)
        {
            // The picked value ("" for the placeholder item) is stored and then used to update
            // dependent-field visibility. A picker whose ClassId is not in the dictionary is
            // ignored.
            CustomListPicker view = (CustomListPicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(view.ClassId))
            {
                UserDetailStringFieldValue[view.ClassId] = e.Value;
                UserDataFieldsDependenciesVisibility(view.ClassId, e.Value);
            }
        }

        /// <summary>
        /// Handles the ItemSelected event of the DayPicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ListData"/> instance containing the event data.</param>
        void DayPicker_ItemSelected(object sender, ListData e)
        {
            // Stores the pick of any date part picker under its ClassId (FieldName + "/mm", for
            // example), adding the key if it is missing. Exceptions are swallowed.
            try
            {
                CustomListPicker DayPicker = (CustomListPicker)sender;
                if (UserDetailDateFieldValue.ContainsKey(DayPicker.ClassId))
                {
                    UserDetailDateFieldValue[DayPicker.ClassId] = e.Value;
                }
                else
                {
                    UserDetailDateFieldValue.Add(DayPicker.ClassId, e.Value);
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Handles the TimeChanged event of the TimePickerFeild control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TimeSpan"/> instance containing the event data.</param>
        void TimePickerFeild_TimeChanged(object sender, TimeSpan e)
        {
            // Stores the time as TimeSpan.ToString() in the string dictionary, adding the key if
            // it is missing: 9:30 becomes "09:30:00". A sender that is not a CustomTimePicker
            // makes the cast throw.
            CustomTimePicker TimePickerFeild = (CustomTimePicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(TimePickerFeild.ClassId))
            {
                UserDetailStringFieldValue[TimePickerFeild.ClassId] = e.ToString();
            }
            else
            {
                UserDetailStringFieldValue.Add(TimePickerFeild.ClassId, e.ToString());
            }
        }

        /// <summary>
        /// Handles the Tapped event of the LinkTapGestureRecognizer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The underlined label's ClassId holds the link's URL, and a HyperinkURLView is pushed
            // for it; navigation exceptions are swallowed. Because OnAppearing builds the form
            // only once, returning from that page keeps what the user entered.
            MyLabelWithUnderLine view = (MyLabelWithUnderLine)sender;
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(view.ClassId));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles the FocusChanged event of the AutoCompleteTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="string"/> instance containing the event data.</param>
        void AutoCompleteTextBox_FocusChanged(object sender, string e)
        {
            // The sender is cast to ListView and its ClassId is used as the field key. The string
            // argument is stored as the value, and the key is added if it is missing.
            ListView view = (ListView)sender;
            if (UserDetailStringFieldValue.ContainsKey(view.ClassId))
            {
                UserDetailStringFieldValue[view.ClassId] = e;
            }
            else
            {
                UserDetailStringFieldValue.Add(view.ClassId, e);
            }
        }

        /// <summary>
        /// Handles the ItemsSelected event of the CustomMultiItemListPicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="List{System.String}"/> instance containing the event data.</param>
        void CustomMultiItemListPicker_ItemsSelected(object sender, List<string> e)
        {
            try
            {
                // Selected items are joined with commas: ["Red", "Blue"] gives "Red,Blue", the
                // same format LoadData splits to restore selections. An empty selection gives "".
                // Exceptions are swallowed.
                CustomMultiItemListPicker CustomMultiItemListPicker = (CustomMultiItemListPicker)sender;
                String SelectedList = string.Join(",", e);
                if (UserDetailStringFieldValue.ContainsKey(CustomMultiItemListPicker.ClassId))
                {
                    UserDetailStringFieldValue[CustomMultiItemListPicker.ClassId] = SelectedList;
                }
                else
                {
                    UserDetailStringFieldValue.Add(CustomMultiItemListPicker.ClassId, SelectedList);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows the dependant field first time.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="dependantFields">The dependant fields.</param>
        /// <param name="labelGrid">The label grid.</param>
        /// <returns></returns>
        private bool ShowDependantFieldFirstTime(string fieldName, List<string> dependantFields, Grid labelGrid)
        {
            // Returns true and shows the label row when fieldName is among the names revealed so
            // far; otherwise returns false and leaves the label row unchanged. Only the label row
            // and the caller's control change. The field's separator and validation texts keep the
            // hidden state they were created with.
            try
            {
                if (dependantFields.IsNotNullAndEmpty() && dependantFields.Any(x => x == fieldName))
                {
                    labelGrid.IsVisible = true;
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        #endregion Event Handlers

    }
}
