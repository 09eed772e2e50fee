/*
 * Collects a new community member's details, sends them through MemberServices.AddMember, and then
 * follows whatever next step the server's reply asks for. The constructor builds three panels
 * stacked in one scroll view: the entry form, an "account already exists" panel and a "possible
 * duplicates" panel. Event handlers switch between them by setting IsVisible. NextButton_Clicked
 * checks the form, fills an AddMemberInput and keeps the reply in res. The step-two buttons then
 * mark the user's choice on that same object and send it again. A reply can open a linked-data or
 * eligibility page, end with a success alert and close the page, or reset the form so another
 * member can be entered.
 */
using System;

using Xamarin.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    /// <summary>
    /// The page works as a small state machine over stkFirstLayout, stkMainAlreadyExistLayout and
    /// stkMainDuplicateLayout. Handlers move between steps by changing visibility. The step-two
    /// handlers depend on res and on the selection fields left behind by the first submission, so
    /// they only make sense after NextButton_Clicked has stored a reply.
    /// </summary>
    public class AddMemberPage : CustomContentPage
    {
        /// <summary>
        /// Public static flag read in OnAppearing. While it is set, the next appearance of any
        /// instance of this page clears the form and lowers the flag again.
        /// </summary>
        public static bool IsAddNewMember;

        ScrollView PageScrollView;
        /// <summary>
        /// Holds an existing account's community list at a fixed height of 200, so a long list
        /// scrolls inside the panel and the buttons under it stay in place.
        /// </summary>
        ScrollView scrollAlreadyExistlst;
        private readonly HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        private readonly HeaderWithLableView LabelHeaderView = new HeaderWithLableView();

        /// <summary>
        /// entEmaliAddress is judged valid through the EmailBehav behaviour attached to it, not by
        /// reading its text directly.
        /// </summary>
        private MyEntry entName, entEmaliAddress;
        /// <summary>
        /// The child fields serve both dependant options. The parent name and email are read only
        /// when the linked-to-parent option is checked.
        /// </summary>
        private MyEntry entWithEmailChildName, entWithEmailChildParentName, entWithEmailChildParentEmail, entWithEmailChildAddress;
        /// <summary>
        /// The radio buttons are plain images. The chosen option is found by comparing an image's
        /// Source with CustomImages.RadioCheckImageSource, so every handler that checks an option
        /// assigns exactly that value, and unchecked images get the string "radio_empty.png".
        /// </summary>
        private Image rdNewChild, rdNewChildWithEmail, rdNewChildWithoutEmail, rdDuplicate, rdCreateNewChild;
        /// <summary>
        /// stkMemberList receives one label per community for an existing account.
        /// NewDuplicateListView is emptied and rebuilt for every duplicate reply.
        /// </summary>
        StackLayout stkMainAlreadyExistLayout, stkFirstLayout, stkMemberList, stkPossibleDuplicateCommunity, stkMainDuplicateLayout, NewDuplicateListView;
        /// <summary>
        /// One recogniser is shared by the create-new radio and every duplicate-row radio.
        /// TGRNewDuplicate_Tapped tells them apart by the tapped image's ClassId.
        /// </summary>
        TapGestureRecognizer TGRNewDuplicate = new TapGestureRecognizer();
        Label lblAdreadyExistMemberName, lblDuplicateChild, lblCreateNewChild, lblSelectAnyOneOption;

        /// <summary>
        /// Date-of-birth pickers. Their Value strings feed DateTime.DaysInMonth when the day list
        /// is rebuilt, and they also form the day/month/year string sent in the request.
        /// </summary>
        CustomListPicker DatePicker = new CustomListPicker("Day");
        CustomListPicker MonthPicker = new CustomListPicker("Month");
        CustomListPicker YearPicker = new CustomListPicker("Year");

        /// <summary>
        /// These behaviours are attached to the email entries in the constructor.
        /// NextButton_Clicked reads their IsValid before it submits, so an entry without its
        /// behaviour would never count as valid.
        /// </summary>
        public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();
        public EmailValidatorBehavior EmailBehavWithEmailChildParentEmail = new EmailValidatorBehavior();
        public EmailValidatorBehavior EmailBehav1 = new EmailValidatorBehavior();

        /// <summary>
        /// SelectedClassId holds "CreateNewMember", "ExistingUserSelected" or a row index string,
        /// and the step-two handlers switch on it. selectedMemberEmailAddress holds the email of
        /// the existing account picked in the duplicate panel.
        /// </summary>
        private string SelectedClassId = "CreateNewMember", selectedMemberEmailAddress;
        /// <summary>
        /// Position of the chosen match in lstMembersCommunities. BtnNextDuplicate_Clicked uses it
        /// to look up that match's AccountType.
        /// </summary>
        private int selectedMemberIndex;
        /// <summary>
        /// Context from the caller that is copied into each request. groupPlayDate is rewritten in
        /// place by NextButton_Clicked, so later submissions see the converted form.
        /// </summary>
        private string activityId, categoryId, groupPlayManagerId = string.Empty,
            groupPlayId, groupPlayDate;
        /// <summary>
        /// Latest reply from MemberServices.AddMember. Both step-two handlers change this same
        /// object and send it back, so it must come from a first submission before they run.
        /// </summary>
        private AddMemberInput res = new AddMemberInput();
        /// <summary>
        /// Matches from a duplicate reply, with child entries first and parent entries after them.
        /// Each row's radio ClassId is that entry's index in this list.
        /// </summary>
        List<MembersCommunities> lstMembersCommunities = new List<MembersCommunities>();

        /// <summary>
        /// Address editor whose text is set only through the autocomplete popup wired below.
        /// </summary>
        LocationEditor Location;
        /// <summary>
        /// Overlay shown while a request to MemberServices.AddMember is being awaited.
        /// </summary>
        private readonly LoadingView ProgressLoadingView = new LoadingView("Loading");

        /// <summary>
        /// addMemberType decides whether the request is marked as coming from a team hub or a group
        /// play manager. gpType then picks the group or session variant.
        /// </summary>
        private AddMemberType addMemberType;
        private GpType gpType;

        /// <summary>
        /// Container for the duplicate rows. Each match adds one horizontal StackLayout, with the
        /// label at index 0 and the radio image at index 1, followed by one plain label per
        /// community. TGRNewDuplicate_Tapped relies on exactly that shape.
        /// </summary>
        StackLayout stkLstRow = new StackLayout();

        /// <summary>
        /// Every parameter except addMemberType is optional and defaults to empty or null. The
        /// values are stored for building requests and for the pages pushed after a reply.
        /// </summary>
        public AddMemberPage(AddMemberType addMemberType, string activityId = "", string categoryId = "", string groupPlayManagerId = "", GpType gpType = GpType.Add
            , string groupPlayId = null, string groupPlayDate = null)
        {
            // Any exception while the page is built is passed to ExceptionHelper.CommanException.
            // The page then keeps only the parts assigned before the failure.
            try
            {
                this.addMemberType = addMemberType;
                this.activityId = activityId;
                this.categoryId = categoryId;
                this.groupPlayManagerId = groupPlayManagerId;
                this.gpType = gpType;
                this.groupPlayId = groupPlayId;
                this.groupPlayDate = groupPlayDate;

                // Subscribed once here. The duplicate-row images created later attach this same
                // recogniser, so every radio in the duplicate panel goes through one handler.
                TGRNewDuplicate.Tapped += TGRNewDuplicate_Tapped;

                LabelHeaderView.HeaderlblText.Text = "Add Member";
                LabelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
                LabelHeaderView.LeftImageStack.IsVisible = true;

                var lblAddmemberType = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "What type of member are you adding ?", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 20 };

                var lblActIfYouHaveEmailAdd = new MyLabel { Text = "A new user with their own email address, who will activate the account you are creating for them (user's own email address required)", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };
                // The own-email option starts checked, which matches stkNewChildDetail being the
                // only detail panel that is visible at first.
                rdNewChild = new Image { Source = CustomImages.RadioCheckImageSource, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 20, WidthRequest = 20 };
                StackLayout stkNewChild = new StackLayout { Padding = 5, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Children = { rdNewChild, lblActIfYouHaveEmailAdd } };

                var lblIfYouHaveEmailAddress = new MyLabel { Text = "A dependant/young person, linked to a parent account", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };
                rdNewChildWithEmail = new Image { Source = "radio_empty.png", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 20, WidthRequest = 20 };
                StackLayout stkNewChildWithEmail = new StackLayout { Padding = 5, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Children = { rdNewChildWithEmail, lblIfYouHaveEmailAddress } };

                var lblIfYouDoesntHaveEmailAddress = new MyLabel { Text = "A dependant/young person, not linked to any other account", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };
                rdNewChildWithoutEmail = new Image { Source = "radio_empty.png", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, HeightRequest = 20, WidthRequest = 20 };
                StackLayout stkNewChildWithoutEmail = new StackLayout { Padding = 5, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Children = { rdNewChildWithoutEmail, lblIfYouDoesntHaveEmailAddress } };

                var lblAdditiondetailForNewWithMail = new MyLabel { Text = "Use this option only if you have the person's email address. They will need to use that email address to access the account we will create for them", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };

                var lblNamelblHeader = new MyLabel { Text = "Name", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                entName = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Plain, Placeholder = "Name *" };
                var lblEmailAddressHeader = new MyLabel { Text = "Email Address", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                entEmaliAddress = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Email, Placeholder = "Email Address" };
                // Attaching the behaviour is what makes EmailBehav.IsValid follow this entry's
                // text.
                entEmaliAddress.Behaviors.Add(EmailBehav);
                StackLayout stkComman = new StackLayout { Padding = 5, Orientation = StackOrientation.Vertical, Children = { lblNamelblHeader, entName, lblEmailAddressHeader, entEmaliAddress } };

                var lblAdditiondetailForNewEmail = new MyLabel { Text = "Use this option if you are adding a dependant/young person who won't access the account we will create for them, but where you have an email address that we can use to create a parent account to which we will link this dependant/young person.", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };

                var lblChildNamelblHeader = new MyLabel { Text = "Child's Name", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                entWithEmailChildName = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Plain, Placeholder = "Child's Name *" };

                var lblChildDate = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Child's Date of Birth" };
                var dobGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star)}
                    },
                    ColumnSpacing = 2,
                    RowSpacing = 0,
                };
                #region DOB Picker
                // The columns run year, month, day. This order invites picking the year first, so
                // GetDaysOfMonth can use the real year instead of the current one.
                dobGrid.Children.Add(YearPicker, 0, 0);
                dobGrid.Children.Add(MonthPicker, 1, 0);
                dobGrid.Children.Add(DatePicker, 2, 0);

                // Each month item uses the culture's abbreviated name as its title and a two-digit
                // string as its value. For example, i = 2 gives Value "02", which GetLeapYearDays
                // compares against, so the zero padding is needed.
                var monthdata = new List<ListData>();
                monthdata.Clear();
                string month = null;
                // GetInstance(null) returns the current culture's format info, so the month titles
                // follow the device language.
                DateTimeFormatInfo dfi = DateTimeFormatInfo.GetInstance(null);
                for (int i = 1; i <= 12; i++)
                {
                    // Single-digit months get a leading zero. For example, 9 becomes "09" and 10
                    // stays "10".
                    if (i < 10)
                        month = "0" + Convert.ToString(i);
                    else
                        month = Convert.ToString(i);
                    var strMname = dfi.GetAbbreviatedMonthName(i);
                    monthdata.Add(new ListData { Title = strMname, Value = month });
                }
                // Fills the day picker with 1 to 31 before any month is chosen, so a day can be
                // picked up front.
                getdays(31);

                MonthPicker.ItemSource(monthdata);

                List<ListData> yeardata = new List<ListData>();
                yeardata.Clear();
                // Years run from the current year down to 1919 inclusive, newest first.
                for (var i = DateTime.Now.Year; i >= 1919; i--)
                {
                    yeardata.Add(new ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                }
                YearPicker.ItemSource(yeardata);
                // A change of month or year rebuilds the day list. Both handlers call getdays,
                // which clears the chosen day.
                MonthPicker.ItemSelected += GetDaysOfMonth;
                YearPicker.ItemSelected += GetLeapYearDays;
                #endregion DOB Picker

                var lblChildAddresslblHeader = new MyLabel { Text = "Child's Address", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                entWithEmailChildAddress = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Plain, Placeholder = "Address" };

                // This assignment replaces the entry created above. The entry assigned here is the
                // one placed in stkCommanforChild, so it is the one that validation and the
                // request read.
                entWithEmailChildName = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Plain, Placeholder = "Child's Name *" };

                // Text starts as "Location", the same as the placeholder. That text is what the
                // request carries as the child address until the user picks an address.
                Location = new LocationEditor
                {
                    WidthRequest = 200,
                    Style = CustomStyles.LocationEntryStyle,
                    Placeholder = "Location",
                    Text = "Location",
                    VerticalOptions = LayoutOptions.Center
                };

                // Focusing the editor never opens the keyboard. It drops focus at once and shows
                // the autocomplete popup on the page currently on screen.
                Location.Focused += (object sender, FocusEventArgs e) =>
                {
                    Location.Unfocus();
                    var addressPopup = new AutoCompleteLocationPopup(false);

                    // The popup is shown on the visible page: the CurrentPage of a NavigationPage,
                    // or otherwise the main page itself, cast to CustomContentPage for ShowPopup.
                    // The test matches the exact NavigationPage type.
                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(addressPopup, 0, 0);
                    else
                        ((CustomContentPage)Application.Current.MainPage).ShowPopup(addressPopup, 0, 0);
                };

                // This is a static event, so the handler is attached to the popup type and not to
                // one popup instance. A null address leaves the text as it is.
                AutoCompleteLocationPopup.SelectAddressEvent += (object sender, AddressModel selectedAddress) =>
                {
                    try
                    {
                        // Only a non-null address is written, and focus is dropped again so the
                        // Focused handler isn't triggered by the update.
                        if (selectedAddress != null)
                        {
                            Location.Text = selectedAddress.Address;
                            Location.Unfocus();
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.CommanException(ex);
                    }
                };



                // The child fields are built once and not given a parent here. The two dependant
                // tap handlers move this one layout between their panels, because a view can sit
                // in only one parent at a time.
                StackLayout stkCommanforChild = new StackLayout { Orientation = StackOrientation.Vertical, Children = { lblChildNamelblHeader, entWithEmailChildName, lblChildDate, dobGrid, lblChildAddresslblHeader, Location } };

                var lblParentNamelblHeader = new MyLabel { Text = "Parent / Guardian's name *", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                entWithEmailChildParentName = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Plain, Placeholder = "Parent / Guardian's name *" };
                var lblParentEmailAddresslblHeader = new MyLabel { Text = "Parent / Guardian's email address *", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                entWithEmailChildParentEmail = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Email, Placeholder = "Parent / Guardian's email address *" };
                entWithEmailChildParentEmail.Behaviors.Add(EmailBehavWithEmailChildParentEmail);

                // Empty slot at the top of the parent details. It receives stkCommanforChild when
                // the linked-to-parent option is chosen, so the child fields appear above the
                // parent fields.
                StackLayout stkCommanWithEmail = new StackLayout { };
                StackLayout stkParentDetail = new StackLayout { Padding = 5, Orientation = StackOrientation.Vertical, Children = { stkCommanWithEmail, lblParentNamelblHeader, entWithEmailChildParentName, lblParentEmailAddresslblHeader, entWithEmailChildParentEmail } };

                var lblAdditiondetailChildOnly = new MyLabel { Text = "Use this option if you are adding a dependant/young person who won't access the account we will create for them, but where you have an email address that we can use to create a parent account to which we will link this dependant/young person.", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                StackLayout stkNewChildDetail = new StackLayout { Children = { lblAdditiondetailForNewWithMail, stkComman } };

                // The detail panels for the two dependant options start hidden. Each tap handler
                // shows exactly one of the three detail panels.
                StackLayout stkNewChildWithEmailDetail = new StackLayout { IsVisible = false, Children = { lblAdditiondetailForNewEmail, stkParentDetail } };
                StackLayout stkNewChildWithoutEmailDetail = new StackLayout { IsVisible = false, Children = { lblAdditiondetailChildOnly } };


                #region Tapped Event For Add New Member Page

                var tgrNewChild = new TapGestureRecognizer();
                // Choosing the own-email option shows the name and email fields. stkCommanforChild
                // stays where it is, because its current panel is now hidden.
                tgrNewChild.Tapped += (s, e) =>
                {
                    stkNewChildDetail.IsVisible = true;
                    stkNewChildWithEmailDetail.IsVisible = false;
                    stkNewChildWithoutEmailDetail.IsVisible = false;
                    rdNewChild.Source = CustomImages.RadioCheckImageSource;
                    rdNewChildWithEmail.Source = "radio_empty.png";
                    rdNewChildWithoutEmail.Source = "radio_empty.png";
                };
                stkNewChild.GestureRecognizers.Add(tgrNewChild);

                var tgrNewChildWithEmail = new TapGestureRecognizer();
                tgrNewChildWithEmail.Tapped += (s, e) =>
                {
                    stkNewChildDetail.IsVisible = false;
                    stkNewChildWithEmailDetail.IsVisible = true;
                    stkNewChildWithoutEmailDetail.IsVisible = false;
                    rdNewChild.Source = "radio_empty.png";
                    rdNewChildWithEmail.Source = CustomImages.RadioCheckImageSource;
                    rdNewChildWithoutEmail.Source = "radio_empty.png";
                    // The layout is moved only when needed. On the first tap Parent is null, so
                    // the as-cast gives null and the remove is skipped. Later taps first detach it
                    // from the without-email panel.
                    if (stkCommanforChild.Parent != stkCommanWithEmail)
                    {
                        (stkCommanforChild.Parent as StackLayout)?.Children.Remove(stkCommanforChild);
                        stkCommanWithEmail.Children.Add(stkCommanforChild);
                    }
                };
                stkNewChildWithEmail.GestureRecognizers.Add(tgrNewChildWithEmail);

                var tgrNewChildWithoutEmail = new TapGestureRecognizer();
                tgrNewChildWithoutEmail.Tapped += (s, e) =>
                {
                    stkNewChildDetail.IsVisible = false;
                    stkNewChildWithEmailDetail.IsVisible = false;
                    stkNewChildWithoutEmailDetail.IsVisible = true;
                    rdNewChild.Source = "radio_empty.png";
                    rdNewChildWithEmail.Source = "radio_empty.png";
                    rdNewChildWithoutEmail.Source = CustomImages.RadioCheckImageSource;
                    // Same move as above, toward the without-email panel. A tap on the already
                    // chosen option finds the layout in place and does nothing.
                    if (stkCommanforChild.Parent != stkNewChildWithoutEmailDetail)
                    {
                        (stkCommanforChild.Parent as StackLayout)?.Children.Remove(stkCommanforChild);
                        stkNewChildWithoutEmailDetail.Children.Add(stkCommanforChild);
                    }
                };
                stkNewChildWithoutEmail.GestureRecognizers.Add(tgrNewChildWithoutEmail);
                #endregion

                // Holds the three detail panels in fixed order. Only visibility changes between
                // them, so their order on screen never does.
                StackLayout stkNewChildAccount = new StackLayout { Children = { stkNewChildDetail, stkNewChildWithEmailDetail, stkNewChildWithoutEmailDetail } };

                MyButton btnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
                btnCancel.Clicked += CancelButton_Clicked;

                MyButton btnSave = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Next" };
                // Next runs the first step of the flow in NextButton_Clicked.
                btnSave.Clicked += NextButton_Clicked;

                var gridbtns = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) }
                    },
                    ColumnSpacing = 5,
                    Padding = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    RowSpacing = 0
                };
                gridbtns.Children.Add(btnCancel, 0, 0);
                gridbtns.Children.Add(btnSave, 1, 0);

                StackLayout stackLayout = new StackLayout { Spacing = 10, Padding = 5, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand
                    , Children = {
                        lblAddmemberType,
                        stkNewChild,
                        stkNewChildWithEmail,
                        stkNewChildWithoutEmail,
                        new SeparatorView(),
                        stkNewChildAccount,
                        gridbtns
                    }
                };



                Frame stkAddNewMemberTypeMain = new Frame
                {
                    Margin = 10,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    IsClippedToBounds = true,
                    CornerRadius = 5,
                    Content = stackLayout,
                    BorderColor = CustomColors.LightGrayColor,
                    BackgroundColor = Color.White,
                };


                // Wraps the entry form. BtnPrevious_Clicked and ResetAllFild show it again.
                stkFirstLayout = new StackLayout { Spacing = 5, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.StartAndExpand, Children = { stkAddNewMemberTypeMain } };

                var lblAlreadyExistMember = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "An account with this email address already exists", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 20 };
                lblAdreadyExistMemberName = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };

                stkMemberList = new StackLayout { };

                scrollAlreadyExistlst = new ScrollView { HeightRequest = 200, Content = stkMemberList, Padding = 0 };

                MyButton btnCancel1 = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
                btnCancel1.Clicked += CancelButton_Clicked;

                MyButton btnSave1 = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Next" };
                // Next and "Save And Add Another" share this handler. It tells them apart by the
                // button Text, so these captions are part of the logic.
                btnSave1.Clicked += BtnNextAlreadyExist_Clicked;

                MyButton btnPrevious = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Previous" };
                // Previous returns to the entry form with every field as it was typed.
                btnPrevious.Clicked += BtnPrevious_Clicked;

                MyButton btnAddMemNext = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Save And Add Another" };
                btnAddMemNext.Clicked += BtnNextAlreadyExist_Clicked;

                var btngrid = new Grid { Margin = 5, ColumnSpacing = 10, RowSpacing = 10, Padding = 5, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White
                    , ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    }
                };
                btngrid.Children.Add(btnPrevious, 0, 0);
                btngrid.Children.Add(btnAddMemNext, 1, 0);
                btngrid.Children.Add(btnCancel1, 0, 1);
                btngrid.Children.Add(btnSave1, 1, 1);

                var lblAlreadyExistYouCanJoinMember = new MyLabel { Text = "By continuing you will add this person as a member", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };
                var stackLayout1 = new StackLayout { Spacing = 10, Padding = 5, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand
                    , Children = {
                        lblAlreadyExistMember,
                        lblAdreadyExistMemberName,
                        scrollAlreadyExistlst,
                        lblAlreadyExistYouCanJoinMember,
                        btngrid
                    }
                };


                Frame stkMemberListEditor = new Frame
                {
                    Margin = 10,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    IsClippedToBounds = true,
                    CornerRadius = 5,
                    Content = stackLayout1,
                    BorderColor = CustomColors.LightGrayColor,
                    BackgroundColor = Color.White,
                };
                // Hidden until a reply reports that the email address is already in use.
                stkMainAlreadyExistLayout = new StackLayout { IsVisible = false, Spacing = 5, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.StartAndExpand, Children = { stkMemberListEditor } };

                

                var PossibleDuplicate = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Possible duplicates found!", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 20 };

                // Emptied and refilled for every duplicate reply.
                NewDuplicateListView = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };

                lblCreateNewChild = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };
                // ClassId "CreateNewMember" marks the create-new radio. It starts checked, so the
                // default step-two choice is a new account.
                rdCreateNewChild = new Image { ClassId = "CreateNewMember", Source = CustomImages.RadioCheckImageSource, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start, HeightRequest = 20, WidthRequest = 20 };
                StackLayout stkNewCreateNewChild = new StackLayout { Padding = 5, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Children = { rdCreateNewChild, lblCreateNewChild } };

                rdCreateNewChild.GestureRecognizers.Add(TGRNewDuplicate);

                lblSelectAnyOneOption = new MyLabel { Text = "You can proceed with one of these existing accounts or create a new one", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };

                MyButton dupBtnCancel = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Cancel" };
                dupBtnCancel.Clicked += CancelButton_Clicked;

                MyButton dupBtnSave = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Next" };
                // Next and "Save And Add Another" both call BtnNextDuplicate_Clicked, which
                // branches on the sender's Text.
                dupBtnSave.Clicked += BtnNextDuplicate_Clicked;

                MyButton dupBtnPrevious = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = "Previous" };
                dupBtnPrevious.Clicked += BtnPrevious_Clicked;

                MyButton dupBtnAddMemNext = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Save And Add Another" };
                dupBtnAddMemNext.Clicked += BtnNextDuplicate_Clicked;

                var dupbtngrid = new Grid
                {
                    Margin = 5,
                    ColumnSpacing = 10,
                    RowSpacing = 10,
                    Padding = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height=new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height=new GridLength(1, GridUnitType.Star) }
                    }
                };
                dupbtngrid.Children.Add(dupBtnPrevious, 0, 0);
                dupbtngrid.Children.Add(dupBtnAddMemNext, 1, 0);
                dupbtngrid.Children.Add(dupBtnCancel, 0, 1);
                dupbtngrid.Children.Add(dupBtnSave, 1, 1);

                var stackLayout2 = new StackLayout { Spacing = 10, Padding = 5, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand
                    , Children = {
                        PossibleDuplicate,
                        NewDuplicateListView,
                        new SeparatorView(),
                        stkNewCreateNewChild,
                        lblSelectAnyOneOption,
                        dupbtngrid
                    }
                };


                Frame stkDupListEditor = new Frame
                {
                    Margin = 10,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    IsClippedToBounds = true,
                    CornerRadius = 5,
                    Content = stackLayout2,
                    BorderColor = CustomColors.LightGrayColor,
                    BackgroundColor = Color.White,
                };
                // Hidden until a reply reports possible duplicates.
                stkMainDuplicateLayout = new StackLayout { IsVisible = false, Spacing = 5, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.StartAndExpand, Children = { stkDupListEditor } }; 


                // All three panels sit in one StackLayout. Hidden panels take no space, so
                // changing IsVisible replaces what the user sees.
                StackLayout stackLayout3 = new StackLayout { Children = { stkFirstLayout, stkMainAlreadyExistLayout, stkMainDuplicateLayout } };

                PageScrollView = new ScrollView() { Content = stackLayout3, Padding = 0 };

                ContentView MainContentView = new ContentView { Content = PageScrollView, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

                StackLayout Main_Stack = new StackLayout
                {
                    Children = { MyHeader, LabelHeaderView, MainContentView },
                    Spacing = 0,
                };

                PageContent = Main_Stack;

                UpdateContent();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        #region Button Event
        
        /// <summary>
        /// Returns to the entry form with its fields untouched. Pressing Next again then sends a
        /// fresh request built from the current form.
        /// </summary>
        private void BtnPrevious_Clicked(object sender, EventArgs e)
        {
            try
            {
                stkFirstLayout.IsVisible = true;
                stkMainAlreadyExistLayout.IsVisible = false;
                stkMainDuplicateLayout.IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private void TGRNewDuplicate_Tapped(object sender, EventArgs e)
        {
            try
            {
                // sender is one of the radios sharing TGRNewDuplicate: either rdCreateNewChild or
                // a row image whose ClassId is its list index.
                var image = sender as Image;
                image.Source = CustomImages.RadioCheckImageSource;
                // For example, tapping row image "2" checks it and unchecks create-new. Tapping
                // create-new keeps it checked, and the loop below then clears every row, because
                // no row carries that ClassId.
                if (image.ClassId != rdCreateNewChild.ClassId)
                    rdCreateNewChild.Source = "radio_empty.png";

                // Visits every child of stkLstRow and skips the community labels, so only the
                // header row of each entry is read.
                for (int i = 0; i < stkLstRow.Children.Count; i++)
                {
                    // row.Children[1] is the radio because each header row is built as label
                    // first, image second.
                    if (!(stkLstRow.Children[i] is StackLayout row))
                        continue;
                    var img = (Image)row.Children[1];
                    if (image.ClassId != img.ClassId)
                        img.Source = "radio_empty.png";
                    else
                    {
                        SelectedClassId = image.ClassId;
                        // int.Parse runs only for a matching row, so the non-numeric
                        // "CreateNewMember" never reaches it. The email of match N is kept for
                        // BtnNextDuplicate_Clicked.
                        selectedMemberEmailAddress = lstMembersCommunities[int.Parse(SelectedClassId)].EmailAddress;
                        selectedMemberIndex = int.Parse(SelectedClassId);
                    }
                }

                // Runs after the loop and overwrites SelectedClassId. Any existing-account tap
                // ends as "ExistingUserSelected"; the index itself survives through
                // selectedMemberIndex and selectedMemberEmailAddress.
                if (image.ClassId == "CreateNewMember")
                {
                    rdCreateNewChild.Source = CustomImages.RadioCheckImageSource;
                    SelectedClassId = image.ClassId;
                }
                else
                    SelectedClassId = "ExistingUserSelected";

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// First step. It checks the fields of the chosen option, builds an AddMemberInput, awaits
        /// AddMember, and then picks the next screen from the reply's flags in a fixed priority
        /// order.
        /// </summary>
        async void NextButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Defaults to Parent. The else branch below overrides it for either dependant
                // option.
                MemberType memberType = MemberType.Parent;

                // Check member type is parent
                if (rdNewChild.Source == CustomImages.RadioCheckImageSource)
                {
                    // The own-email option needs a name and an address that its behaviour accepts.
                    if (entName.Text.IsNullOrEmpty())
                    {
                        await DisplayAlert("Warning", "Please Enter name", "Cancel");
                        return;
                    }

                    if (!EmailBehav.IsValid)
                    {
                        await DisplayAlert("Warning", "Please email address", "Cancel");
                        return;
                    }
                    memberType = MemberType.Parent;
                }
                else
                {
                    // Check member type is child only with parent
                    if (entWithEmailChildName.Text.IsNullOrEmpty())
                    {
                        // Both dependant options need a child name and a complete date of birth
                        // before any request is sent.
                        await DisplayAlert("Warning", "Please enter child name", "Cancel");
                        return;
                    }
                    // The date checks run in order: all three pickers empty, then only the day
                    // empty, then any other gap. For example, year and month chosen but the day
                    // cleared by a later month change gives "Day is incorrect", while only a month
                    // chosen gives "Please select valid Date".
                    if (DatePicker.SelectedItem == null && MonthPicker.SelectedItem == null && YearPicker.SelectedItem == null)
                    {
                        await DisplayAlert("Warning", "Please select date of birth", "Cancel");
                        return;
                    }
                    if (DatePicker.SelectedItem == null && MonthPicker.SelectedItem != null && YearPicker.SelectedItem != null)
                    {
                        await DisplayAlert("Warning", "Day is incorrect", "Cancel");
                        return;
                    }
                    if (DatePicker.SelectedItem == null || MonthPicker.SelectedItem == null || YearPicker.SelectedItem == null)
                    {
                        await DisplayAlert("Warning", "Please select valid Date", "Cancel");
                        return;
                    }

                    // Dependants start as the unlinked type and are upgraded below when the
                    // linked-to-parent option is checked.
                    memberType = MemberType.ChildWithParent;

                    // Check member type is parent with email and child
                    if (rdNewChildWithEmail.Source == CustomImages.RadioCheckImageSource)
                    {
                        if (entWithEmailChildParentName.Text.IsNullOrEmpty())
                        {
                            await DisplayAlert("Warning", "Please enter parent / guardian's name", "Cancel");
                            return;
                        }

                        // Only the linked-to-parent option checks the parent name and email. The
                        // unlinked option ignores those fields even if they hold text.
                        if (!EmailBehavWithEmailChildParentEmail.IsValid)
                        {
                            await DisplayAlert("Warning", "Invalid email address", "Cancel");
                            return;
                        }

                        memberType = MemberType.ChildWithParentWithEmail;
                    }
                }

                // A new request object is built for each press. res is then replaced by the reply.
                var DataModel = new AddMemberInput();
                DataModel.IsFromApp = true;

                #region Check CreateNewMemberFrom is TeamHub or GroupPlayManager
                // Any AddMemberType other than these two cases sets neither source flag.
                switch (addMemberType)
                {
                    case AddMemberType.TeamHub:
                        DataModel.IsFormTeamHub = true;
                        DataModel.TeamId = activityId;
                        break;
                    case AddMemberType.GroupPlayManager:
                        DataModel.IsFromGroupPlayManager = true;
                        DataModel.GroupPlayManagerId = groupPlayManagerId;

                        // GPMGroupId repeats groupPlayManagerId. IsFromSessionGPM is true for both
                        // Session and UpdatePlannedDate.
                        DataModel.IsFromGroupGPM = gpType == GpType.Group;
                        DataModel.GPMGroupId = groupPlayManagerId;

                        DataModel.IsFromSessionGPM = gpType == GpType.Session || gpType == GpType.UpdatePlannedDate;
                        DataModel.GroupPlayId = groupPlayId;
                        // Dashes become slashes, and the field itself is updated, so every later
                        // submission from this page sends the converted value.
                        if (groupPlayDate.IsNotNullOrEmpty())
                            groupPlayDate = groupPlayDate.Replace("-", "/");

                        DataModel.MsuDate = groupPlayDate;
                        break;
                }
                #endregion Check CreateNewMemberFrom is TeamHub or GroupPlayManager

                // Every case records the current community, the current user and the member type,
                // and clears both linked-data fields. The cases differ only in which name, date
                // and address fields carry the input.
                switch (memberType)
                {
                    case MemberType.Parent:
                        DataModel.CurrentCommunityId = Settings.CurrentCommunityId;
                        DataModel.CurrentUserName = Settings.UserName;
                        DataModel.UserEligibilityLinkedData = null;
                        DataModel.CommunityLinkedData = null;
                        DataModel.CreatedMemberType = memberType;
                        DataModel.Name = entName.Text;
                        DataModel.EmailAddress = entEmaliAddress.Text;
                        break;
                    case MemberType.ChildWithParentWithEmail:
                        DataModel.CurrentCommunityId = Settings.CurrentCommunityId;
                        DataModel.CurrentUserName = Settings.UserName;
                        DataModel.UserEligibilityLinkedData = null;
                        DataModel.CommunityLinkedData = null;
                        DataModel.CreatedMemberType = memberType;
                        DataModel.ChildName = entWithEmailChildName.Text;
                        // The day value is unpadded and the month is padded. For example, day "5"
                        // with month "03" gives "5/03/" followed by the year value.
                        DataModel.ChildDateOfBirth = string.Format("{0}/{1}/{2}", DatePicker.SelectedItem.Value, MonthPicker.SelectedItem.Value, YearPicker.SelectedItem.Value);
                        DataModel.ChildAddress = Location.Text;
                        DataModel.ParentName = entWithEmailChildParentName.Text;
                        DataModel.ParentEmailAddress = entWithEmailChildParentEmail.Text;
                        break;
                    case MemberType.ChildWithParent:
                        DataModel.CurrentCommunityId = Settings.CurrentCommunityId;
                        DataModel.CurrentUserName = Settings.UserName;
                        DataModel.UserEligibilityLinkedData = null;
                        DataModel.CommunityLinkedData = null;
                        DataModel.CreatedMemberType = memberType;
                        // The unlinked option fills the OnlyChild fields rather than the Child
                        // fields.
                        DataModel.OnlyChildName = entWithEmailChildName.Text;
                        DataModel.OnlyChildDateOfBirth = string.Format("{0}/{1}/{2}", DatePicker.SelectedItem.Value, MonthPicker.SelectedItem.Value, YearPicker.SelectedItem.Value);
                        DataModel.OnlyChildAddress = Location.Text;
                        break;
                }

                // The loading overlay covers the page while the request is in flight.
                ShowPopup(ProgressLoadingView);
                // Getting Data for Valid Email or Not
                res = await MemberServices.AddMember(DataModel);
                ClosePopup();
                // A null reply or any ErrorMessage goes to the else branch. Otherwise the flags
                // are tried in order (duplicate, existing email, linked data, team eligibility,
                // sign-up eligibility, valid email) and the first true one wins. If none is true,
                // the page stays as it is.
                if (res.IsNotNull() && res.ErrorMessage.IsNullOrEmpty())
                {
                    // Display list, if member to be added is duplicate

                    if (res.IsDuplicateNameFound)
                    {
                        // Switch from the form to the duplicate panel.
                        stkMainAlreadyExistLayout.IsVisible = false;
                        stkFirstLayout.IsVisible = false;
                        stkMainDuplicateLayout.IsVisible = true;

                        try
                        {
                            // Selection state is reset so a previous reply's choice cannot carry
                            // over: the match list is emptied, create-new is checked again and no
                            // email is held.
                            lstMembersCommunities.Clear();
                            SelectedClassId = "CreateNewMember";
                            selectedMemberEmailAddress = null;
                            rdCreateNewChild.Source = CustomImages.RadioCheckImageSource;
                            if (res.ExistingChildMembersCommunities.IsNotNullAndEmpty())
                            {
                                // All is used only to run the assignment on each element. The
                                // lambda always returns true, so every element is visited.
                                // Children are tagged Child and parents Parent, which later feeds
                                // MemberManage.
                                res.ExistingChildMembersCommunities.All(arg => { arg.AccountType = MemberManage.Child; return true; });

                                lstMembersCommunities.AddRange(res.ExistingChildMembersCommunities);
                            }
                            if (res.ExistingParentsMembersCommunities.IsNotNullAndEmpty())
                            {
                                res.ExistingParentsMembersCommunities.All(arg => { arg.AccountType = MemberManage.Parent; return true; });

                                lstMembersCommunities.AddRange(res.ExistingParentsMembersCommunities);
                            }
                            // Both the outer list and the row container are cleared, because
                            // stkLstRow is a field reused across replies and is added back below.
                            NewDuplicateListView.Children.Clear();
                            stkLstRow.Children.Clear();
                            // When the reply lists communities for the parent's email, a notice
                            // block naming them is placed above the matches.
                            if (res.UserCommunities.IsNotNullOrEmpty() && res.UserCommunities.Count > 0)
                            {
                                StackLayout s2 = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(0, 10, 0, 10) };

                                MyLabel l3 = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "An account with the parent's email address exists", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16, Margin = new Thickness(10, 0, 0, 0) };
                                s2.Children.Add(l3);
                                foreach (var registrant in res.UserCommunities)
                                {
                                    MyLabel l5 = new MyLabel { Text = string.Format("- {0}", registrant.Name), TextColor = CustomColors.CustomRedBrownHex, Margin = new Thickness(10, 0, 0, 0) };
                                    s2.Children.Add(l5);
                                }
                                MyLabel l4 = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "We'll use this account", TextColor = CustomColors.CustomDarkGrayShadeBackgroundHex, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16, FontAttributes = FontAttributes.Italic };
                                s2.Children.Add(l4);
                                MyLabel l6 = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Other accounts with the same name, date of birth, and gender :", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 16 };
                                s2.Children.Add(l6);
                                NewDuplicateListView.Children.Add(s2);
                            }
                            foreach (var obj in lstMembersCommunities)
                            {
                                MyLabel l3 = new MyLabel { Text = string.Format("An active account for {0} already exists in these communities", obj.Name), Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 16 };

                                // ClassId is this entry's index in lstMembersCommunities. For
                                // example, the first parent after two children gets "2". The tap
                                // handler parses it back.
                                var o = new Image { Source = "radio_empty.png", HorizontalOptions = LayoutOptions.End, HeightRequest = 20, WidthRequest = 20, ClassId = lstMembersCommunities.IndexOf(obj).ToString() };

                                StackLayout innerStk1 = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 0, 0, 0) };
                                o.GestureRecognizers.Add(TGRNewDuplicate);
                                innerStk1.Children.Add(l3);
                                innerStk1.Children.Add(o);
                                // The header row goes in first, then one label per community. Only
                                // the header row is a StackLayout, which is how the tap handler
                                // skips the community labels.
                                stkLstRow.Children.Add(innerStk1);
                                foreach (var r in obj.UserCommunities)
                                {
                                    MyLabel l5 = new MyLabel { Text = r.Name, Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontSize = 14, TextColor = CustomColors.CustomDarkGrayShadeBackgroundHex,
                                        Margin = new Thickness(10, 0, 0, 0) 
                                    };
                                    stkLstRow.Children.Add(l5);
                                }
                            }
                            NewDuplicateListView.Children.Add(stkLstRow);

                            // The create-new option is labelled with the name returned in the
                            // reply.
                            lblCreateNewChild.Text = string.Format("Create a new account for a {0}", res.Name);
                        }
                        catch (Exception ex)
                        {
                            ExceptionHelper.CommanException(ex);
                        }
                    }
                    // Display list of member if member already exist
                    else if (res.IsEmailAddressAlreadyExists)
                    {
                        // Switch from the form to the existing-account panel, then list the
                        // account's communities.
                        stkMainAlreadyExistLayout.IsVisible = true;
                        stkFirstLayout.IsVisible = false;

                        lblAdreadyExistMemberName.Text = string.Format("{0} - member of these communities:", res.Name);
                        stkMemberList.Children.Clear();

                        foreach (var obj in res.UserCommunities)
                        {
                            MyLabel l5 = new MyLabel { Text = string.Format("- {0}", obj.Name), TextColor = CustomColors.CustomRedBrownHex };
                            stkMemberList.Children.Add(l5);
                        }

                        // With no communities and a message from the server, the message replaces
                        // the header in red.
                        if (res.HasNoCommunityMessage.IsNotNullOrEmpty() && res.UserCommunities.Count <= 0)
                        {
                            lblAdreadyExistMemberName.Text = res.HasNoCommunityMessage;
                            lblAdreadyExistMemberName.TextColor = CustomColors.CustomRedBrownHex;
                        }
                    }
                    // Display Question test or weeks question test if member type is adult for linked data
                    else if (res.IsLinkedDataEnable)
                    {
                        // Linked-data questions take priority over eligibility. The whole reply is
                        // passed along with its CommunityLinkedData.
                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataViewPage(Settings.CurrentCommunityId.StripCollectionName(), Settings.CurrentCommunityCode,
                            res.CommunityLinkedData, res));
                    }
                    // Display Question test or weeks question test if member type is child for linked data
                    else if (res.IsTeamEligibilityEnable)
                    {
                        // Team eligibility and sign-up eligibility open the same page. Only the
                        // sign-up case passes the reply as model.
                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(activityId, res.CreatedMemberId, res.LinkedMemberUserName, res.UserEligibilityLinkedData, res.ChildName, categoryId, addMemberType: addMemberType));
                    }
                    // Display Question test or weeks question test if member type is child for linked data
                    else if (res.IsSignUpEligibilityEnable)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(activityId, res.CreatedMemberId, res.LinkedMemberUserName, res.UserEligibilityLinkedData, res.ChildName, categoryId, addMemberType: addMemberType, model: res));
                    }
                    // Finished adding new member
                    else if (res.IsEmailValid)
                    {
                        // Raises the static refresh flag, confirms the addition, and closes this
                        // page.
                        MethodExtensions.RefreshGroupPlayManager = true;
                        await DisplayAlert("Success", "Member added successfully", "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                else
                    await MethodExtensions.ErrorMessage(null, res?.ErrorMessage);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Second step for an already-used email address. It marks the choice on res and sends it
        /// again. With "CreateNewMember", IsAddNewUser copies IsEmailAddressAlreadyExists, which
        /// was true in the reply that opened this panel.
        /// </summary>
        private async void BtnNextAlreadyExist_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (res.IsNotNull())
                {
                    switch (SelectedClassId)
                    {
                        case "CreateNewMember": res.IsAddNewUser = res.IsEmailAddressAlreadyExists; break;
                        case "ExistingUserSelected": res.IsExistingUserSelected = true; break;
                    }

                    ShowPopup(ProgressLoadingView);
                    // The object that came back from the first request is sent again, now carrying
                    // the choice flags.
                    var resDup = await MemberServices.AddMember(res);
                    ClosePopup();

                    // Display Question test or weeks question test if member type is child for linked data
                    if (resDup.IsLinkedDataEnable)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataViewPage(Settings.CurrentCommunityId.StripCollectionName(), Settings.CurrentCommunityCode,
                          resDup.CommunityLinkedData, resDup));
                    }
                    else if (resDup.IsTeamEligibilityEnable || resDup.IsSignUpEligibilityEnable)
                    {
                        // The name is the first non-empty value among Name, ChildName and
                        // OnlyChildName, whichever the member type filled.
                        var name = string.Empty;
                        if (resDup.Name.IsNotNullOrEmpty())
                            name = resDup.Name;
                        else if (resDup.ChildName.IsNotNullOrEmpty())
                            name = resDup.ChildName;
                        else if (resDup.OnlyChildName.IsNotNullOrEmpty())
                            name = resDup.OnlyChildName;
                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(activityId, resDup.CreatedMemberId,
                            resDup.LinkedMemberUserName, resDup.UserEligibilityLinkedData, name, categoryId, addMemberType: addMemberType, model: resDup));
                    }
                    else
                    {
                        // Success and error both fall through to the navigation below, so the page
                        // closes or returns to the form either way.
                        if (resDup.IsNotNull() && resDup.IsEmailValid && resDup.ErrorMessage.IsNullOrEmpty())
                        {
                            await DisplayAlert("Success", "Member added successfully", "OK");
                        }
                        else if (resDup.IsNotNull() && resDup.ErrorMessage.IsNotNullOrEmpty())
                        {
                            await MethodExtensions.ErrorMessage(null, resDup?.ErrorMessage);
                        }
                        // The pressed button is identified by its caption. "Next" closes the page.
                        // "Save And Add Another" returns to the form with the name and email
                        // cleared.
                        if ((sender as MyButton).Text == "Next")
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            stkMainAlreadyExistLayout.IsVisible = false;
                            stkFirstLayout.IsVisible = true;
                            stkMainDuplicateLayout.IsVisible = false;
                            entName.Text = string.Empty;
                            entEmaliAddress.Text = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Second step for possible duplicates. It records either create-new or the chosen existing
        /// account on res, sends it again, and navigates based on the reply.
        /// </summary>
        private async void BtnNextDuplicate_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (res.IsNotNull())
                {
                    var objRes = new AddMemberInput();
                    // objRes now refers to the same object as res, so every flag set below is set
                    // on res too. The object created on the line above is dropped.
                    objRes = res;
                    // The chosen existing account's email is attached whenever one has been
                    // picked.
                    if (selectedMemberEmailAddress.IsNotNullOrEmpty())
                        objRes.SelectedMemberEmailAddress = selectedMemberEmailAddress;
                    switch (SelectedClassId)
                    {
                        case "CreateNewMember":
                            // For create-new, IsAddNewUser copies IsDuplicateNameFound, which was
                            // true in the reply that opened this panel. MemberManage None marks
                            // that no existing account is used.
                            objRes.IsAddNewUser = objRes.IsDuplicateNameFound;
                            objRes.MemberManage = MemberManage.None;
                            break;
                        case "ExistingUserSelected":
                            res.IsExistingUserSelected = true;
                            // For an existing account, MemberManage takes the chosen match's
                            // AccountType, Child or Parent as tagged when the list was built.
                            objRes.MemberManage = lstMembersCommunities[selectedMemberIndex].AccountType;
                            break;
                        default:
                            // Handles a SelectedClassId that holds a row index string, reading
                            // that row's AccountType directly.
                            objRes.MemberManage = lstMembersCommunities[int.Parse(SelectedClassId)].AccountType;
                            break;
                    }

                    ShowPopup(ProgressLoadingView);
                    var resDup = await MemberServices.AddMember(objRes);
                    ClosePopup();

                    // Display Question test or weeks question test if member type is child for linked data
                    if (resDup.IsLinkedDataEnable)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataViewPage(Settings.CurrentCommunityId.StripCollectionName(), Settings.CurrentCommunityCode,
                            resDup.CommunityLinkedData, resDup));
                    }
                    else if (resDup.IsTeamEligibilityEnable || resDup.IsSignUpEligibilityEnable)
                    {
                        var name = string.Empty;
                        if (resDup.Name.IsNotNullOrEmpty())
                            name = resDup.Name;
                        else if (resDup.ChildName.IsNotNullOrEmpty())
                            name = resDup.ChildName;
                        else if (resDup.OnlyChildName.IsNotNullOrEmpty())
                            name = resDup.OnlyChildName;

                        await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(activityId, resDup.CreatedMemberId,
                            resDup.LinkedMemberUserName, resDup.UserEligibilityLinkedData, name, categoryId, addMemberType: addMemberType, model: resDup));
                    }
                    else if (resDup.IsNotNull() && resDup.IsEmailValid && resDup.ErrorMessage.IsNullOrEmpty())
                    {
                        await DisplayAlert("Success", "Member added successfully", "OK");
                        if ((sender as MyButton).Text == "Next")
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            ResetAllFild();
                        }
                    }
                    else if (resDup.IsNotNull() && resDup.ErrorMessage.IsNotNullOrEmpty())
                    {
                        await MethodExtensions.ErrorMessage(null, resDup?.ErrorMessage);
                        if ((sender as MyButton).Text == "Next")
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            ResetAllFild();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Year change handler. Only February depends on the year, so other months keep their day
        /// list. February gives 29 days in a leap year and 28 otherwise, and the chosen day is
        /// cleared.
        /// </summary>
        public void GetLeapYearDays(object sender, ListData e)
        {
            try
            {
                if (MonthPicker.SelectedItem.IsNotNull() && MonthPicker.SelectedItem.Value.Equals("02"))
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Month change handler. With no year chosen, the current year stands in, so February is
        /// rebuilt again if a year is picked later. For example, month value "04" gives 30 days.
        /// </summary>
        public void GetDaysOfMonth(object sender, ListData e)
        {
            try
            {
                if (YearPicker.SelectedItem == null)
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
                else
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the day list as 1 to count and clears the chosen day first. After any month
        /// change, or a year change while February is selected, the day must be picked again.
        /// </summary>
        public void getdays(int count)
        {
            try
            {
                List<ListData> data = new List<ListData>();
                data.Clear();

                // The selection is cleared before the new list is set, so a day such as 31 can't
                // stay chosen after switching to a 30-day month.
                DatePicker.SetItemValue(null);
                for (int i = 1; i <= count; i++)
                {
                    data.Add(new ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                }

                DatePicker.ItemSource(data);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Returns to the entry form and empties every text field and all three pickers. The
        /// member-type radio choice and res are left as they are.
        /// </summary>
        void ResetAllFild()
        {
            try
            {
                stkMainAlreadyExistLayout.IsVisible = false;
                stkFirstLayout.IsVisible = true;
                stkMainDuplicateLayout.IsVisible = false;
                entName.Text = string.Empty;
                entEmaliAddress.Text = string.Empty;
                entWithEmailChildName.Text = string.Empty;
                DatePicker.SetItemValue(null);
                DatePicker.ClearSelection(null);
                MonthPicker.SetItemValue(null);
                MonthPicker.ClearSelection(null);
                YearPicker.SetItemValue(null);
                YearPicker.ClearSelection(null);
                entWithEmailChildParentName.Text = string.Empty;
                entWithEmailChildParentEmail.Text = string.Empty;
                Location.Text = string.Empty;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }


        /// <summary>
        /// Leaves the page without saving, from any of the three panels. The returned navigation
        /// task is not awaited.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        #endregion

        /// <summary>
        /// Clears the form once while IsAddNewMember is set, then lowers the flag so later
        /// appearances keep what the user typed.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (IsAddNewMember)
            {
                IsAddNewMember = false;
                ResetAllFild();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
