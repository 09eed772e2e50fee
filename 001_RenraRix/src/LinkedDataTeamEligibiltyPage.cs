/*
 * Builds an eligibility form at run time from the field descriptions in a
 * LinkedDataPartialViewForLinkedData, collects the answers, and then, depending on the button
 * pressed, checks eligibility, applies or adds a member to a team, joins a signup or group play,
 * or adds a member from the admin or export screens. OnAppearing calls LoadData once to render the
 * fields, and each control's event handler writes its value into per-type dictionaries keyed by
 * field name. CheckEligibility_Clicked first calls ValidateDate, which replaces ListOfFieldsValue
 * with a fresh list holding the date answers, then appends the bool, string and time answers and
 * branches on the button's ClassId. The join branch runs through SaveLinkedData and JoinGroupPlay,
 * which decide between membership, payment, challenge and plain availability screens. After a
 * server response the code moves between pages by inspecting the page just below this one on the
 * navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Activities.Events.SubView;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Uses ShowPopup, ClosePopup, PageContent and UpdateContent from its CustomContentPage base.
    /// All rendered field controls live in UserOtherDetails, except an "adminoptout" checkbox,
    /// which goes into AdminOptOutCheckBoxSL.
    /// </summary>
    public class LinkedDataTeamEligibiltyPage : CustomContentPage
    {
        /// <summary>
        /// Plain delegate field rather than an event. It is invoked only on the Super group play
        /// join path with OnlyForSave set, and it receives the member id whose data was saved.
        /// </summary>
        public EventHandler<string> Success;
        /// <summary>
        /// The name/value list sent to the server on submit. ValidateDate replaces it with a new
        /// list on every click. The rest of the click handler and SaveLinkedData then only append
        /// to it, so later entries can repeat keys such as CommunityId.
        /// </summary>
        public List<SelectListItem> ListOfFieldsValue { get; set; }
        /// <summary>
        /// One shared loading overlay, shown with ShowPopup before each service call and closed
        /// with ClosePopup after it.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Lets OnAppearing render the form only once. LoadData also reads it: while it is still
        /// true, fields revealed by dependencies are restored. Because OnAppearing clears it right
        /// after starting the async LoadData, it is still true inside the field loop only when
        /// LoadData reaches the loop without awaiting, that is, when data was passed in.
        /// </summary>
        bool IsFirstTime = true;
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack);
        AlertPopupView popupview = new AlertPopupView();
        /// <summary>
        /// Scratch holders for the day, month and year parts that LoadData parses out of a stored
        /// date value before preselecting the three date pickers.
        /// </summary>
        string Date, Month, Year;
        public string latitude { set; get; }
        public string longitude { set; get; }
        public string Country { get; set; }
        public string County { get; set; }
        public string Borough { get; set; }
        public string PostCode { get; set; }

        #region Dynamic Controls Dictionaries
        /// <summary>
        /// Checkbox answers keyed by field name. On submit they are encoded as "on" for checked and
        /// "false" for unchecked.
        /// </summary>
        Dictionary<string, bool> UserDetailBoolFieldValue = new Dictionary<string, bool>();
        /// <summary>
        /// Answers for text, numeric, single and multi-select list, typeahead, location and label
        /// fields, keyed by field name. Multi-select values are stored comma-joined. A null value
        /// is submitted as an empty string.
        /// </summary>
        Dictionary<string, string> UserDetailStringFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Date parts keyed as FieldName + "/dd", "/mm" and "/yyyy". LoadData seeds all three keys
        /// together, so ValidateDate can index them directly without a KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Registry of rendered date fields, with the field name as both key and value.
        /// ValidateDate walks these keys to assemble each date string.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldIdValue = new Dictionary<string, string>();
        Dictionary<string, string> UserDetailLocationFieldIdValue = new Dictionary<string, string>();
        /// <summary>
        /// Registers time fields by name. On submit only the keys are used: the value is read from
        /// the matching CustomTimeEntry control, not from this dictionary.
        /// </summary>
        Dictionary<string, string> UserDetailTimeFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Maps a list picker's field name to the dependent field names its current selection has
        /// revealed. UserDataFieldsDependenciesVisibility uses it to hide them again when the
        /// selection changes. LoadData flattens it so that revealed fields stay visible after a
        /// re-render.
        /// </summary>
        Dictionary<string, List<string>> UserCurrentSelectedFieldValue = new Dictionary<string, List<string>>();
        int unEditableFieldCount = 0, fieldsCount = 0;
        /// <summary>
        /// Set by LoadData when an "adminoptout" checkbox is rendered, together with that
        /// checkbox's initial state.
        /// </summary>
        bool adminOptOutIsPresent = false, adminOptOutValue = false;
        bool IsLocationControl;
        /// <summary>
        /// Gate for the static address-selected handlers. It is set when a location editor opens
        /// the popup and cleared by the first handler that runs, so later subscribed handlers skip
        /// the same selection.
        /// </summary>
        bool IsLocationFirstTime { set; get; }
        /// <summary>
        /// ClassId of the location editor that opened the address popup. The selection handler uses
        /// it to find which editor receives the chosen address.
        /// </summary>
        string CurrentLocationField { set; get; }
        bool CloseLinkedDataModal = false;
        /// <summary>
        /// Sent as MovePlayers.ActionType in JoinGroupPlay. The "You're signed up" confirmation
        /// appears only when it equals "MakeAvailable". The constructor replaces this default only
        /// with a non-empty argument.
        /// </summary>
        string GroupPlayAction = "MakeAvailable";
        #endregion
        /// <summary>
        /// Holds a team id on the team flows and a group play manager id on the signup flows.
        /// PartnerMemberId is the second member of a Super (doubles) pair.
        /// </summary>
        string TeamOrGroupPlayManagerId, PartnerMemberId;
        string MemberId { get; set; }
        string EmailId { get; set; }
        /// <summary>
        /// The form description currently rendered. It is replaced by LoadData and refreshed from
        /// the server's eligibility result before each re-render.
        /// </summary>
        LinkedDataPartialViewForLinkedData UserDetailLinkedData = new LinkedDataPartialViewForLinkedData();
        string playerName, categoryId, teamTypeId;
        bool IsFromSignups { get; set; }
        string CommunityId { get; set; }
        bool IsFromEvent { get; set; }
        string EventId { get; set; }
        /// <summary>
        /// Date of the group play session being joined. JoinGroupPlay formats it as "yyyy-MM-dd
        /// HH:mm" and uses the current time when it is null.
        /// </summary>
        DateTime? GroupPlayDate { get; set; }
        public MyLabel TitleLable, playerNameLable;
        Grid grdSaveMemberBottomButton;
        MyButton BackButton, CheckEligibility, ApplyForTeamButton, JoinButtonForSignups, AddToTeamButton;
        MyLabel AlreadyAppliedNote;
        StackLayout AlreadyAppliedNoteSL;
        Grid ButtonGrid, ApplyForTeamButtonGrid;
        StackLayout FormContent;
        StackLayout UserOtherDetails, slGroupDetail, AdminOptOutCheckBoxSL;
        TapGestureRecognizer LinkTapGestureRecognizer = new TapGestureRecognizer();
        public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();
        /// <summary>
        /// When non-null, JoinGroupPlay takes the membership purchase path instead of posting group
        /// play availability.
        /// </summary>
        MembershipData membershipData = new MembershipData();
        /// <summary>
        /// Controls whether field controls are editable and whether Apply or Join can be enabled
        /// after a valid check.
        /// </summary>
        bool IsAdminOrOrganizer { get; set; }
        GpType GPType { get; set; }
        /// <summary>
        /// AdminDashboardView and ExportView switch the page to the Previous/Next/Save And Add
        /// Another/Cancel button set. Each mode saves through a different service.
        /// </summary>
        AddMemberType addMemberType = AddMemberType.None;
        AddMemberInput addMemberInput = new AddMemberInput();
        double? MemberSignupAmount { get; set; }
        EventCategoryTeamSubViewModel eventCategoryTeamSubViewModel = new EventCategoryTeamSubViewModel();
        EventCompetitionPaymentModel eventCompetitionPaymentModel = new EventCompetitionPaymentModel();
        MultipleTeamConfirmPopupModel multipleTeamConfirmPopupModel = new MultipleTeamConfirmPopupModel();
        /// <summary>
        /// In a Super join, true means save the linked data, raise Success and close the page,
        /// without joining.
        /// </summary>
        bool OnlyForSave { set; get; }
        MultipleTeamConfirmPopup TeamConfirmPopup = new MultipleTeamConfirmPopup();
        /// <summary>
        /// Holds the linked-data input from an event apply that the server answered with "saved".
        /// TeamConfirmPopup_Success later passes it to the payment page for a multiple-team entry.
        /// </summary>
        LinkedDataPartialView LinkedDataPartialViewInputForMultipleTeamEntry;
        /// <summary>
        /// Tells the Super pricing request whether the partner is already signed up, and whether
        /// the partner's id is added to PaymentMembersCount.
        /// </summary>
        bool IsPartnerSignedup { get; set; }
        /// <summary>
        /// Copies the arguments into fields and builds the fixed layout. All four action buttons
        /// and both Next-style buttons go to CheckEligibility_Clicked. _data must be non-null here
        /// because its IsTeamAdmin is read while the button grid is arranged. When IsFromEvent is
        /// true, _eventCategoryTeamSubViewModel must also be non-null, because the apply path reads
        /// its Flag.
        /// </summary>
        public LinkedDataTeamEligibiltyPage(string _TeamOrGroupPlayManagerId, string _MemberId, string _EmailId, LinkedDataPartialViewForLinkedData _data, string _playername, string _categoryId, bool _isFromSignups = false, string _CommunityId = "",
            string _GroupPlayAction = "", MembershipData _membershipData = null, bool isFromEvent = false, string eventId = "", string _teamTypeId = "", bool _IsAdminOrOrganizer = true, GpType gpType = GpType.Normal, double? _MemberSignupAmount = 0, bool _onlyForSave = false, DateTime? groupPlayDate = null, string partnerMemberId = "", bool _IsPartnerSignedup = false,
            AddMemberInput model = null, AddMemberType addMemberType = AddMemberType.None, EventCategoryTeamSubViewModel _eventCategoryTeamSubViewModel = null, EventCompetitionPaymentModel _eventCompetitionPaymentModel = null, MultipleTeamConfirmPopupModel _multipleTeamConfirmPopupModel = null)
        {
            TeamOrGroupPlayManagerId = _TeamOrGroupPlayManagerId;
            MemberId = _MemberId;
            PartnerMemberId = partnerMemberId;
            IsPartnerSignedup = _IsPartnerSignedup;
            EmailId = _EmailId;
            UserDetailLinkedData = _data;
            playerName = _playername;
            categoryId = _categoryId;
            teamTypeId = _teamTypeId;
            IsFromSignups = _isFromSignups;
            IsFromEvent = isFromEvent;
            CommunityId = _CommunityId;
            membershipData = _membershipData;
            IsAdminOrOrganizer = _IsAdminOrOrganizer;
            GPType = gpType;
            MemberSignupAmount = _MemberSignupAmount;
            OnlyForSave = _onlyForSave;
            EventId = eventId;
            GroupPlayDate = groupPlayDate;
            eventCategoryTeamSubViewModel = _eventCategoryTeamSubViewModel;
            eventCompetitionPaymentModel = _eventCompetitionPaymentModel;
            multipleTeamConfirmPopupModel = _multipleTeamConfirmPopupModel;

            this.addMemberInput = model;
            this.addMemberType = addMemberType;

            // An empty or null action leaves the "MakeAvailable" default in place.
            if (_GroupPlayAction.IsNotNullOrEmpty())
            {
                GroupPlayAction = _GroupPlayAction;
            }

            TitleLable = new MyLabel()
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                TextColor = CustomColors.CustomBlueHex,
                Text = "Please fill out the following",
                Margin = new Thickness(5, 8, 5, 5),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
            };

            playerNameLable = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = 2
            };

            BackButton = new MyButton
            {
                Text = "Cancel",
                Style = CustomStyles.SaveButtonStyleforTeam,
                BackgroundColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                TextColor = Color.White,
                FontSize = CustomFonts.H7,
            };

            // Starts disabled. OnAppearing enables it for admins or organizers, or when the member
            // on the page is the signed-in member.
            CheckEligibility = new MyButton
            {
                Style = CustomStyles.SaveButtonStyleforTeam,
                Text = "Check Eligibility",
                FontSize = CustomFonts.H7,
                IsEnabled = false
            };

            // The ClassId strings "apply", "join" and "addtoteam" are what
            // CheckEligibility_Clicked compares to pick a branch. Renaming one without updating
            // those comparisons sends that button into the plain eligibility-check branch.
            ApplyForTeamButton = new MyButton
            {
                Text = "Apply",
                Style = CustomStyles.SaveButtonStyleforTeam,
                FontSize = CustomFonts.H7,
                BorderColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                TextColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                IsEnabled = false,
                ClassId = "apply"
            };

            JoinButtonForSignups = new MyButton
            {
                Text = "Join",
                Style = CustomStyles.SaveButtonStyleforTeam,
                FontSize = CustomFonts.H7,
                BorderColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                TextColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                IsEnabled = false,
                ClassId = "join"
            };

            // Added to the layout only for community administrators or team admins outside the
            // signup flow. It shares the apply submission but adds an IsAddToTeamButton flag.
            AddToTeamButton = new MyButton
            {
                Text = "Add To Team",
                Style = CustomStyles.AddToTeamButtonStyle,
                FontSize = CustomFonts.H7,
                BorderColor = CustomColors.CustomOrangeGoldenHex,
                TextColor = Color.White,
                ClassId = "addtoteam"
            };

            AlreadyAppliedNote = new MyLabel()
            {
                Text = "Applied for team",
                Style = CustomStyles.MyLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center
            };

            AlreadyAppliedNoteSL = new StackLayout()
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };

            // Two equal columns: Cancel on the left, Check Eligibility on the right.
            ButtonGrid = new Grid()
            {
                ColumnDefinitions =
                {
                new ColumnDefinition{ Width=new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition{ Width=new GridLength(1, GridUnitType.Star)},
            },
                RowSpacing = 0,
                ColumnSpacing = 5,
                Padding = 5
            };

            // Starts with one column. A second column is added below only when the Add To Team
            // button is shown beside Apply.
            ApplyForTeamButtonGrid = new Grid()
            {
                ColumnDefinitions =
                {
                new ColumnDefinition{ Width=new GridLength(1, GridUnitType.Star)},
            },
                RowSpacing = 0,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 0, 5, 5)
            };

            FormContent = new StackLayout()
            {
                Padding = 5,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };

            UserOtherDetails = new StackLayout
            {
                Padding = 5,
                Spacing = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            slGroupDetail = new StackLayout
            {
                Padding = new Thickness(5, 0, 5, 5),
                Spacing = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };

            AdminOptOutCheckBoxSL = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // AdminOptOutCheckBoxSL sits above UserOtherDetails. Ticking the opt-out box hides
            // UserOtherDetails, while the box itself stays visible so it can be unticked.
            FormContent.Children.Add(AdminOptOutCheckBoxSL);
            FormContent.Children.Add(UserOtherDetails);

            ButtonGrid.Children.Add(BackButton, 0, 0);
            ButtonGrid.Children.Add(CheckEligibility, 1, 0);

            AlreadyAppliedNoteSL.Children.Add(AlreadyAppliedNote);

            // Signups get the Join button and every other flow gets Apply. Both sit in the first
            // column of the same grid.
            if (IsFromSignups)
            {
                ApplyForTeamButtonGrid.Children.Add(JoinButtonForSignups, 0, 0);
            }
            else
            {
                ApplyForTeamButtonGrid.Children.Add(ApplyForTeamButton, 0, 0);
            }

            // Admins outside signups get Apply and Add To Team side by side. Everyone else gets a
            // single centered button with a fixed width request.
            if ((Helpers.Settings.IsAdministrator || UserDetailLinkedData.IsTeamAdmin) && !IsFromSignups)
            {
                ApplyForTeamButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                ApplyForTeamButtonGrid.Children.Add(AddToTeamButton, 1, 0);
            }
            else
            {
                ApplyForTeamButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
                JoinButtonForSignups.HorizontalOptions = LayoutOptions.CenterAndExpand;

                // Tablets get a wider button than phones: if AddToTeamButtonWidth were 100, the
                // width would be 270 on a tablet and 220 on a phone. For non-administrators the
                // SizeChanged handler below replaces these widths anyway.
                if (Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet)
                {
                    ApplyForTeamButton.WidthRequest = CustomStyles.AddToTeamButtonWidth + 170;
                    ApplyForTeamButton.MinimumWidthRequest = CustomStyles.AddToTeamButtonWidth + 170;
                    JoinButtonForSignups.WidthRequest = CustomStyles.AddToTeamButtonWidth + 170;
                    JoinButtonForSignups.MinimumWidthRequest = CustomStyles.AddToTeamButtonWidth + 170;
                }
                else
                {
                    ApplyForTeamButton.WidthRequest = CustomStyles.AddToTeamButtonWidth + 120;
                    ApplyForTeamButton.MinimumWidthRequest = CustomStyles.AddToTeamButtonWidth + 120;
                    JoinButtonForSignups.WidthRequest = CustomStyles.AddToTeamButtonWidth + 120;
                    JoinButtonForSignups.MinimumWidthRequest = CustomStyles.AddToTeamButtonWidth + 120;
                }
            }

            BackButton.Clicked += BackButton_Clicked;
            // The bottom Cancel uses the same handler as the top one, so in admin dashboard mode
            // it also raises the add-new-member flag.
            var btnCancel = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel"
            };
            btnCancel.Clicked += BackButton_Clicked;

            // ClassId "Next" sends this button through the eligibility-check branch into the
            // add-member save. On success, the page below is removed from the stack before this
            // page closes.
            var btnSaveBottom = new MyButton()
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Next",
                ClassId = "Next"
            };
            btnSaveBottom.Clicked += CheckEligibility_Clicked;

            var btnPreviousBottom = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Previous"
            };
            btnPreviousBottom.Clicked += BtnPrevious_Clicked;

            // "Save And Add Another" saves like Next, but sets AddMemberPage.IsAddNewMember and
            // leaves the page below in place, so the user returns to it.
            var btnSaveAndAddAnotherBottom = new MyButton()
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Save And Add Another",
                ClassId = "Save And Add Another"
            };
            btnSaveAndAddAnotherBottom.Clicked += CheckEligibility_Clicked;

            // A 2x2 grid: Previous and Save And Add Another on top, Cancel and Next below. It
            // stays hidden unless the add-member modes turn it on.
            grdSaveMemberBottomButton = new Grid
            {
                Margin = 5,
                Padding = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                ColumnSpacing = 10,
                RowSpacing = 10,
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
                RowDefinitions =
            {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
            },
                IsVisible = false
            };

            grdSaveMemberBottomButton.Children.Add(btnPreviousBottom, 0, 0);
            grdSaveMemberBottomButton.Children.Add(btnSaveAndAddAnotherBottom, 1, 0);
            grdSaveMemberBottomButton.Children.Add(btnCancel, 0, 1);
            grdSaveMemberBottomButton.Children.Add(btnSaveBottom, 1, 1);

            // In the two add-member modes, the Apply/Join and Cancel/Check grids are hidden and
            // the bottom grid is shown instead.
            if (AddMemberType.AdminDashboardView == addMemberType || AddMemberType.ExportView == addMemberType)
            {
                ApplyForTeamButtonGrid.IsVisible = false;
                ButtonGrid.IsVisible = false;
                grdSaveMemberBottomButton.IsVisible = true;
            }

            // All action buttons share one handler. CheckEligibility has no ClassId, so it falls
            // through to the plain eligibility check.
            CheckEligibility.Clicked += CheckEligibility_Clicked;
            ApplyForTeamButton.Clicked += CheckEligibility_Clicked;
            AddToTeamButton.Clicked += CheckEligibility_Clicked;
            JoinButtonForSignups.Clicked += CheckEligibility_Clicked;
            LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;
            TeamConfirmPopup.Success += TeamConfirmPopup_Success;

            playerNameLable.Text = playerName;



            // Vertical order of the page: title, player name, group list (visible only when the
            // member lacks required groups), form, button rows, and the "Applied for team" note.
            var scrollerContent = new StackLayout
            {
                Children =
                {
                TitleLable,
                new SeparatorView(),
                playerNameLable,
                new SeparatorView(),
                slGroupDetail,
                FormContent,
                ButtonGrid,
                ApplyForTeamButtonGrid,
                grdSaveMemberBottomButton,
                AlreadyAppliedNoteSL
                },
                BackgroundColor = Color.White,
            };

            var scroller = new ScrollView
            {
                Content = new StackLayout
                {
                Children =
                {
                    scrollerContent
                },
                Spacing = 0,
                Padding = 0,
                BackgroundColor = Color.White
                },
            };

            PageContent = new StackLayout
            {
                Children =
            {
                MyHeader,
                scroller
            },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            // The subscription below reads this.Content, so the page's Content must be non-null
            // once this call returns.
            UpdateContent();

            // For non-administrators, Apply and Join each take half the content width whenever it
            // changes; a 400-unit wide page gives 200-unit buttons. This overrides the fixed
            // widths set above.
            this.Content.SizeChanged += (sender, e) =>
            {
                if (!Helpers.Settings.IsAdministrator)
                {
                    ApplyForTeamButton.WidthRequest = this.Content.Width / 2;
                    ApplyForTeamButton.MinimumWidthRequest = this.Content.Width / 2;
                    JoinButtonForSignups.WidthRequest = this.Content.Width / 2;
                    JoinButtonForSignups.MinimumWidthRequest = this.Content.Width / 2;
                }
            };
        }

        /// <summary>
        /// Previous just leaves the page, without saving or raising any flags.
        /// </summary>
        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Both Cancel buttons land here. Only in admin dashboard mode is the static
        /// AddMemberPage.IsAddNewMember flag set before the page is popped.
        /// </summary>
        void BackButton_Clicked(object sender, EventArgs e)
        {
            if (AddMemberType.AdminDashboardView == addMemberType)
            {
                AddMemberPage.IsAddNewMember = true;
            }

            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// The tapped label's ClassId holds the link set by LoadData, so the URL view opens that
        /// link. The push is not awaited, and any exception is swallowed.
        /// </summary>
        void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var selectedLabel = (MyLabelWithUnderLine)sender;

            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(selectedLabel.ClassId));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Single entry point for Check Eligibility, Apply, Add To Team, Join, Next and Save And
        /// Add Another. It gathers all answers into ListOfFieldsValue and routes on the sender's
        /// ClassId. Any exception anywhere in the flow ends in the generic "Something went wrong"
        /// alert.
        /// </summary>
        async public void CheckEligibility_Clicked(object sender, EventArgs e)
        {
            try
            {
                var selectedBtn = (Button)sender;
                var userService = new UserServices();

                // Must run first: ValidateDate creates the new ListOfFieldsValue and puts the date
                // answers in it, and the loops below append to that list.
                if (!ValidateDate())
                {
                    await DisplayAlert("Warning", "Please select valid date", "Cancel");
                    return;
                }

                // A checked box is sent as "on" and an unchecked one as "false", matching the
                // "true"/"on" test LoadData uses to tick a box.
                foreach (var item in UserDetailBoolFieldValue)
                {
                    ListOfFieldsValue.Add(new SelectListItem() { Text = item.Key.ToString(), Value = item.Value ? "on" : "false" });
                }

                // Null answers become empty strings so that every rendered string field is present
                // in the submission.
                foreach (var item in UserDetailStringFieldValue)
                {
                    ListOfFieldsValue.Add(new SelectListItem() { Text = item.Key.ToString(), Value = item.Value == null ? "" : item.Value.ToString() });
                }

                // The inner catch keeps a failing time lookup from aborting the submit. A failure
                // still skips any time fields after the one that threw.
                try
                {
                    foreach (var item in UserDetailTimeFieldValue)
                    {
                        // Only direct children of UserOtherDetails are searched. SingleOrDefault
                        // throws if two time controls share a ClassId. A field whose control is
                        // not found is submitted with a null value.
                        var timeControl = UserOtherDetails.Children.OfType<CustomTimeEntry>().SingleOrDefault(x => x.ClassId.IsNotNullOrEmpty() && x.ClassId.Equals(item.Key));

                        if (timeControl.IsNotNull())
                        {
                            var timeEntry = (CustomTimeEntry)timeControl;
                            ListOfFieldsValue.Add(new SelectListItem() { Text = item.Key, Value = timeEntry.GetTime() });
                        }
                        else
                        {
                            ListOfFieldsValue.Add(new SelectListItem() { Text = item.Key, Value = null });
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Apply and Add To Team submit through SaveLinkedDataForTeamEligility. The context
                // keys below are added to the answers because the server reads them from the same
                // list.
                if (selectedBtn.ClassId.IsNotNullOrEmpty() && (selectedBtn.ClassId.Equals("apply") || selectedBtn.ClassId.Equals("addtoteam")))
                {
                    ListOfFieldsValue.Add(new SelectListItem() { Text = "CommunityId", Value = Helpers.Settings.CurrentCommunityIdWithoutCollection });
                    ListOfFieldsValue.Add(new SelectListItem() { Text = "CommunityCode", Value = Helpers.Settings.CurrentCommunityCode });
                    ListOfFieldsValue.Add(new SelectListItem() { Text = "UserName", Value = EmailId });
                    ListOfFieldsValue.Add(new SelectListItem() { Text = "MemberId", Value = MemberId });
                    ListOfFieldsValue.Add(new SelectListItem() { Text = "CurrentViewString", Value = "AdminMemberProfileView" });
                    ListOfFieldsValue.Add(new SelectListItem() { Text = "TeamId", Value = TeamOrGroupPlayManagerId });

                    // Only Add To Team adds this flag. Apply sends the same payload without it.
                    if (selectedBtn.ClassId.Equals("addtoteam"))
                    {
                        ListOfFieldsValue.Add(new SelectListItem() { Text = "IsAddToTeamButton", Value = "True" });
                    }

                    // The payment and eligibility flags are copied from the loaded form only for
                    // event competitions. For plain team applies they keep their defaults.
                    var linkedDataInput = new LinkedDataPartialView();

                    if (IsFromEvent)
                    {
                        ListOfFieldsValue.Add(new SelectListItem() { Text = "TeamCategoryId", Value = categoryId });
                        ListOfFieldsValue.Add(new SelectListItem() { Text = "TeamTypeId", Value = teamTypeId });
                        linkedDataInput.IsAppliedMember = UserDetailLinkedData.IsAppliedMember;
                        linkedDataInput.IsPaygate = UserDetailLinkedData.IsPaygate;
                        linkedDataInput.IsDeferrable = UserDetailLinkedData.IsDeferrable;
                        linkedDataInput.Amount = UserDetailLinkedData.Amount;
                        linkedDataInput.UserHasPaid = UserDetailLinkedData.UserHasPaid;
                        linkedDataInput.DeferPayment = UserDetailLinkedData.DeferPayment;
                        linkedDataInput.MustBeTeamAdmin = UserDetailLinkedData.MustBeTeamAdmin;
                        linkedDataInput.MaxEntrantsReached = UserDetailLinkedData.MaxEntrantsReached;
                        // Reads the event view model, so event flows must supply it to the
                        // constructor.
                        linkedDataInput.Source = eventCategoryTeamSubViewModel.Flag;
                    }

                    linkedDataInput.Username = EmailId;
                    linkedDataInput.CommunityCode = Helpers.Settings.CurrentCommunityCode;
                    linkedDataInput.CurrentViewString = "CommunityDashboardView";
                    linkedDataInput.IsModal = true;
                    linkedDataInput.ListOfFieldsValue = ListOfFieldsValue;
                    linkedDataInput.CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection;

                    // The overlay is closed only if the call returns. If the service throws,
                    // control jumps to the outer catch with the overlay still up.
                    ShowPopup(ProgressLoadingView, true);
                    var result = await userService.SaveLinkedDataForTeamEligility(linkedDataInput);
                    ClosePopup();

                    // Event results are checked in this order: a "paygate" ExtraData opens
                    // payment, a "saved" message asks how many teams to create, IsSuccess closes
                    // the flow, and anything else shows the server message as an error. Both
                    // string checks ignore case.
                    if (result != null)
                    {
                        if (IsFromEvent)
                        {
                            if (result.ExtraData.IsNotNullAndEmpty() && result.ExtraData.ToLower() == "paygate")
                            {
                                // A missing TeamApply block falls back to false and 0. The single
                                // amount is used both as Amount and as Total.
                                eventCompetitionPaymentModel.IsDeferrable = result.TeamApply?.IsDeferrable ?? false;
                                eventCompetitionPaymentModel.Amount = result.TeamApply?.Amount ?? 0;
                                eventCompetitionPaymentModel.Total = result.TeamApply?.Amount ?? 0;
                                eventCompetitionPaymentModel.IsAllowedOffline = result.TeamApply?.IsAllowedOffline ?? false;
                                eventCompetitionPaymentModel.HasOfflineFunds = result.TeamApply?.HasOfflineFunds ?? false;
                                eventCompetitionPaymentModel.StripeAccountId = result.StripeAccountId;

                                var selectedCompPayGate = new CompPaymentPaygateView()
                                {
                                    EventCompetitionPaymentModel = eventCompetitionPaymentModel
                                };
                                await Application.Current.MainPage.Navigation.PushAsync(new Views.Activities.Events.EventPaymentPage(selectedCompPayGate, eventCategoryTeamSubViewModel, linkedDataInput));
                            }
                            else if (result.Message.IsNotNullAndEmpty() && result.Message.ToLower() == "saved")
                            {
                                LinkedDataPartialViewInputForMultipleTeamEntry = linkedDataInput;
                                TeamConfirmPopup.LoadData(multipleTeamConfirmPopupModel);
                                ShowPopup(TeamConfirmPopup, 0, 0, true);
                            }
                            else if (result.IsSuccess)
                            {
                                // Unwinds the eligibility chain. If the page under this one is
                                // another LinkedDataTeamEligibiltyPage, it is removed, and the
                                // stack is read again because it shrank. For example, with [Hub,
                                // EventCategoryEligibilityPage, this], the first check fails, the
                                // second removes the category page, and the pop lands on Hub.
                                // Pages are matched by type name.
                                var currentPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];
                                if (currentPage.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                                {
                                    Application.Current.MainPage.Navigation.RemovePage(currentPage);
                                }

                                currentPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];
                                if (currentPage.GetType().Name == typeof(EventCategoryEligibilityPage).Name)
                                {
                                    Application.Current.MainPage.Navigation.RemovePage(currentPage);
                                }

                                // The pop is not awaited, so the toast is raised while the
                                // navigation is still in progress.
                                Application.Current.MainPage.Navigation.PopAsync();
                                DependencyService.Get<IToastNotification>().ShowMessage(result.Message);
                            }
                            else
                            {
                                await MethodExtensions.ErrorMessage(null, result?.Message);
                            }
                        }
                        else
                        {
                            // Raises a different static refresh flag depending on whether the
                            // signed-in member applied for themself or on behalf of someone else.
                            if (MemberId == Helpers.Settings.CurrentCommunityCurrentMemberId)
                            {
                                MethodExtensions.RefreshTeamHub = true;
                            }
                            else
                            {
                                MethodExtensions.RefreshTeamHubMember = true;
                            }

                            await Application.Current.MainPage.Navigation.PopAsync();

                            // Only Apply shows a toast, using the server's message when there is
                            // one. Add To Team closes the page silently.
                            if (selectedBtn.ClassId.Equals("apply"))
                            {
                                if (result.Message.IsNotNullAndEmpty())
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage(result.Message);
                                }
                                else
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("Successfully applied");
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null response from the team save shows the generic error and keeps the
                        // page open.
                        await MethodExtensions.ErrorMessage(null, null);
                    }
                }
                else if (selectedBtn.ClassId.IsNotNullOrEmpty() && selectedBtn.ClassId.Equals("join"))
                {
                    if (GPType == GpType.Super)
                    {
                        // Save-only mode: the answers are stored without joining, the caller is
                        // told which member was saved, and the page closes.
                        if (OnlyForSave)
                        {
                            await SaveLinkedData(false);

                            if (Success != null)
                            {
                                Success(this, MemberId);
                            }

                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else if (MemberId != Helpers.Settings.CurrentCommunityCurrentMemberId)
                        {
                            // Joining for a partner. The partner's answers are saved under the
                            // partner's id, then the page switches to the signed-in member and
                            // checks their own eligibility. The next Join press then has MemberId
                            // equal to the current member, reaches SaveLinkedData(true), and
                            // JoinGroupPlay pairs both ids using the PartnerMemberId stored here.
                            PartnerMemberId = MemberId;

                            await SaveLinkedData(false);

                            MemberId = Helpers.Settings.CurrentCommunityCurrentMemberId;
                            playerName = Helpers.Settings.FirstName;
                            EmailId = Helpers.Settings.UserName;
                            // Stays disabled until the signed-in member's own check below decides
                            // whether they can join.
                            JoinButtonForSignups.IsEnabled = false;

                            // Eligibility request for the signed-in member against the same group
                            // play manager, using the current community ids.
                            var input = new BaseCommunityInput()
                            {
                                Id = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                                RavenId = Helpers.Settings.CurrentCommunityId,
                                InnerId = TeamOrGroupPlayManagerId,
                                MemberId = Helpers.Settings.CurrentCommunityCurrentMemberId,
                                ActivityType = ActivityType.Group,
                                Username = Helpers.Settings.UserName
                            };

                            var service = new GroupPlayServices();

                            ShowPopup(ProgressLoadingView, true);

                            var data = await service.CheckEligibility_V2(input);
                            ClosePopup();

                            // If the server returns no field list for the current member, no form
                            // is needed and the join goes ahead directly.
                            if (data != null && data.UserDataToDisplayForMobile != null)
                            {
                                // An inactive member stops the flow with a toast. The page stays
                                // open with Join disabled.
                                if (data.UserNotActive)
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("This user is not yet active in your community and may not join this team");
                                    return;
                                }

                                if (data.UserDataToDisplayForMobile != null && data.UserDataToDisplayForMobile.Count > 0)
                                {
                                    playerNameLable.Text = playerName;

                                    // Join is re-enabled only when the server marks the member's
                                    // data as valid.
                                    JoinButtonForSignups.IsEnabled = data != null && data.IsValidUserData;
                                    // Re-renders the form for the signed-in member. IsFromContinue
                                    // is false and IsFirstTime has already been cleared, so
                                    // previously revealed dependent fields are not restored.
                                    LoadData(data);
                                }
                                else
                                {
                                    JoinGroupPlay();
                                }
                            }
                            else
                            {
                                JoinGroupPlay();
                            }
                        }
                        else
                        {
                            // The signed-in member is joining for themself: save, then join.
                            await SaveLinkedData(true);
                        }
                    }
                    else
                    {
                        await SaveLinkedData(true);
                    }
                }
                else
                {
                    // Plain eligibility check, also used by Next and Save And Add Another. The
                    // collected answers go to the server together with the current field
                    // definitions, and the server returns the re-evaluated fields and IsFormValid.
                    var validCheckModel = new ValidCheckModel();
                    validCheckModel.ListOfFieldsValue = ListOfFieldsValue;
                    validCheckModel.UserDataForMobile = UserDetailLinkedData.UserDataForMobile;
                    validCheckModel.UserDataToDisplayForMobile = UserDetailLinkedData.UserDataToDisplayForMobile;

                    // Signups send the group play manager id and the community id passed in. Team
                    // flows send the team id and the current community.
                    if (IsFromSignups)
                    {
                        validCheckModel.GroupPlayManagerId = TeamOrGroupPlayManagerId;
                    }
                    else
                    {
                        validCheckModel.TeamId = TeamOrGroupPlayManagerId;
                    }

                    validCheckModel.MemberId = MemberId;

                    if (IsFromSignups)
                    {
                        validCheckModel.CommunityId = CommunityId;
                    }
                    else
                    {
                        validCheckModel.CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection;
                    }

                    ShowPopup(ProgressLoadingView, true);
                    // The request model is replaced by the server's answer. A null answer is
                    // reported as a generic error below.
                    validCheckModel = await userService.CheckLinkedDataForEligibility(validCheckModel);
                    ClosePopup();

                    if (validCheckModel != null)
                    {
                        if (validCheckModel.IsFormValid)
                        {
                            // Admin dashboard add-member. Once the form is valid, the member is
                            // saved through the team eligibility save with IsFromAddMember set.
                            if (addMemberType == AddMemberType.AdminDashboardView && selectedBtn.ClassId.IsNotNullOrEmpty() && (selectedBtn.ClassId.Equals("Next") || selectedBtn.ClassId.Equals("Save And Add Another")))
                            {
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "CommunityId", Value = Helpers.Settings.CurrentCommunityIdWithoutCollection });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "CommunityCode", Value = Helpers.Settings.CurrentCommunityCode });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "UserName", Value = EmailId });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "MemberId", Value = MemberId });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "CurrentViewString", Value = "AdminMemberProfileView" });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "TeamId", Value = TeamOrGroupPlayManagerId });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "IsAddToTeamButton", Value = "True" });

                                var addMemberLinkedData = new LinkedDataPartialView()
                                {
                                    Username = EmailId,
                                    CommunityCode = Helpers.Settings.CurrentCommunityCode,
                                    CurrentViewString = "CommunityDashboardView",
                                    IsModal = true,
                                    ListOfFieldsValue = ListOfFieldsValue,
                                    CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                                    IsFromAddMember = true
                                };

                                ShowPopup(ProgressLoadingView, true);
                                var addMemberResult = await userService.SaveLinkedDataForTeamEligility(addMemberLinkedData);
                                ClosePopup();

                                if (addMemberResult != null)
                                {
                                    await DisplayAlert("Success", "Member added succeddfully.", "Ok");

                                    // Next removes the page below, so that together with the pop
                                    // below the stack shrinks by two. Save And Add Another pops
                                    // once and sets the flag that tells AddMemberPage to start a
                                    // new member.
                                    if (selectedBtn.ClassId.Equals("Next"))
                                    {
                                        var previousPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];
                                        Application.Current.MainPage.Navigation.RemovePage(previousPage);
                                    }
                                    else
                                    {
                                        AddMemberPage.IsAddNewMember = true;
                                    }

                                    Application.Current.MainPage.Navigation.PopAsync();
                                }
                                else
                                {
                                    await MethodExtensions.ErrorMessage(null, null);
                                }
                            }
                            else if (addMemberType == AddMemberType.ExportView && (selectedBtn.ClassId.Equals("Next") || selectedBtn.ClassId.Equals("Save And Add Another")) && selectedBtn.ClassId.IsNotNullOrEmpty())
                            {
                                // Export add-member. Only CommunityId, UserName, MemberId and
                                // ActivityType are appended, with the community id passed in
                                // rather than the current community.
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "CommunityId", Value = CommunityId });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "UserName", Value = EmailId });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "MemberId", Value = MemberId });
                                ListOfFieldsValue.Add(new SelectListItem() { Text = "ActivityType", Value = $"{ActivityType.Group}" });

                                // Same object as addMemberInput, so the writes below change the
                                // stored input. Its eligibility data and display list must be
                                // non-null.
                                var memberInput = addMemberInput;
                                memberInput.UserEligibilityLinkedData.ListOfValidLists = new List<ValidLists>();
                                // All with a lambda that returns true is used only to visit every
                                // display field. Each field takes the value of the first list
                                // entry whose Text equals its FieldName. Fields with no matching
                                // entry get null.
                                memberInput.UserEligibilityLinkedData.UserDataToDisplayForMobile.All(arg =>
                                {
                                    arg.UsersValue = ListOfFieldsValue.FirstOrDefault(x => x.Text == arg.FieldName)?.Value;
                                    return true;
                                });

                                ShowPopup(ProgressLoadingView, true);
                                var addedMember = await MemberServices.AddMember(memberInput, addMemberInput.IsSignUpEligibilityEnable);
                                ClosePopup();

                                // A null result shows neither message, but the navigation below
                                // still runs.
                                if (addedMember.IsNotNull() && addedMember.ErrorMessage.IsNullOrEmpty())
                                {
                                    MethodExtensions.RefreshGroupPlayManager = true;
                                    await DisplayAlert("Success", addedMember.SuccessMsg, "OK");
                                }
                                else if (addedMember.IsNotNull() && addedMember.ErrorMessage.IsNotNullOrEmpty())
                                {
                                    await MethodExtensions.ErrorMessage(null, addedMember?.ErrorMessage);
                                }

                                // Tests the button's Text here, whereas the dashboard branch tests
                                // ClassId. For these two buttons the Text and ClassId strings are
                                // the same.
                                if ((sender as MyButton).Text == "Next")
                                {
                                    var previousPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];
                                    Application.Current.MainPage.Navigation.RemovePage(previousPage);
                                }
                                else
                                {
                                    AddMemberPage.IsAddNewMember = true;
                                }

                                Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                // Plain check passed: the title turns green and the toast tells
                                // the user which button to press next.
                                TitleLable.TextColor = Color.Green;

                                if (IsFromSignups)
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("Now eligible! Please click Join to join the signup");
                                }
                                else
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("Now eligible! Please click Apply to apply for the event competition");
                                }
                            }
                        }
                        else
                        {
                            // Not eligible: the title goes back to the default blue.
                            TitleLable.TextColor = CustomColors.CustomBlueHex;
                            DependencyService.Get<IToastNotification>().ShowMessage("Sorry, not eligible");
                        }

                        // Every non-null result re-renders the form with the server's per-field
                        // validity, so the ticks and crosses update. After the clear, revealed
                        // dependents come back only through the pickers: rendering a picker that
                        // has a value records its dependents before those fields are built, and a
                        // dependent listed after its picker is then shown.
                        UserDetailLinkedData.UserDataForMobile = validCheckModel.UserDataForMobile;
                        UserDetailLinkedData.UserDataToDisplayForMobile = validCheckModel.UserDataToDisplayForMobile;
                        UserCurrentSelectedFieldValue.Clear();
                        LoadData(UserDetailLinkedData, true);
                        // Apply and Join follow the server's verdict, but only for admins or
                        // organizers. CheckEligibility uses the same rule as OnAppearing.
                        ApplyForTeamButton.IsEnabled = validCheckModel.IsFormValid && IsAdminOrOrganizer;
                        JoinButtonForSignups.IsEnabled = validCheckModel.IsFormValid && IsAdminOrOrganizer;
                        CheckEligibility.IsEnabled = IsAdminOrOrganizer || (MemberId == Helpers.Settings.CurrentCommunityCurrentMemberId);
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, null);
                    }
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Something went wrong", "OK");
            }
        }

        /// <summary>
        /// Appends the signup context keys to the answers already in ListOfFieldsValue and saves
        /// them. It relies on the current click having rebuilt that list through ValidateDate. On a
        /// case-insensitive "success" it continues to JoinGroupPlay when IsJoin is true; any other
        /// reply shows an error and no join happens.
        /// </summary>
        public async Task SaveLinkedData(bool IsJoin = true)
        {
            var user = new UserServices();
            ListOfFieldsValue.Add(new SelectListItem() { Text = "CommunityId", Value = CommunityId });
            ListOfFieldsValue.Add(new SelectListItem() { Text = "UserName", Value = EmailId });
            ListOfFieldsValue.Add(new SelectListItem() { Text = "MemberId", Value = MemberId });
            ListOfFieldsValue.Add(new SelectListItem() { Text = "ActivityType", Value = $"{ActivityType.Group}" });

            // The signed-in user's name is used when no email was passed in. No community code or
            // view string is sent on this path.
            var submitVisibilitymodel = new LinkedDataPartialView()
            {
                Username = EmailId.IsNotNullOrEmpty() ? EmailId : Helpers.Settings.UserName,
                CommunityId = CommunityId,
                ListOfFieldsValue = ListOfFieldsValue
            };

            ShowPopup(ProgressLoadingView, true);
            var result = await user.SaveLinkedData(submitVisibilitymodel);
            ClosePopup();

            if (result.ToLower().Equals("success"))
            {
                if (IsJoin)
                {
                    JoinGroupPlay();
                }
            }
            else
            {
                await DisplayAlert("Error", "Something went wrong", "Cancel");
            }
        }

        /// <summary>
        /// Renders the form on first appearance only, so returning from a pushed page such as
        /// payment or help does not rebuild it. Apply and Join start enabled only when the loaded
        /// data is already valid and the user is an admin or organizer.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (IsFirstTime)
            {
                LoadData(UserDetailLinkedData);
                IsFirstTime = false;
                ApplyForTeamButton.IsEnabled = UserDetailLinkedData != null && UserDetailLinkedData.IsValidUserData && IsAdminOrOrganizer;
                JoinButtonForSignups.IsEnabled = UserDetailLinkedData != null && UserDetailLinkedData.IsValidUserData && IsAdminOrOrganizer;
                CheckEligibility.IsEnabled = IsAdminOrOrganizer || (MemberId == Helpers.Settings.CurrentCommunityCurrentMemberId);
            }
        }

        /// <summary>
        /// Forces a full garbage collection each time the page is covered or closed.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Builds "dd/mm/yyyy" strings for every date field and seeds the new ListOfFieldsValue
        /// with them. A one-character day gets a leading zero: day "7", month "03" and year "1990"
        /// become "07/03/1990". A field is added only when its year part is non-empty. The year
        /// starts as "0001", so an untouched date is sent as "01/01/0001". The method returns true
        /// on every path.
        /// </summary>
        bool ValidateDate()
        {
            ListOfFieldsValue = new List<SelectListItem>();

            // Iterates the registry keys. The three part keys for each field were added together
            // in LoadData, so the indexers below find them.
            foreach (var item in UserDetailDateFieldIdValue)
            {
                string FormateDate = "";

                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[item.Key + "/dd"]))
                {
                    if (UserDetailDateFieldValue[item.Key + "/dd"].Length == 1)
                    {
                        FormateDate = "0";
                    }
                    FormateDate = FormateDate + UserDetailDateFieldValue[item.Key + "/dd"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[item.Key + "/mm"]))
                {
                    FormateDate = FormateDate + UserDetailDateFieldValue[item.Key + "/mm"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[item.Key + "/yyyy"]))
                {
                    FormateDate = FormateDate + UserDetailDateFieldValue[item.Key + "/yyyy"];
                    ListOfFieldsValue.Add(new SelectListItem() { Text = item.Key, Value = FormateDate });
                }
            }

            return true;
        }

        /// <summary>
        /// Renders the whole form. With null data, the form is first fetched with JoinTeam. Then
        /// both field containers are cleared, the per-render state is reset, and each display field
        /// becomes a label row, an input control, optional validation messages and a separator.
        /// Controls carry the field name as ClassId, label rows FieldName + "label" and separators
        /// FieldName + "separator"; the dependency logic finds them by these ids. When there are no
        /// fields but group requirements, the required groups are listed instead.
        /// </summary>
        async void LoadData(LinkedDataPartialViewForLinkedData data, bool IsFromContinue = false)
        {
            try
            {
                if (data == null)
                {
                    var input = new TeamEligibilityInput()
                    {
                        Flag = "TeamHubView",
                        MemberId = MemberId,
                        TeamId = TeamOrGroupPlayManagerId,
                        CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                        TeamCategoryId = categoryId,
                        UserName = Helpers.Settings.UserName
                    };

                    // The overlay is shown on whatever page is on top, because LoadData can run
                    // before this page is the current one. The cast assumes MainPage is a
                    // NavigationPage.
                    var post = new UserServices();

                    (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(ProgressLoadingView, true);
                    var teamMemberDetails = await post.JoinTeam(input);
                    (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ClosePopup();
                    // A null reply from JoinTeam leads to the generic error at the end of the
                    // method.
                    UserDetailLinkedData = teamMemberDetails;
                }
                else
                {
                    UserDetailLinkedData = data;
                }

                if (UserDetailLinkedData != null)
                {
                    var SelectedItems = new List<bool>();
                    this.UserDetailLinkedData = UserDetailLinkedData;
                    this.AdminOptOutCheckBoxSL.Children.Clear();
                    this.UserOtherDetails.Children.Clear();

                    // A missing or empty field list falls through to the group-requirements
                    // branch.
                    if (UserDetailLinkedData.UserDataToDisplayForMobile != null && UserDetailLinkedData.UserDataToDisplayForMobile.Count > 0)
                    {
                        unEditableFieldCount = 0;
                        fieldsCount = 0;
                        adminOptOutIsPresent = false;
                        CloseLinkedDataModal = false;
                        // Fresh dictionaries are needed because the branches below use Add, which
                        // would throw on keys left over from an earlier render.
                        // UserCurrentSelectedFieldValue is not reset here, so revealed
                        // dependencies survive a re-render.
                        UserDetailBoolFieldValue = new Dictionary<string, bool>();
                        UserDetailStringFieldValue = new Dictionary<string, string>();
                        UserDetailDateFieldValue = new Dictionary<string, string>();
                        UserDetailDateFieldIdValue = new Dictionary<string, string>();
                        UserDetailLocationFieldIdValue = new Dictionary<string, string>();
                        UserDetailTimeFieldValue = new Dictionary<string, string>();

                        foreach (var DataField in UserDetailLinkedData.UserDataToDisplayForMobile)
                        {
                            // Flattens every dependent field name currently revealed by any
                            // picker. It is computed only on the first render or after an
                            // eligibility check, and it is recomputed for each field, so a picker
                            // rendered earlier in this loop can add to it. When it is null, hidden
                            // dependent fields stay hidden.
                            List<string> CurrentFieldSelectedData = null;
                            if ((IsFirstTime || IsFromContinue))
                            {
                                CurrentFieldSelectedData = this.UserCurrentSelectedFieldValue?.SelectMany(x => x.Value)?.ToList();
                            }

                            // This counter is only incremented here.
                            if (DataField.CanEdit == false)
                            {
                                unEditableFieldCount = unEditableFieldCount + 1;
                            }

                            // Label row with four columns: label text (star), help icon (auto), a
                            // 5-unit gap, and the tick or cross (auto). It starts hidden for
                            // fields that are only shown as dependents.
                            Grid labelGrid = new Grid() { ClassId = DataField.FieldName + "label", IsVisible = !DataField.IsFromDependentSoHide, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) } },
                            RowDefinitions =
                            {
                                new RowDefinition{Height =new GridLength(1, GridUnitType.Auto) }
                            }, RowSpacing = 0,
                                ColumnSpacing = 5, Padding = 0 };

                            string currentTextBoxLabel = DataField.Label;

                            // Required fields get " *" appended to the label text they display.
                            if (DataField.IsRequired)
                            {
                                currentTextBoxLabel = currentTextBoxLabel + " *";
                            }


                            ScrollView labelScrollView = new InnerScrollView();

                            var labelStack = new Xamarin.Forms.StackLayout();

                            // Labels with a LabelLink and braces in the text are rendered as a
                            // LinksLabel. All others go into a horizontal InnerScrollView so that
                            // a long label can scroll sideways.
                            if (DataField.LabelLink.IsNotNullOrEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                var ss = new LinksLabel() { IsSignleLinkWithCustomText = true, HorizontalOptions = LayoutOptions.StartAndExpand };
                                ss.Link = DataField.LabelLink;
                                ss.LinksText = DataField.Label;
                                labelStack = new Xamarin.Forms.StackLayout()
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Children =
                                    {
                                        ss
                                    }
                                };
                            }
                            else
                            {

                                MyLabel currentTextBoxLabelMy = new MyLabel { Text = currentTextBoxLabel, Style = CustomStyles.MyLabelStyle };
                                labelScrollView = new InnerScrollView()
                                {
                                    Content = new Xamarin.Forms.StackLayout()
                                    {
                                        Padding = 0,
                                        Spacing = 0,
                                        Orientation = StackOrientation.Horizontal,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children =
                                    {
                                        currentTextBoxLabelMy
                                    }
                                    },
                                    Orientation = ScrollOrientation.Horizontal

                                };
                            }




                            MyImage HelpImage = new MyImage()
                            {
                                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                                Source = CustomImages.HelpQuestionSource,
                                Aspect = Aspect.AspectFit,
                                HeightRequest = CustomStyles.HeaderButtonSize - 5,
                                WidthRequest = CustomStyles.HeaderButtonSize - 5,
                                VerticalOptions = LayoutOptions.Center
                            };

                            Xamarin.Forms.StackLayout helpStack = new Xamarin.Forms.StackLayout()
                            {
                                Padding = 0,
                                Spacing = 0,
                                Children = { HelpImage },
                                IsVisible = !string.IsNullOrEmpty(DataField.HelpText)
                            };

                            MyImage GreenTickRedCross = new MyImage()
                            {
                                Aspect = Aspect.AspectFit,
                                HeightRequest = CustomStyles.HeaderButtonSize - 5,
                                WidthRequest = CustomStyles.HeaderButtonSize - 5,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                            };

                            Xamarin.Forms.StackLayout greenRedTickCrossStack = new Xamarin.Forms.StackLayout()
                            {
                                Padding = 0,
                                Spacing = 0,
                                Children = { GreenTickRedCross },
                                IsVisible = !DataField.HideDependentTickCross
                            };

                            // Each field gets its own recognizer, shared by the icon and its
                            // container. The lambda captures this iteration's DataField, so a tap
                            // shows that field's help text.
                            var hepTapGestureRecognizer = new TapGestureRecognizer();
                            hepTapGestureRecognizer.Tapped += (s, e) =>
                            {
                                ShowHelpText(DataField.HelpText);
                            };

                            HelpImage.GestureRecognizers.Add(hepTapGestureRecognizer);
                            helpStack.GestureRecognizers.Add(hepTapGestureRecognizer);

                            // SelectedItems records each field's validity. The "Applied for team"
                            // note further down needs every entry to be true. The cross is drawn
                            // one unit smaller than the tick.
                            if (DataField.Isvalid)
                            {
                                GreenTickRedCross.Source = CustomImages.GreenCheckImageSource;
                                SelectedItems.Add(true);
                            }
                            else
                            {
                                GreenTickRedCross.HeightRequest = CustomStyles.HeaderButtonSize - 6;
                                GreenTickRedCross.WidthRequest = CustomStyles.HeaderButtonSize - 6;
                                GreenTickRedCross.Source = CustomImages.RedCrossImageSource;
                                SelectedItems.Add(false);
                            }


                            if (DataField.LabelLink.IsNotNullOrEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                labelGrid.Children.Add(labelStack, 0, 0);
                            }
                            else
                            {
                                labelGrid.Children.Add(labelScrollView, 0, 0);
                            }

                            labelGrid.Children.Add(helpStack, 1, 0);
                            labelGrid.Children.Add(greenRedTickCrossStack, 3, 0);

                            // Fields named membership, qualifications, volunteering and roles
                            // (compared case-insensitively) get a coloured rule label instead of
                            // an input, and are not added to any answer dictionary.
                            if (DataField.FieldName.ToLower() != "membership" && DataField.FieldName.ToLower() != "qualifications" && DataField.FieldName.ToLower() != "volunteering" && DataField.FieldName.ToLower() != "roles")
                            {
                                // The type checks below are separate ifs, not else-ifs. A field
                                // with a ValidList is handled only by the picker or typeahead
                                // branches, and the text, numeric and time branches require an
                                // empty ValidList.
                                if (DataField.DataType.ToLower().Equals("string") && string.IsNullOrEmpty(DataField.ValidList))
                                {
                                    var entryField = new RenraRix.MyEntry()
                                    {
                                        Style = CustomStyles.MyEntryStyle,
                                        Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue,
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName,
                                        Placeholder = DataField.Label,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };

                                    // The dictionary is updated only when the entry loses focus.
                                    // Until then it keeps the server's original UsersValue.
                                    entryField.Unfocused += TextBoxLabelEntry_Unfocused;
                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                    UserOtherDetails.Children.Add(labelGrid);
                                    UserOtherDetails.Children.Add(entryField);

                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        entryField.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                    }
                                }

                                // Integer, decimal and double share one numeric entry. The type
                                // name only selects the numeric keyboard, and values are stored as
                                // text.
                                if (DataField.DataType.ToLower().Equals("integer") || DataField.DataType.ToLower().Equals("decimal") || DataField.DataType.ToLower().Equals("double"))
                                {
                                    if (string.IsNullOrEmpty(DataField.ValidList))
                                    {
                                        var entryField = new RenraRix.MyEntry()
                                        {
                                            Style = CustomStyles.MyEntryStyle,
                                            Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue,
                                            IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                            ClassId = DataField.FieldName,
                                            Placeholder = DataField.Label,
                                            Keyboard = Keyboard.Numeric,
                                            IsVisible = !DataField.IsFromDependentSoHide
                                        };

                                        // Disabled numeric entries are greyed so that read-only
                                        // values look different.
                                        entryField.textColor = entryField.IsEnabled ? Color.Black : Color.Gray;
                                        entryField.Unfocused += TextBoxLabelEntry_Unfocused;
                                        UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                        UserOtherDetails.Children.Add(labelGrid);
                                        UserOtherDetails.Children.Add(entryField);

                                        if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                        {
                                            entryField.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                        }
                                    }
                                }

                                // Time fields use CustomTimeEntry. On submit the time is read back
                                // from the control itself, by ClassId.
                                if (DataField.DataType.ToLower().Equals("time") && string.IsNullOrEmpty(DataField.ValidList))
                                {
                                    var timeField = new CustomTimeEntry(false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };

                                    // A stored time that SetTime cannot apply is ignored, and the
                                    // control keeps its default.
                                    try
                                    {
                                        if (!string.IsNullOrEmpty(DataField.UsersValue))
                                        {
                                            timeField.SetTime(DataField.UsersValue);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    UserDetailTimeFieldValue.Add(timeField.ClassId, DataField.UsersValue);

                                    UserOtherDetails.Children.Add(labelGrid);
                                    UserOtherDetails.Children.Add(timeField);

                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        timeField.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                    }
                                }

                                // Single-select list. It is built inside the loop over
                                // ListOfValidLists, so a field without a matching valid list gets
                                // no label and no control.
                                if (!string.IsNullOrEmpty(DataField.ValidList) && !DataField.Typeahead && !DataField.MultiSelect)
                                {
                                    var customPicker = new CustomListPicker(DataField.Label, null, null, true, null, null, false, false, true, false, false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };


                                    foreach (var validField in UserDetailLinkedData.ListOfValidLists)
                                    {
                                        if (validField.FieldName == DataField.FieldName)
                                        {


                                            var listData = new List<ListData>();

                                            // The first item carries the field label and an empty
                                            // value. Picking it stores "" and reveals no
                                            // dependents.
                                            ListData datasoure = new ListData()
                                            {
                                                Title = DataField.Label,
                                                Value = ""
                                            };

                                            listData.Add(datasoure);

                                            foreach (var vale in validField.ValidList)
                                            {
                                                listData.Add(new ListData()
                                                {
                                                    Title = vale,
                                                    Value = vale
                                                });
                                            }

                                            customPicker.ItemSource(listData);

                                            // A stored value is preselected and its dependent
                                            // fields are revealed right away. The change is also
                                            // recorded in UserCurrentSelectedFieldValue, which
                                            // later fields in this loop read.
                                            if (!string.IsNullOrEmpty(DataField.UsersValue))
                                            {
                                                ListData selectedItem = new ListData()
                                                {
                                                    Title = DataField.UsersValue,
                                                    Value = DataField.UsersValue
                                                };
                                                customPicker.SetItemValue(selectedItem);
                                                UserDataFieldsDependenciesVisibility(customPicker.ClassId, selectedItem.Value);
                                            }

                                            // The handler is attached after preselection, so
                                            // SetItemValue above does not run it for the initial
                                            // value.
                                            customPicker.ItemSelected += CustomPicker_ItemSelected;

                                            UserOtherDetails.Children.Add(labelGrid);
                                            UserOtherDetails.Children.Add(customPicker);
                                            UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                            if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                            {
                                                customPicker.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                            }
                                        }
                                    }
                                }

                                // Multi-select list with the same valid-list matching as the
                                // single picker. Selections are written back comma-joined by
                                // CustomMultiItemListPicker_ItemsSelected.
                                if (!string.IsNullOrEmpty(DataField.ValidList) && !DataField.Typeahead && DataField.MultiSelect)
                                {
                                    var customPicker = new CustomMultiItemListPicker(DataField.Label, false, true, "Item(s)", false, false, false, false, false, true, true, false, false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };

                                    foreach (var validField in UserDetailLinkedData.ListOfValidLists)
                                    {
                                        if (validField.FieldName == DataField.FieldName)
                                        {


                                            var ListData = new List<MultiSelectList>();

                                            foreach (var vale in validField.ValidList)
                                            {
                                                ListData.Add(new MultiSelectList()
                                                {
                                                    Title = vale,
                                                    Value = vale
                                                });
                                            }

                                            if (!string.IsNullOrEmpty(DataField.UsersValue))
                                            {
                                                // Stored values are split on ',' without trimming
                                                // and matched exactly against item titles. That
                                                // matches the plain comma join the handler writes.
                                                var userValues = DataField.UsersValue.Split(',').ToList();


                                                ListData = ListData.Select(x =>
                                                {
                                                    if (userValues.Any(s => s == x.Title))
                                                    {
                                                        x.SelectedImageName = CustomImages.InactiveWizardImageSource;
                                                        x.IsSelected = true;
                                                    }

                                                    return x;
                                                }).ToList();
                                            }

                                            customPicker.ItemSource(ListData);

                                            customPicker.MultiItemSelected += CustomMultiItemListPicker_ItemsSelected;

                                            UserOtherDetails.Children.Add(labelGrid);
                                            UserOtherDetails.Children.Add(customPicker);
                                            UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                            if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                            {
                                                customPicker.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                            }
                                        }
                                    }
                                }

                                // Typeahead list. Unlike the pickers, the control is built even
                                // when no valid list matches, and its source then has no items.
                                if (!string.IsNullOrEmpty(DataField.ValidList) && DataField.Typeahead)
                                {
                                    var listSoures = new List<ListData>();

                                    foreach (var validField in UserDetailLinkedData.ListOfValidLists)
                                    {
                                        if (validField.FieldName == DataField.FieldName)
                                        {
                                            ListData datasoure = new ListData()
                                            {
                                                Title = DataField.Label,
                                                Value = ""
                                            };

                                            listSoures.Add(datasoure);

                                            foreach (var vale in validField.ValidList)
                                            {
                                                listSoures.Add(new ListData()
                                                {
                                                    Title = vale,
                                                    Value = vale
                                                });
                                            }
                                        }
                                    }

                                    var autoCompleteTextBox = new AutoCompleteTextBox(false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName,
                                        ItemSource = listSoures,
                                        PlaceHolder = DataField.Label,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };
                                    if (!string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        autoCompleteTextBox.Text = DataField.UsersValue;
                                    }
                                    // Called after Text is assigned, so a stored value is shown
                                    // when the control builds.
                                    autoCompleteTextBox.LOadControl();

                                    autoCompleteTextBox.FocusChanged += AutoCompleteTextBox_FocusChanged;
                                    UserOtherDetails.Children.Add(labelGrid);
                                    UserOtherDetails.Children.Add(autoCompleteTextBox);
                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);

                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        autoCompleteTextBox.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid); ;
                                    }
                                }

                                // Location fields cannot be typed into. Focusing the editor drops
                                // focus at once and opens the address search popup instead.
                                if (DataField.DataType.ToLower().Equals("location"))
                                {
                                    IsLocationControl = true;
                                    LocationEditor Location = new LocationEditor()
                                    {
                                        WidthRequest = 200,
                                        Style = CustomStyles.LocationEntryStyle,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        Placeholder = CustomStrings.Location_Placeholder,
                                        Text = CustomStrings.Location_Placeholder,
                                        ClassId = DataField.FieldName,
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        IsVisible = !DataField.IsFromDependentSoHide
                                    };

                                    // Records which editor asked for an address and arms
                                    // IsLocationFirstTime before the popup opens. The popup is
                                    // shown on the current top page.
                                    Location.Focused += (object sender, FocusEventArgs e) =>
                                    {
                                        Location.Unfocus();
                                        IsLocationFirstTime = true;
                                        CurrentLocationField = Location.ClassId;

                                        var popup = new AutoCompleteLocationPopup(false)
                                        {
                                            ClassId = DataField.FieldName
                                        };

                                        if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                                        {
                                            (((NavigationPage)Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage).ShowPopup(popup, 0, 0, true);
                                        }
                                        else
                                        {
                                            (Application.Current.MainPage as ViewModels.CustomContentPage).ShowPopup(popup, 0, 0, true);
                                        }
                                    };

                                    // SelectAddressEvent is static. Every location field in every
                                    // render adds another handler, and each selection invokes all
                                    // of them. Only the first handler finds IsLocationFirstTime
                                    // true and clears it, so exactly one write happens per popup.
                                    AutoCompleteLocationPopup.SelectAddressEvent += (object sender, AddressModel selectedAddress) =>
                                    {
                                        if (IsLocationFirstTime)
                                        {
                                            try
                                            {
                                                // The editor is found by CurrentLocationField among
                                                // the current children, not through the captured
                                                // Location, so handlers left from an earlier render
                                                // still update the live editor. Single throws when
                                                // no editor or several editors match, and the catch
                                                // then skips the write.
                                                var currentLocation = UserOtherDetails.Children.OfType<LocationEditor>().Single(a => !string.IsNullOrEmpty(a.ClassId) && a.ClassId.Equals(CurrentLocationField));

                                                if (selectedAddress != null)
                                                {
                                                    currentLocation.Text = selectedAddress.Address;
                                                    Location.Unfocus();
                                                    UserDetailStringFieldValue[currentLocation.ClassId] = selectedAddress.Address;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            IsLocationFirstTime = false;
                                        }
                                    };

                                    // Registered with "" and then overwritten by a stored value.
                                    // An untouched field with no stored value is therefore
                                    // submitted empty, even though the editor shows the
                                    // placeholder text.
                                    UserDetailStringFieldValue.Add(DataField.FieldName, "");

                                    if (!string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        Location.Text = DataField.UsersValue;
                                        UserDetailStringFieldValue[DataField.FieldName] = DataField.UsersValue;
                                    }


                                    UserOtherDetails.Children.Add(labelGrid);
                                    UserOtherDetails.Children.Add(Location);

                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        Location.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                    }
                                }

                                if (DataField.DataType.ToLower().Equals("date"))
                                {
                                    // Date field: three pickers laid out Year, Month, Day from
                                    // left to right. Their ClassIds are the field name plus
                                    // "/yyyy", "/mm" and "/dd", the same keys ValidateDate reads.
                                    var DayMonthYearGrid = new Grid()
                                    {
                                        IsVisible = !DataField.IsFromDependentSoHide,
                                        ColumnDefinitions = {
                                                        new ColumnDefinition(){Width=new GridLength (1,GridUnitType.Star)},
                                                        new ColumnDefinition(){Width=new GridLength (1, GridUnitType.Star)},
                                                        new ColumnDefinition(){Width=new GridLength (1, GridUnitType.Star)}},
                                        ColumnSpacing = 2,
                                        RowSpacing = 0,
                                        ClassId = DataField.FieldName,

                                    };

                                    // Day titles and values are "1" to "31" without padding.
                                    // ValidateDate adds the leading zero.
                                    var DayPicker = new CustomListPicker("Day", null, null, true, null, null, false, false, false, false, false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName + "/dd"
                                    };

                                    var MonthPicker = new CustomListPicker("Month", null, null, true, null, null, false, false, false, false, false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName + "/mm"
                                    };

                                    var YearPicker = new CustomListPicker("Year", null, null, true, null, null, false, false, false, false, false)
                                    {
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName + "/yyyy"
                                    };

                                    // Rebuilds the day list with count entries. It first clears
                                    // the day selection and, once the field is registered, resets
                                    // the stored day to "01", so a month change never leaves an
                                    // impossible day such as 31 in February.
                                    void populateDays(int count)
                                    {//count==number of days
                                        List<ListData> days = new List<ListData>();
                                        days.Clear();

                                        DayPicker.SetItemValue(null);
                                        if (UserDetailDateFieldValue.ContainsKey(DayPicker.ClassId))
                                        {
                                            UserDetailDateFieldValue[DayPicker.ClassId] = "01";
                                        }

                                        for (int i = 1; i <= count; i++)
                                        {
                                            days.Add(new ListData()
                                            {
                                                Title = Convert.ToString(i),
                                                Value = Convert.ToString(i)
                                            });
                                        }
                                        DayPicker.ItemSource(days);
                                    }

                                    // The shared handler, subscribed first, stores each picked
                                    // part. Month and year get a second handler below that
                                    // recomputes the number of days after the new value is stored.
                                    DayPicker.ItemSelected += DayPicker_ItemSelected;
                                    MonthPicker.ItemSelected += DayPicker_ItemSelected;
                                    YearPicker.ItemSelected += DayPicker_ItemSelected;

                                    DayMonthYearGrid.Children.Add(YearPicker, 0, 0);
                                    DayMonthYearGrid.Children.Add(MonthPicker, 1, 0);
                                    DayMonthYearGrid.Children.Add(DayPicker, 2, 0);

                                    var months = new List<ListData>();

                                    months.Clear();

                                    string MonthIndexNumber = null;
                                    // GetInstance(null) gives the current culture's format info,
                                    // so month titles are localized while the values stay "01" to
                                    // "12".
                                    DateTimeFormatInfo dateTimeInfo = DateTimeFormatInfo.GetInstance(null);

                                    for (int i = 1; i <= 12; i++)
                                    {
                                        if (i < 10)
                                        {
                                            MonthIndexNumber = "0" + Convert.ToString(i); ;
                                        }
                                        else
                                        {
                                            MonthIndexNumber = Convert.ToString(i);
                                        }

                                        string monthName = dateTimeInfo.GetAbbreviatedMonthName(i);
                                        months.Add(new ListData()
                                        {
                                            Title = monthName,
                                            Value = MonthIndexNumber
                                        });
                                    }

                                    MonthPicker.ItemSource(months);

                                    var year = new List<ListData>();

                                    year.Clear();

                                    // Years run from the current year + 15 down to the current
                                    // year − 100, newest first: if the current year is Y, that is
                                    // 116 entries from Y+15 to Y−100.
                                    var minimumAge = DateTime.Now.Year + 15;
                                    var maximumAge = DateTime.Now.Year - 100;

                                    for (int i = minimumAge; i >= maximumAge; i--)
                                    {
                                        year.Add(new ListData()
                                        {
                                            Title = Convert.ToString(i),
                                            Value = Convert.ToString(i)
                                        });
                                    }

                                    YearPicker.ItemSource(year);
                                    // The day list starts with 31 entries until a month is chosen.
                                    populateDays(31);

                                    // The month's length is computed from the chosen year, or from
                                    // the current year when no year is picked yet. For example,
                                    // February with no year picked in a non-leap current year
                                    // gives 28 days. Conversion errors are swallowed.
                                    MonthPicker.ItemSelected += (object sender, ListData e) =>
                                    {
                                        try
                                        {
                                            if (YearPicker.SelectedItem == null)
                                            {
                                                populateDays(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                            }
                                            else
                                            {
                                                populateDays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    };

                                    // A new year changes the day count only when February is
                                    // selected, since only February's length depends on the year:
                                    // a leap year gives 29 days, any other 28.
                                    YearPicker.ItemSelected += (object sender, ListData e) =>
                                    {
                                        try
                                        {
                                            if (MonthPicker.SelectedItem != null && MonthPicker.SelectedItem.Value.Equals("02"))
                                            {
                                                populateDays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    };

                                    UserOtherDetails.Children.Add(labelGrid);
                                    UserOtherDetails.Children.Add(DayMonthYearGrid);

                                    // Default parts "01", "01" and "0001". ValidateDate turns
                                    // these into "01/01/0001" when the user picks nothing.
                                    UserDetailDateFieldValue.Add(DayPicker.ClassId, "01");
                                    UserDetailDateFieldValue.Add(MonthPicker.ClassId, "01");
                                    UserDetailDateFieldValue.Add(YearPicker.ClassId, "0001");

                                    // The three placeholder forms of an empty date are skipped.
                                    // Other values are split on the first space, then on '/', and
                                    // read as day/month/year: "05/11/1987 00:00:00" gives day
                                    // "05", month "11" and year "1987".
                                    if (DataField.UsersValue != "01 Jan 0001" && DataField.UsersValue != "01/01/0001" && DataField.UsersValue != "01/01/0001 00:00:00" && !string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        var Dates = DataField.UsersValue.Split(' ')[0].Split('/');
                                        Date = Dates[0];
                                        Month = Dates[1];
                                        Year = Dates[2];

                                        int monthNumber = Convert.ToInt32(Month);

                                        DateTimeFormatInfo dateFormatInfo = DateTimeFormatInfo.GetInstance(null);

                                        DayPicker.SetItemValue(new ListData { Title = Date, Value = Date });
                                        MonthPicker.SetItemValue(new ListData { Title = dateFormatInfo.GetAbbreviatedMonthName(monthNumber), Value = Convert.ToString(Month) });
                                        YearPicker.SetItemValue(new ListData { Title = Year, Value = Year });



                                        UserDetailDateFieldValue[DayPicker.ClassId] = Date;
                                        UserDetailDateFieldValue[MonthPicker.ClassId] = Month;
                                        UserDetailDateFieldValue[YearPicker.ClassId] = Year;
                                    }

                                    // Registers the field so that ValidateDate includes it on
                                    // submit.
                                    UserDetailDateFieldIdValue.Add(DataField.FieldName, DataField.FieldName);
                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        DayMonthYearGrid.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                    }
                                }

                                // A checkbox is ticked when the stored value is "true" or "on" in
                                // any case. Anything else, including null, leaves it unticked.
                                if (DataField.DataType.ToLower().Equals("bool"))
                                {
                                    var checkBox = new RenraRix.Controls.CheckBox()
                                    {
                                        Style = CustomStyles.MyCheckBoxStyle,
                                        DefaultText = string.Empty,
                                        IsEnabled = DataField.CanEdit && IsAdminOrOrganizer,
                                        ClassId = DataField.FieldName,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        Checked = (string.IsNullOrEmpty(DataField.UsersValue) ? 0 : DataField.UsersValue.ToLower().Equals("true") || DataField.UsersValue.ToLower().Equals("on") ? 1 : 0) == 0 ? false : true
                                    };

                                    // The initial state is recorded, so an unchanged box is still
                                    // submitted.
                                    checkBox.CheckedChanged += CheckBoxData_CheckedChanged;
                                    UserDetailBoolFieldValue.Add(DataField.FieldName, checkBox.Checked);

                                    var checkBoxGrid = new Grid()
                                    {
                                        Style = CustomStyles.FormGridStyle,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        ColumnDefinitions =
                                    {
                                        new ColumnDefinition { Width=new GridLength(@CustomStyles.MyGridIconSize + 5,GridUnitType.Absolute)},
                                        new ColumnDefinition { Width = new GridLength(10,GridUnitType.Star)},
                                    },
                                        RowSpacing = 5,
                                        ColumnSpacing = 5,
                                        Padding = 0
                                    };

                                    checkBoxGrid.Children.Add(checkBox, 0, 0);

                                    if (DataField.LabelLink.IsNotNullOrEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                                    {
                                        var LinkedLabelDataField = new LinksLabel() { IsSignleLinkWithCustomText = true, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                        LinkedLabelDataField.Link = DataField.LabelLink;
                                        LinkedLabelDataField.LinksText = DataField.Label;
                                        checkBoxGrid.Children.Add(LinkedLabelDataField, 1, 0);
                                    }
                                    else
                                    {
                                        var LabelDataField = new MyLabel { Text = currentTextBoxLabel, Style = CustomStyles.MyLabelStyle };
                                        checkBoxGrid.Children.Add(LabelDataField, 1, 0);
                                    }

                                    // The label row is rebuilt with the checkbox and its label
                                    // together in the first column, followed by the same help icon
                                    // and tick or cross as other fields.
                                    labelGrid.Children.Clear();
                                    labelGrid.Children.Add(checkBoxGrid, 0, 0);
                                    labelGrid.Children.Add(helpStack, 1, 0);
                                    labelGrid.Children.Add(greenRedTickCrossStack, 3, 0);

                                    // The "adminoptout" field (any case) goes into the container
                                    // above the other fields. Toggling it is what hides or shows
                                    // UserOtherDetails. Rendering only records its presence and
                                    // initial state.
                                    if (DataField.FieldName.ToLower().Equals("adminoptout"))
                                    {
                                        labelGrid.Padding = new Thickness(5, 0, 5, 0);
                                        AdminOptOutCheckBoxSL.Children.Add(labelGrid);
                                        adminOptOutIsPresent = true;
                                        adminOptOutValue = checkBox.Checked;
                                    }
                                    else
                                    {
                                        UserOtherDetails.Children.Add(labelGrid);
                                    }
                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        labelGrid.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                    }
                                }

                                // Read-only text. Its stored value is still registered, so it is
                                // sent back unchanged on submit.
                                if (DataField.DataType.ToLower().Equals("label"))
                                {
                                    MyLabel field = new MyLabel { Text = DataField.UsersValue, Style = CustomStyles.MyLinkedDataLabelStyle, IsVisible = !DataField.IsFromDependentSoHide, ClassId = DataField.FieldName };

                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                    UserOtherDetails.Children.Add(labelGrid);
                                    UserOtherDetails.Children.Add(field);
                                    if (DataField.IsFromDependentSoHide && CurrentFieldSelectedData != null)
                                    {
                                        field.IsVisible = ShowDependantFieldFirstTime(DataField.FieldName, CurrentFieldSelectedData, labelGrid);
                                    }
                                }
                            }
                            else
                            {
                                // Shows the rule's label in green when the field is valid and red
                                // otherwise. A field with no Rule shows empty text.
                                MyLabel ValidationData = new MyLabel()
                                {
                                    Style = CustomStyles.MyHeaderLabelStyle,
                                    HorizontalTextAlignment = TextAlignment.Start,
                                    VerticalOptions = LayoutOptions.Center,
                                    FontSize = CustomFonts.H5,
                                    Text = DataField.Rule != null ? DataField.Rule.Label : "",
                                    TextColor = DataField.Isvalid ? Color.Green : Color.Red,
                                    IsVisible = !DataField.IsFromDependentSoHide,
                                    ClassId = DataField.FieldName
                                };

                                UserOtherDetails.Children.Add(labelGrid);
                                UserOtherDetails.Children.Add(ValidationData);
                            }


                            // Validation messages appear only when the field has a non-null value
                            // and the rule asks for its text. They share the field's ClassId, so
                            // dependency toggling shows and hides them along with the control.
                            if (DataField.Validation != null)
                            {
                                foreach (var valid in DataField.Validation)
                                {
                                    if ((DataField.UsersValue != null) && valid.DisplayValidationText)
                                    {
                                        MyLabel validCheckLable = new MyLabel
                                        {
                                            Text = valid.ValidationText,
                                            TextColor = CustomColors.CustomRedHex,
                                            Style = CustomStyles.MyLabelStyle,
                                            IsVisible = !DataField.IsFromDependentSoHide,
                                            ClassId = DataField.FieldName
                                        };

                                        UserOtherDetails.Children.Add(validCheckLable);
                                    }
                                }
                            }

                            // The separator's ClassId lets the dependency logic hide or show it
                            // together with its field.
                            UserOtherDetails.Children.Add(new SeparatorView { ClassId = DataField.FieldName + "separator", IsVisible = !DataField.IsFromDependentSoHide });



                        }

                        // The note appears only when every rendered field is valid and the server
                        // says the member has already applied.
                        if (SelectedItems.All(x => x == true) && UserDetailLinkedData.IsAppliedMember)
                        {
                            AlreadyAppliedNoteSL.IsVisible = true;
                        }
                        else
                        {
                            AlreadyAppliedNoteSL.IsVisible = false;
                        }

                        // One link is placed directly under the fields. Two or more are laid out
                        // two per row in LinkGrid: three links go to (0,0), (1,0) and (0,1).
                        if (UserDetailLinkedData.LinksForMobile != null && UserDetailLinkedData.LinksForMobile.Count > 0)
                        {

                            Grid LinkGrid = new Grid()
                            {
                                ColumnDefinitions =
                                        {
                                             new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                             new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        },
                                RowSpacing = 5,
                                ColumnSpacing = 0,
                                Padding = new Thickness(10, 0, 10, 0)
                            };

                            var columnPosition = 0;
                            var rowPosition = 0;

                            UserOtherDetails.Children.Add(new SeparatorView());

                            foreach (var links in UserDetailLinkedData.LinksForMobile)
                            {
                                var EnteyViewControl = new MyLabelWithUnderLine()
                                {
                                    Text = links.Text,
                                    ClassId = links.Link,
                                    Style = CustomStyles.MyLabelStyle,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                };

                                EnteyViewControl.GestureRecognizers.Add(LinkTapGestureRecognizer);
                                // Wraps to the next row after two columns.
                                if (columnPosition == 2)
                                {
                                    columnPosition = 0;
                                    rowPosition = rowPosition + 1;
                                }
                                LinkGrid.Children.Add(EnteyViewControl, columnPosition++, rowPosition);
                                if (UserDetailLinkedData.LinksForMobile.Count == 1)
                                {
                                    UserOtherDetails.Children.Add(EnteyViewControl);
                                }
                            }
                            if (UserDetailLinkedData.LinksForMobile.Count != 1)
                            {
                                UserOtherDetails.Children.Add(LinkGrid);
                            }
                        }
                    }

                    else if (UserDetailLinkedData.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                    {
                        // The member is missing required groups, so the form and both button rows
                        // are hidden. Only the list of groups and a Back button remain.
                        FormContent.IsVisible = ApplyForTeamButtonGrid.IsVisible = ButtonGrid.IsVisible = false;
                        playerNameLable.Text += "\n\nYou are not a member of the following and are therefore not eligible:";
                        slGroupDetail.IsVisible = true;
                        foreach (var group in UserDetailLinkedData.AndGroupsAndOrGroups)
                        {
                            var lableField = new MyLabel() { Text = group?.CommunityGroup?.Name, Style = CustomStyles.MyLabelStyle };

                            ScrollView labelScrollView = new InnerScrollView()
                            {
                                Content = new StackLayout()
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Children =
                                    {
                                        lableField
                                    }
                                },
                                Orientation = ScrollOrientation.Horizontal

                            };
                            slGroupDetail.Children.Add(labelScrollView);
                            slGroupDetail.Children.Add(new SeparatorView());
                        }
                        // Back is moved into the group list with wide side margins so it sits
                        // centred beneath the names.
                        BackButton.Margin = new Thickness(110, 10, 110, 0);
                        slGroupDetail.Children.Add(BackButton);
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (Exception)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Reuses one AlertPopupView for every field's help text.
        /// </summary>
        void ShowHelpText(string text)
        {
            popupview.HelpLabel.Text = text;
            ShowPopup(popupview, 0, 0, true);
        }

        /// <summary>
        /// Only fields registered by LoadData are updated. Ticking "adminoptout" hides all other
        /// fields and unticking it shows them again.
        /// </summary>
        void CheckBoxData_CheckedChanged(object sender, EventArgs<bool> e)
        {
            var data = (RenraRix.Controls.CheckBox)sender;
            if (UserDetailBoolFieldValue.ContainsKey(data.ClassId))
            {
                UserDetailBoolFieldValue[data.ClassId] = data.Checked;
            }

            if (data.ClassId.ToLower().Equals("adminoptout"))
            {
                if (data.Checked)
                {
                    UserOtherDetails.IsVisible = false;
                }
                else
                {
                    UserOtherDetails.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Commits an entry's text on focus loss, for text and numeric fields alike.
        /// </summary>
        void TextBoxLabelEntry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (MyEntry)sender;
            if (UserDetailStringFieldValue.ContainsKey(entry.ClassId))
            {
                UserDetailStringFieldValue[entry.ClassId] = entry.Text;
            }
        }

        /// <summary>
        /// Stores the picked value and updates dependent field visibility. Both steps run only for
        /// fields LoadData registered, so unknown pickers are ignored.
        /// </summary>
        void CustomPicker_ItemSelected(object sender, ListData e)
        {
            var entry = (CustomListPicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(entry.ClassId))
            {
                UserDetailStringFieldValue[entry.ClassId] = e.Value;
                UserDataFieldsDependenciesVisibility(entry.ClassId, e.Value);
            }
        }

        /// <summary>
        /// Stores a date part under its "/dd", "/mm" or "/yyyy" key, adding the key when it is
        /// missing. Errors are swallowed.
        /// </summary>
        void DayPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                var entry = (CustomListPicker)sender;
                if (UserDetailDateFieldValue.ContainsKey(entry.ClassId))
                {
                    UserDetailDateFieldValue[entry.ClassId] = e.Value;
                }
                else
                {
                    UserDetailDateFieldValue.Add(entry.ClassId, e.Value);
                }
            }
            catch (Exception)
            {
            }
        }



        void TimePickerFeild_TimeChanged(object sender, TimeSpan e)
        {
            var entry = (CustomTimePicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(entry.ClassId))
            {
                UserDetailStringFieldValue[entry.ClassId] = e.ToString();
            }
            else
            {
                UserDetailStringFieldValue.Add(entry.ClassId, e.ToString());
            }
        }

        /// <summary>
        /// The autocomplete raises this with a ListView sender. Its ClassId is the field name, and
        /// the string argument is the current text.
        /// </summary>
        void AutoCompleteTextBox_FocusChanged(object sender, string e)
        {
            var entry = (ListView)sender;
            if (UserDetailStringFieldValue.ContainsKey(entry.ClassId))
            {
                UserDetailStringFieldValue[entry.ClassId] = e;
            }
            else
            {
                UserDetailStringFieldValue.Add(entry.ClassId, e);
            }
        }

        /// <summary>
        /// Multi-select answers are stored as one comma-separated string, for example ["A","B"]
        /// becomes "A,B". LoadData splits on the same separator.
        /// </summary>
        void CustomMultiItemListPicker_ItemsSelected(object sender, List<string> e)
        {
            try
            {
                var entry = (CustomMultiItemListPicker)sender;

                string result = string.Join(",", e.ToArray());

                if (UserDetailStringFieldValue.ContainsKey(entry.ClassId))
                {
                    UserDetailStringFieldValue[entry.ClassId] = result;
                }
                else
                {
                    UserDetailStringFieldValue.Add(entry.ClassId, result);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Completes a join. With membership data it buys or claims a membership product and
        /// returns. Otherwise it loads the session details, builds a MovePlayers request, and
        /// either opens a payment or challenge page or posts availability directly.
        /// </summary>
        async private void JoinGroupPlay()
        {
            try
            {
                // Membership path. Server errors are shown first, then the stack is rearranged so
                // that the membership list page receives the product.
                if (membershipData != null)
                {

                    ShowPopup(ProgressLoadingView, true);
                    var memberShipPayGateProductFromSU = await new MembershipService().GetMembershipSUPayGate(membershipData.MembershipProductInputForMobile);
                    ClosePopup();

                    if (memberShipPayGateProductFromSU != null)
                    {
                        if (memberShipPayGateProductFromSU.Errors != null && memberShipPayGateProductFromSU.Errors.Count > 0)
                        {
                            await MethodExtensions.ErrorMessage(null, memberShipPayGateProductFromSU.Errors[0]);
                            return;
                        }

                        // A SignupDetailPage just below this page is removed. The stack is then
                        // read again to see whether a MembershipListPage is now directly below.
                        var currentPopUpPageLogin = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];

                        if (currentPopUpPageLogin.GetType().Name == typeof(SignupDetailPage).Name)
                        {
                            Application.Current.MainPage.Navigation.RemovePage(currentPopUpPageLogin);
                        }

                        var currentPopUpPageMembership = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2];


                        bool isFromMembershipListPage = currentPopUpPageMembership != null && currentPopUpPageMembership.GetType().Name == typeof(MembershipListPage).Name;

                        // A free product needs no payment. The code goes back to an existing list
                        // page, or pushes a new one, after setting the refresh flags.
                        if (memberShipPayGateProductFromSU.IsFreeProduct)
                        {
                            MethodExtensions.RefreshMembership = true;
                            if (isFromMembershipListPage)
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                MethodExtensions.RefreshGroupPlayManager = true;
                                await Application.Current.MainPage.Navigation.PushAsync(new MembershipListPage(null, true));

                            }
                        }
                        else
                        {
                            // Paid products carry the pay gate ids from membershipData. The
                            // product is handed to the list page below, or to a newly pushed one.
                            memberShipPayGateProductFromSU.ProductIdList = membershipData.MembershipPayGateDetails.ProductIdList;
                            memberShipPayGateProductFromSU.SUGroupId = membershipData.MembershipPayGateDetails.SUGroupId;
                            memberShipPayGateProductFromSU.InnerId = membershipData.MembershipPayGateDetails.InnerId;

                            if (isFromMembershipListPage)
                            {
                                ((MembershipListPage)Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]).membershipPayGateDetails = memberShipPayGateProductFromSU;
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                MethodExtensions.RefreshGroupPlayManager = true;
                                var membershipListPageforGroupPlay = new MembershipListPage(null, true);
                                membershipListPageforGroupPlay.membershipPayGateDetails = memberShipPayGateProductFromSU;
                                await Application.Current.MainPage.Navigation.PushAsync(membershipListPageforGroupPlay);
                            }
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, null);
                    }

                    return;
                }


                // Group play path. The session is loaded for the chosen date, or for now, with the
                // app's stored location.
                ShowPopup(ProgressLoadingView, true);
                var service = new GroupPlayServices();

                // Uses the invariant-looking "yyyy-MM-dd HH:mm" pattern, but with the current
                // culture's formatting.
                string dateSelected = GroupPlayDate != null ? GroupPlayDate.Value.ToString("yyyy-MM-dd HH:mm") : DateTime.Now.ToString("yyyy-MM-dd HH:mm");


                var obj = new GetGroupPlayDetailsForDateModel() { CommunityId = CommunityId, GroupPlayManagerId = TeamOrGroupPlayManagerId, SelectedDateForApp = dateSelected, Username = Helpers.Settings.UserName, Lat = MethodExtensions.Lat, Lng = MethodExtensions.Lng };
                var groupPlayManagerDetails = await service.getGroupPlayAllDetail_V2(obj);
                ClosePopup();

                if (groupPlayManagerDetails != null)
                {
                    // Request that marks the member available. By default it lists only MemberId
                    // and allows refunds if the member is later removed.
                    var data = new MovePlayers();

                    data.ActionType = GroupPlayAction;
                    data.Category = groupPlayManagerDetails.Category;
                    data.Id = CommunityId;
                    data.AvailablePlayers.Add(MemberId);
                    data.GroupPlayId = groupPlayManagerDetails.GroupPlayInput.Id;
                    data.GroupPlayManagerId = groupPlayManagerDetails.GroupPlayManagerId;
                    data.Username = Helpers.Settings.UserName;
                    data.GroupPlayDateTime = MethodExtensions.GroupPlayDateTime(groupPlayManagerDetails.GroupPlayInput.GroupPlayDate, groupPlayManagerDetails.GroupPlayInput.GroupPlayTime, "dd/MM/yyyy HH:mm");
                    data.MakeRefundOnRemove = true;
                    data.GpType = groupPlayManagerDetails.GpType;
                    data.IsLadderSignup = groupPlayManagerDetails.IsLadderSignup;
                    data.ActivityType = groupPlayManagerDetails.ActivityType;

                    // Super sessions replace the single member with a pair: the signed-in member
                    // and PartnerMemberId. The list always has two entries, so the pair is set
                    // even when the partner id is empty.
                    if (GPType == GpType.Super)
                    {
                        data.AvailablePlayers.Clear();
                        var members = new List<string>() { Helpers.Settings.CurrentCommunityCurrentMemberId, PartnerMemberId };

                        if (members.IsNotNullAndEmpty())
                        {
                            data.DoublesPair = new Pair() { Members = members };
                        }
                    }

                    // The lowest eligible price takes precedence over the list price when the
                    // server provides one.
                    var amount = groupPlayManagerDetails.GroupPlayInput.LowestEligiblePrice ?? groupPlayManagerDetails.GroupPlayInput.Amount;

                    bool isReserve = false;

                    // With a positive price and a full session, the user must agree to join as a
                    // reserve. Declining refreshes the manager and closes the page.
                    if (groupPlayManagerDetails.GroupPlayInput.EnablePayGate && amount.IsNotNull())
                    {
                        if (amount > 0)
                        {
                            // MaxPlayers 0 means the session is never treated as full. With
                            // MaxPlayers 10 and 10 players already available, the reserve prompt
                            // appears.
                            if (groupPlayManagerDetails.GroupPlayInput.MaxPlayers != 0 && groupPlayManagerDetails.AvailablePlayersWithProfilePicCount >= groupPlayManagerDetails.GroupPlayInput.MaxPlayers)
                            {
                                if (await DisplayAlert("", ApplicationConfiguration.ReserveConfirmationMessageApp, "Continue", "Cancel"))
                                {
                                    isReserve = true;
                                }
                                else
                                {
                                    MethodExtensions.RefreshGroupPlayManager = true;
                                    await Application.Current.MainPage.Navigation.PopAsync();
                                    return;
                                }
                            }
                        }
                    }

                    // Payment is taken only when the member is not a reserve and the price is
                    // positive. A reserve or a zero price goes straight to posting availability.
                    if (!isReserve && groupPlayManagerDetails.GroupPlayInput.EnablePayGate && amount.IsNotNull())
                    {
                        if (amount > 0)
                        {
                            data.GroupPlayManagerName = groupPlayManagerDetails.GroupPlayManagerName;
                            data.EnablePayGate = groupPlayManagerDetails.GroupPlayInput.EnablePayGate;

                            // Payment context for the group play charge, with the merchant and
                            // publishable key taken from the session.
                            MakePaymentModel PaymentData = new MakePaymentModel
                            {
                                RoutInfo = "GroupPlay",
                                MerchantId = groupPlayManagerDetails.GroupPlayInput.PaymentRecipientId,
                                MerchantName = groupPlayManagerDetails.GroupPlayInput.PaymentRecipient,
                                StripeKey = groupPlayManagerDetails.GroupPlayInput.StripePublishableKey
                            };

                            // Super pairs fetch their price from the server, based on whether the
                            // partner is already signed up. A failure is swallowed and the charge
                            // amount keeps its default.
                            if (GPType == GpType.Super)
                            {
                                try
                                {
                                    var request = new GetLowestSignupPriceInput()
                                    {
                                        CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                                        ActivityId = TeamOrGroupPlayManagerId,
                                        MembersId = Helpers.Settings.CurrentCommunityCurrentMemberId
                                    };

                                    // The partner id is sent whenever it is not null, even when it
                                    // is empty.
                                    if (PartnerMemberId != null)
                                    {
                                        request.PartnerId = PartnerMemberId;
                                    }

                                    request.IsMemberSignedup = false;

                                    if (IsPartnerSignedup)
                                    {
                                        request.IsPartnerSignedup = true;
                                    }
                                    else
                                    {
                                        request.IsPartnerSignedup = false;
                                    }

                                    var groupPlayService = new GroupPlayServices();

                                    ShowPopup(ProgressLoadingView, true);
                                    var result = await GroupPlayServices.GetLowestSignupPrice(request);
                                    ClosePopup();

                                    if (result != null)
                                    {
                                        // The server returns the price as text, which is converted
                                        // to a double.
                                        PaymentData.ChargeAmount = Convert.ToDouble(result);
                                    }
                                    else
                                    {
                                        await DisplayAlert("Failed", result, "Cancel");
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                data.SignupAmount = groupPlayManagerDetails.GroupPlayInput.Amount;
                                // Despite its name, this holds member ids as comma-separated text:
                                // the signed-in member's id, followed by the partner's when the
                                // partner still has to pay.
                                data.PaymentMembersCount = Helpers.Settings.CurrentCommunityCurrentMemberId;

                                if (!IsPartnerSignedup)
                                {
                                    data.PaymentMembersCount = data.PaymentMembersCount + "," + PartnerMemberId;
                                }
                            }
                            else
                            {
                                PaymentData.ChargeAmount = amount.Value;
                            }


                            // A missing session date becomes default(DateTime) on the payment
                            // model.
                            PaymentData.CurrentBalance = groupPlayManagerDetails.GroupPlayInput.MemberBalanceForMerchant;
                            PaymentData.EventName = groupPlayManagerDetails.GroupPlayManagerName;
                            PaymentData.EventDate = groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.GetValueOrDefault();
                            PaymentData.EnableOfflinePayments = groupPlayManagerDetails.GroupPlayInput.EnableOfflinePayments;


                            var reserveConfirmationMessage = "";

                            // The confirmation text is built only for a real date, not the
                            // 01/01/0001 placeholder, and only when making the member available.
                            if (groupPlayManagerDetails.GroupPlayInput.GroupPlayDate != null && groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.HasValue)
                            {
                                if (!groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Contains("01/01/0001") && GroupPlayAction == "MakeAvailable")
                                {
                                    reserveConfirmationMessage = "You're signed up to " + groupPlayManagerDetails.GroupPlayManagerName + " on " + groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.Value.ToString("dd/MM/yyyy");
                                }
                            }

                            // A team challenge for someone not yet in the group goes to the
                            // fitness tracker page with the payment details. Every other case uses
                            // the standard payment page.
                            if (groupPlayManagerDetails.ChallengeType == ChallengeType.Team && groupPlayManagerDetails.AlreadyGroupMember == false)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, PaymentData, true, reserveConfirmationMessage, groupPlayManagerDetails.ChallengeId));
                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new MakePayment(PaymentData, null, data, false, null, groupPlayManagerDetails.GpType == GpType.Membership, reserveConfirmationMessage));
                            }
                        }
                        else
                        {
                            // Paygated but with a price of zero or less: the same challenge check
                            // applies, after which availability is posted without payment.
                            if (groupPlayManagerDetails.ChallengeType == ChallengeType.Team && groupPlayManagerDetails.AlreadyGroupMember == false)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, null, false, "", groupPlayManagerDetails.ChallengeId));
                                return;
                            }

                            // Posts availability directly. Only the exact reply "Success" counts
                            // as success.
                            var service_ = new GroupPlayServices();
                            string response = "";
                            ShowPopup(ProgressLoadingView, true);
                            response = await service_.UpdateGroupPlayPlayerAvailable(data);
                            ClosePopup();

                            if (response == "Success")
                            {
                                // For match play and leaderboard challenges, a SignupDetailPage
                                // just below is removed and the challenge result views are flagged
                                // to refresh. Other sessions get the group play refresh flag and,
                                // when a real date is set, a confirmation alert.
                                if (data.GpType == GpType.MatchPlayChallenge || data.GpType == GpType.LeadeboardChallenge)
                                {
                                    var currentPopUpPageCount = Application.Current.MainPage.Navigation.NavigationStack.Count;
                                    var currentPage = Application.Current.MainPage.Navigation.NavigationStack[currentPopUpPageCount - 2];
                                    if (currentPage.GetType().Name == typeof(SignupDetailPage).Name)
                                    {
                                        ViewModels.Challenges.ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = ViewModels.Challenges.ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
                                        Application.Current.MainPage.Navigation.RemovePage(currentPage);
                                    }
                                }
                                else
                                {
                                    // Shown on the top page, and awaited, so that the alert
                                    // finishes before the pop below.
                                    MethodExtensions.RefreshGroupPlayManager = true;

                                    if (groupPlayManagerDetails.GroupPlayInput.GroupPlayDate != null && groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.HasValue)
                                    {
                                        if (!groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Contains("01/01/0001") && GroupPlayAction == "MakeAvailable" && isReserve == false)
                                        {
                                            var reserveConfirmationMessage = "You're signed up to " + groupPlayManagerDetails.GroupPlayManagerName + " on " + groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.Value.ToString("dd/MM/yyyy");
                                            await (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).DisplayAlert("Confirmation", reserveConfirmationMessage, "Ok");

                                        }
                                    }
                                }

                                // Closes this page after a successful post, landing on whatever
                                // remains below it.
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                await DisplayAlert("Failed", response, "Cancel");
                            }
                        }
                    }
                    else
                    {
                        // No paygate, or joining as a reserve. The flow mirrors the zero-price
                        // branch above: the challenge check, then a direct availability post.
                        if (groupPlayManagerDetails.ChallengeType == ChallengeType.Team && groupPlayManagerDetails.AlreadyGroupMember == false)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, null, false, "", groupPlayManagerDetails.ChallengeId));
                            return;
                        }

                        // A reserve reaches this post and is added without any payment.
                        var service_ = new GroupPlayServices();
                        string response = "";
                        ShowPopup(ProgressLoadingView, true);
                        response = await service_.UpdateGroupPlayPlayerAvailable(data);
                        ClosePopup();
                        if (response == "Success")
                        {
                            if (data.GpType == GpType.MatchPlayChallenge || data.GpType == GpType.LeadeboardChallenge)
                            {
                                var currentPopUpPageCount = Application.Current.MainPage.Navigation.NavigationStack.Count;
                                var currentPage = Application.Current.MainPage.Navigation.NavigationStack[currentPopUpPageCount - 2];
                                if (currentPage.GetType().Name == typeof(SignupDetailPage).Name)
                                {
                                    ViewModels.Challenges.ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = ViewModels.Challenges.ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
                                    Application.Current.MainPage.Navigation.RemovePage(currentPage);
                                }
                            }
                            else
                            {
                                MethodExtensions.RefreshGroupPlayManager = true;

                                if (groupPlayManagerDetails.GroupPlayInput.GroupPlayDate != null && groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.HasValue)
                                {
                                    if (!groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Contains("01/01/0001") && GroupPlayAction == "MakeAvailable" && isReserve == false)
                                    {
                                        var reserveConfirmationMessage = "You're signed up to " + groupPlayManagerDetails.GroupPlayManagerName + " on " + groupPlayManagerDetails.GroupPlayInput.GroupPlayDate.Value.ToString("dd/MM/yyyy");
                                        await (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).DisplayAlert("Confirmation", reserveConfirmationMessage, "Ok");

                                    }
                                }
                            }

                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("Failed", response, "Cancel");
                        }
                    }

                }
                else
                {
                    await DisplayAlert("Failed", "Sorry! data not found", "Cancel");
                }
            }
            catch (Exception)
            {
                // Closes any overlay left open by the failing call before showing the generic
                // error.
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }


        }

        void JoinButtonForSignups_Clicked(object sender, EventArgs e)
        {
            JoinGroupPlay();
        }

        /// <summary>
        /// Continues an event apply after the user picks how many teams to create. The server
        /// checks the count. A message reopens the popup with that message as an error, a pay gate
        /// opens payment for a "multiple" entry, and success unwinds the eligibility pages as the
        /// single apply does.
        /// </summary>
        async void TeamConfirmPopup_Success(object sender, MultipleTeamConfirmPopupModel e)
        {
            try
            {
                // A local overlay that hides the page's shared one for this handler only.
                var ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
                // Closes the confirm popup before the loading overlay is shown.
                ClosePopup();

                ShowPopup(ProgressLoadingView, true);
                // Uses the signed-in member and the event view model's ids. A null NoOfTeams is
                // sent as 0.
                var obj = new TeamEligibilityInput()
                {
                    TeamTypeId = eventCategoryTeamSubViewModel.TeamTypeId,
                    TeamCategoryId = eventCategoryTeamSubViewModel.TeamCategoryId,
                    TeamId = eventCategoryTeamSubViewModel.TeamId,
                    MemberId = Helpers.Settings.CurrentCommunityCurrentMemberId,
                    CommunityId = Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                    Flag = eventCategoryTeamSubViewModel.Flag,
                    CompetitionId = eventCategoryTeamSubViewModel.CompetitionId,
                    NumberOfTeamsToCreate = e.NoOfTeams.GetValueOrDefault(),
                    UserName = Helpers.Settings.UserName
                };


                // Returns a result object whose Message, IsPaygate and ApplySuccess are checked in
                // that order. A null result shows the generic error.
                var dd = await EventsServices.CheckMultipleCompetitionTeams(obj);
                ClosePopup();





                if (dd != null)
                {
                    if (dd.Message.IsNotNullAndEmpty())
                    {
                        e.ErrorMessage = dd.Message;
                        TeamConfirmPopup.LoadData(e);
                        ShowPopup(TeamConfirmPopup, 0, 0, true);
                        return;
                    }
                    else if (dd.IsPaygate)
                    {

                        // The amount is used for both Amount and Total, and the chosen team count
                        // is carried along for the payment page.
                        var competitionPaymentModel = new EventCompetitionPaymentModel()
                        {
                            IsDeferrable = dd.IsDeferrable,
                            IsAllowedOffline = dd.IsAllowedOffline,
                            HasOfflineFunds = dd.HasOfflineFunds,
                            TeamCompetitionName = eventCategoryTeamSubViewModel.CompetitionName,
                            Amount = dd.Amount,
                            TeamCount = e.NoOfTeams.GetValueOrDefault(),
                            PaymentType = "multiple",
                            Total = dd.Amount,
                            StripeAccountId = dd.StripeAccountId
                        };


                        var SelectedCompPayGate = new CompPaymentPaygateView()
                        {
                            EventCompetitionPaymentModel = competitionPaymentModel
                        };
                        await Application.Current.MainPage.Navigation.PushAsync(new Views.Activities.Events.EventPaymentPage(SelectedCompPayGate, eventCategoryTeamSubViewModel, LinkedDataPartialViewInputForMultipleTeamEntry));
                    }
                    else if (dd.ApplySuccess)
                    {
                        // Same unwinding as the single apply: remove another eligibility page
                        // below this one, read the stack again, remove an
                        // EventCategoryEligibilityPage if it is now below, then pop.
                        var currentPage = Application.Current.MainPage.Navigation.NavigationStack[(Application.Current.MainPage.Navigation.NavigationStack.Count - 2)];

                        if (currentPage.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                        {
                            Application.Current.MainPage.Navigation.RemovePage(currentPage);
                        }

                        currentPage = Application.Current.MainPage.Navigation.NavigationStack[(Application.Current.MainPage.Navigation.NavigationStack.Count - 2)];
                        if (currentPage.GetType().Name == typeof(EventCategoryEligibilityPage).Name)
                        {
                            Application.Current.MainPage.Navigation.RemovePage(currentPage);
                        }
                        await Application.Current.MainPage.Navigation.PopAsync();
                        DependencyService.Get<IToastNotification>().ShowMessage("Teams created successfully");
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Decides during rendering whether a dependent field should start visible. It returns true
        /// and shows the label row only when the field's name is in the revealed list. Otherwise it
        /// returns false and leaves the label row hidden. The separator is not touched in either
        /// case.
        /// </summary>
        bool ShowDependantFieldFirstTime(string fieldName, List<string> dependantFields, Grid labelGrid)
        {
            try
            {
                // An empty list behaves like no match, so the field stays hidden.
                if (dependantFields.IsNotNullAndEmpty() && dependantFields.Any(x => x == fieldName))
                {
                    labelGrid.IsVisible = true;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Runs when a list picker changes. It first hides the fields the previous selection
        /// revealed, then reveals the ones tied to the new value. For example, if choosing "A" for
        /// Type reveals x and y, switching to "B" hides x and y and then shows B's fields. Choosing
        /// the empty placeholder only hides.
        /// </summary>
        async void UserDataFieldsDependenciesVisibility(string fieldName, string fieldValue)
        {
            try
            {
                // Fields without DependentFields are ignored, so ordinary pickers change no
                // visibility.
                var currentField = UserDetailLinkedData.UserDataToDisplayForMobile.FirstOrDefault(x => x.FieldName == fieldName);
                if (currentField.IsNotNull() && currentField.DependentFields.IsNotNullAndEmpty())
                {
                    // Fields that are visible on their own are never hidden by this method, even
                    // when a dependency rule also lists them.
                    var FieldsWithoutDependent = UserDetailLinkedData.UserDataToDisplayForMobile.Where(x => !x.IsFromDependentSoHide);

                    // Controls, label rows and separators are found by ClassId: the field name,
                    // the name + "label", and the name + "separator".
                    if (UserCurrentSelectedFieldValue.IsNotNullAndEmpty() && UserCurrentSelectedFieldValue.ContainsKey(fieldName))
                    {
                        var CurrentSelectedDependencyControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() && UserCurrentSelectedFieldValue[fieldName].Any(z => z == x.ClassId))?.ToList();
                        var CurrentSelectedDependencyControlLabel = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() && UserCurrentSelectedFieldValue[fieldName].Any(z => z + "label" == x.ClassId))?.ToList();
                        var CurrentSelectedDependencyControlSeparator = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() && UserCurrentSelectedFieldValue[fieldName].Any(z => z + "separator" == x.ClassId))?.ToList();

                        for (int i = 0; i < CurrentSelectedDependencyControl.Count; i++)
                        {
                            // Tests the i-th matched control against the always-visible fields.
                            // The label and separator at the same position in their own lists are
                            // hidden along with it.
                            if (!FieldsWithoutDependent.Any(x => x.FieldName == CurrentSelectedDependencyControl[i].ClassId))
                            {
                                if (CurrentSelectedDependencyControl.IsNotNullOrEmpty() && CurrentSelectedDependencyControl.Count > i)
                                {
                                    CurrentSelectedDependencyControl[i].IsVisible = false;
                                }

                                if (CurrentSelectedDependencyControlLabel.IsNotNullOrEmpty() && CurrentSelectedDependencyControlLabel.Count > i)
                                {
                                    CurrentSelectedDependencyControlLabel[i].IsVisible = false;
                                }

                                if (CurrentSelectedDependencyControlSeparator.IsNotNullOrEmpty() && CurrentSelectedDependencyControlSeparator.Count > i)
                                {
                                    CurrentSelectedDependencyControlSeparator[i].IsVisible = false;
                                }
                            }
                        }
                    }

                    // Only the first DependentFields entry whose Value equals the new value
                    // counts, and only for a non-empty value.
                    var DependencyFields = currentField.DependentFields.FirstOrDefault(x => x.Value == fieldValue && x.Value.IsNotNullAndEmpty())?.Fields;

                    // Controls that do not exist yet match nothing. The field names are still
                    // recorded below, so LoadData can reveal fields rendered later in the same
                    // pass.
                    if (DependencyFields.IsNotNullAndEmpty())
                    {
                        var DependencyFieldsControl = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() && DependencyFields.Any(z => z == x.ClassId))?.ToList();

                        var DependencyFieldsControlLabel = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() && DependencyFields.Any(z => z + "label" == x.ClassId))?.ToList();

                        var DependencyFieldsControlSeparator = UserOtherDetails.Children?.Where(x => x.ClassId.IsNotNullOrEmpty() && DependencyFields.Any(z => z + "separator" == x.ClassId))?.ToList();

                        // Replaces the fields recorded for this picker. When the new value reveals
                        // nothing, the old entry stays, and the next change hides those fields
                        // again without harm.
                        UserCurrentSelectedFieldValue.AddOrUpdate(fieldName, DependencyFields);

                        // Shows each matched control, and the label row and separator at the same
                        // position in their lists.
                        for (int i = 0; i < DependencyFieldsControl.Count; i++)
                        {
                            if (DependencyFieldsControl.IsNotNullOrEmpty() && DependencyFieldsControl.Count > i)
                            {
                                DependencyFieldsControl[i].IsVisible = true;
                            }
                            if (DependencyFieldsControlLabel.IsNotNullOrEmpty() && DependencyFieldsControlLabel.Count > i)
                            {
                                DependencyFieldsControlLabel[i].IsVisible = true;

                            }
                            if (DependencyFieldsControlSeparator.IsNotNullOrEmpty() && DependencyFieldsControlSeparator.Count > i)
                            {
                                DependencyFieldsControlSeparator[i].IsVisible = true;
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
    }
}
