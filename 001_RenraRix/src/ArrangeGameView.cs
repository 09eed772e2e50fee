/*
 * Builds a three-step page for arranging a game. The steps are date, time and location; invite
 * order, head count, link and notes; and choosing invitees, either from a group or from players
 * passed in by the caller. ShowTab switches steps by matching each tab's numeric ClassId against
 * the step index, and the Next button checks the first two steps before moving on, while Send
 * appears on the last. Each time the page appears, loadJustPlayGroup fetches the community's
 * groups and saved invitation lists, restarts the wizard and clears the invitee selection.
 * loadMembersByGroup then fills the member list, whose selection events keep SelectedInvityMember
 * current, and SaveButton_Clicked turns the fields into one model, checks it and posts it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using RenraRix.Common;
using System.Windows.Input;
using System.Xml.Linq;
using System.Globalization;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.Controls;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    /// <summary>
    /// Derives from CustomContentPage, whose ShowPopup, ClosePopup, PopupIsActive and PageContent
    /// members this page uses for its loading, help and address popups and for its root layout.
    /// </summary>
    public class ArrangeGameView : CustomContentPage
    {
        /// <summary>
        /// One loading popup instance, shown around each service call and closed with ClosePopup
        /// once the call returns.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");

        /// <summary>
        /// Holds Cancel and the Send/Next pair; this first instance is replaced by a new Grid in
        /// the constructor before it is placed on the page.
        /// </summary>
        Grid buttonGrid = new Grid();
        /// <summary>
        /// Players handed in by the caller; when the list is not empty, the group picker is hidden
        /// and invitees are drawn from these players instead (see loadMembersByGroup).
        /// </summary>
        List<PlayerInput> _ActiveMembers = new List<PlayerInput>();
        /// <summary>
        /// Details from the last fetch; starts as a fresh instance and is replaced once
        /// loadJustPlayGroup gets a result without errors, after which loadMembersByGroup reads its
        /// Groups and Errors.
        /// </summary>
        CreateJustPlayView CreateJustPlayDetails = new CreateJustPlayView();

        /// <summary>
        /// Inserted into the invitee heading text when players were passed in.
        /// </summary>
        string Activity = null;

        /// <summary>
        /// The Next handler treats a SelectedDate that formats as 01-01-0001 as no date picked, and
        /// SaveButton_Clicked sends the date as dd-MM-yyyy.
        /// </summary>
        CustomDatePicker Date_Entry = new CustomDatePicker("Date", false, "dd/MM/yyyy", "-");
        CustomTimePicker Time_Entry = new CustomTimePicker("Time");

        MyEntry Location_Non_Map_Entry = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle,
            Placeholder = CustomStrings.ManageJustPlay_Location_Non_Map_Label + " (e.g. court number)"
        };
        /// <summary>
        /// Text starts equal to Placeholder; SaveButton_Clicked treats that exact text as no
        /// location and sends null, so the two strings must stay identical.
        /// </summary>
        LocationEditor Location_Map_Entry = new LocationEditor()
        {
            Style = CustomStyles.LocationEntryStyle,
            Placeholder = CustomStrings.ManageJustPlay_Location_Map_Label + " (e.g. address and / or postcode)",
            Text = CustomStrings.ManageJustPlay_Location_Map_Label + " (e.g. address and / or postcode)"
        };

        /// <summary>
        /// When checked, Number_Of_People_Entry must be filled before Next leaves the second step;
        /// the state is sent as HasPerferenceLists.
        /// </summary>
        RenraRix.Controls.CheckBox Invite_Members_In_Order_CheckBox = new RenraRix.Controls.CheckBox()
        {
            Style = CustomStyles.MyH5CheckBoxStyle,
            DefaultText = CustomStrings.ManageJustPlay_Invite_Members_In_Order_Label,
            TextColor = CustomColors.CustomLabelColor
        };
        /// <summary>
        /// The numeric keyboard only guides input; SaveButton_Clicked parses the text and falls
        /// back to 0 when it is empty or not a whole number.
        /// </summary>
        MyEntry Number_Of_People_Entry = new MyEntry()
        {
            Keyboard = Keyboard.Numeric,
            Style = CustomStyles.MyEntryStyle,
            Placeholder = CustomStrings.ManageJustPlay_Number_Of_People_Label
        };
        /// <summary>
        /// Like the mapped location, the notes start with Text equal to Placeholder, and that exact
        /// text is sent as null.
        /// </summary>
        MyEditor Notes_Entry = new MyEditor()
        {
            Style = CustomStyles.MyEditorStyle,
            Text = CustomStrings.ManageJustPlay_Notes_Label,
            Placeholder = CustomStrings.ManageJustPlay_Notes_Label
        };
        MyEntry URl_Entry = new MyEntry()
        {
            Placeholder = CustomStrings.ManageJustPlay_URL_Label + " (www.)",
            Style = CustomStyles.MyEntryStyle
        };

        /// <summary>
        /// Zero-based index of the visible step, written by ShowTab; the Next handler advances from
        /// it.
        /// </summary>
        public int Tabnumber { get; set; }
        /// <summary>
        /// Holds group names; choosing one loads that group's members into MemberLayout.
        /// </summary>
        CustomListPicker GroupList = new CustomListPicker("Select Groups", null, null, true, null, null);
        /// <summary>
        /// Saved invitation list names; a chosen entry is sent as groupName unless
        /// Invitation_MyGroup_Entry has text, and a blank name is listed as three spaces.
        /// </summary>
        CustomListPicker InvitationList = new CustomListPicker("Select Existing", null, null, true, null, null);
        StackLayout GroupListLayout = new StackLayout
        {
            Padding = 10,
            Spacing = 0,
        };
        /// <summary>
        /// Selectable member list, hidden until a non-empty member list is bound; its
        /// ListIteamSelected events keep SelectedInvityMember current.
        /// </summary>
        MemberListContent MemberLayout = new MemberListContent()
        {
            IsVisible = false
        };
        StackLayout MemberStackLayout = new StackLayout
        {
            Spacing = 5,
            Padding = 5
        };
        StackLayout InvitedMemberStackLayout = new StackLayout
        {
            Spacing = 5,
            Padding = 5
        };
        MyLabel Groups_Label = new MyLabel
        {
            Style = CustomStyles.MyH5LabelStyle,
            Text = CustomStrings.ManageJustPlay_Groups_Label
        };
        MyLabel Invitation_Label = new MyLabel
        {
            Style = CustomStyles.MyH5LabelStyle,
            Text = CustomStrings.ManageJustPlay_Invitation_Label
        };
        MyLabel MemberLabel = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            Text = CustomStrings.ManageJustPlay_Members_Label
        };
        MyLabel InviteLabel = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            Text = CustomStrings.ManageJustPlay_Invite_Label
        };
        ContentView MembersView = new ContentView
        {
            Padding = new Thickness(10, 5, 10, 5),
            IsVisible = false
        };
        ContentView InvitationView = new ContentView
        {
            Padding = new Thickness(10, 5, 10, 5),
            IsVisible = false
        };
        ContentView InviteMemberView = new ContentView
        {
            Padding = new Thickness(10, 5, 10, 5),
            IsVisible = false
        };
        AlertPopupView popupview = new AlertPopupView();
        /// <summary>
        /// Free-text invitation group name; when it is not empty it takes priority over the
        /// InvitationList selection.
        /// </summary>
        MyEntry Invitation_MyGroup_Entry = new MyEntry()
        {
            Style = CustomStyles.MyEntryStyle
        };
        /// <summary>
        /// Values of the members currently selected; cleared on every member reload and sent as the
        /// invited list.
        /// </summary>
        List<string> SelectedInvityMember = new List<string>();
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        ScrollView PageScrollView;
        /// <summary>
        /// Step descriptions bound to the wizard; their count decides which step shows Send instead
        /// of Next.
        /// </summary>
        List<WizardBindings> lsttabbinding = new List<WizardBindings>();
        FormWizardViewAbsolute wizard = new FormWizardViewAbsolute();
        /// <summary>
        /// Shares one grid cell with SaveButton; ShowTab shows exactly one of the two.
        /// </summary>
        MyButton NextButton = new MyButton()
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Next",
            ClassId = "next"
        };
        MyButton SaveButton = new MyButton()
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Send",
            ClassId = "save"
        };

        /// <summary>
        /// ClassIds "1" to "3" are the step numbers ShowTab parses: the step at zero-based index n
        /// shows the tab whose ClassId is n + 1.
        /// </summary>
        StackLayout WhereWhenTab = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false, ClassId = "1", BackgroundColor = Color.White };
        StackLayout MoreDetailTab = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false, ClassId = "2", BackgroundColor = Color.White };
        StackLayout SelectInviteesTab = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false, ClassId = "3", BackgroundColor = Color.White };

        public ArrangeGameView(List<PlayerInput> _ActiveMembers, string _Activity)
        {
            // Taps on the wizard's step headers go straight to ShowTab, without the checks the
            // Next handler runs.
            wizard.SelectedIndexChanged += Wizard_SelectedIndexChanged;
            MemberLayout.ListIteamSelected += IteamSelected_Invoker;
            this._ActiveMembers = _ActiveMembers;
            Activity = _Activity;
            var grid1 = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) }, new ColumnDefinition() { Width = 5 } },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
            };
            grid1.Children.Add(new MyLabel() { Text = "Where & When", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);

            var Date = new StackLayout { Padding = 10, Spacing = 0, Children = { Date_Entry } };
            var Time = new StackLayout { Padding = 10, Spacing = 0, Children = { Time_Entry } };
            var LocationNonMap = new StackLayout { Padding = 10, Spacing = 0, Children = { Location_Non_Map_Entry } };
            var LocationMap = new StackLayout { Padding = 10, Spacing = 0, Children = { Location_Map_Entry } };



            // Focus is dropped at once so no keyboard opens. The address is then picked in an
            // autocomplete popup, shown on the navigation stack's current page when the main page
            // is a NavigationPage and otherwise on the main page itself, each cast to
            // CustomContentPage.
            Location_Map_Entry.Focused += (object sender, FocusEventArgs e) =>
            {
                Location_Map_Entry.Unfocus();

                var popup = new AutoCompleteLocationPopup(false);
                if (Xamarin.Forms.Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage)
                    .ShowPopup(popup, 0, 0, true);
                }
                else
                {
                    ((CustomContentPage)Xamarin.Forms.Application.Current.MainPage)
                        .ShowPopup(popup, 0, 0, true);
                }
            };

            // SelectAddressEvent is reached through the type, so it is a static event and this
            // handler is attached to the popup class rather than to the instance created on focus;
            // a null address leaves the entry unchanged.
            AutoCompleteLocationPopup.SelectAddressEvent += (object sender, AddressModel selectedAddress) =>
            {
                try
                {
                    if (selectedAddress != null)
                    {
                        Location_Map_Entry.Text = selectedAddress.Address;
                    }

                }
                catch (Exception)
                {
                }
            };




            // The order of these children sets the step's on-screen order: heading, date, time,
            // free-text location, mapped location.
            WhereWhenTab.Children.Add(grid1);
            WhereWhenTab.Children.Add(Date);
            WhereWhenTab.Children.Add(Time);
            WhereWhenTab.Children.Add(LocationNonMap);
            WhereWhenTab.Children.Add(LocationMap);

            var grid2 = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) }, new ColumnDefinition() { Width = 5 } },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
            };
            grid2.Children.Add(new MyLabel() { Text = "More Detail", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);

            // The invite-in-order checkbox sits in a horizontal row beside a help icon whose tap
            // shows InviteOrderOfPreferenceHelpText.
            var InviteInOrderLayout = new StackLayout { Children = { Invite_Members_In_Order_CheckBox }, Padding = new Thickness(0, 0, 0, 0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
            var HelpInviteOrderLayout = new MyImage() { Source = CustomImages.HelpQuestionSource, Aspect = Aspect.AspectFit, HeightRequest = CustomStyles.HeaderButtonSize, WidthRequest = CustomStyles.HeaderButtonSize, TintColor = CustomColors.GetColorFromString(RenraRix.Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex) };
            TapGestureRecognizer InviteMemberHelpImageGestureRecognizer = new TapGestureRecognizer();
            InviteMemberHelpImageGestureRecognizer.Tapped += InviteMemberHelpImageGestureRecognizer_Tapped;
            HelpInviteOrderLayout.GestureRecognizers.Add(InviteMemberHelpImageGestureRecognizer);
            var InviteOrderLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = { InviteInOrderLayout, HelpInviteOrderLayout },
                Padding = new Thickness(10, 5, 10, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };


            var NumberOfPeople = new StackLayout { Padding = 10, Spacing = 0, Children = { Number_Of_People_Entry } };
            var URL = new StackLayout { Padding = 10, Spacing = 0, Children = { URl_Entry } };
            var Notes = new StackLayout { Padding = 10, Spacing = 0, Children = { Notes_Entry } };


            MoreDetailTab.Children.Add(grid2);
            MoreDetailTab.Children.Add(InviteOrderLayout);
            MoreDetailTab.Children.Add(NumberOfPeople);
            MoreDetailTab.Children.Add(URL);
            MoreDetailTab.Children.Add(Notes);

            var grid3 = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) }, new ColumnDefinition() { Width = 5 } },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
            };
            grid3.Children.Add(new MyLabel() { Text = "Select Invitees", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);

            var GroupTitle = new StackLayout { Padding = 10, Spacing = 0, Children = { Groups_Label } };
            // The selected item's Value is a group name, which loadMembersByGroup matches
            // case-insensitively against the fetched groups.
            GroupList.ItemSelected += (object sender, ListData e) =>
            {
                try
                {
                    if (GroupList.SelectedItem != null)
                    {
                        loadMembersByGroup(GroupList.SelectedItem.Value);
                    }
                }
                catch (Exception)
                {
                }
            };
            GroupListLayout.Children.Add(GroupList);


            // MemberStackLayout is where loadMembersByGroup writes the "no members" label when a
            // member list is empty.
            MembersView.Content = new StackLayout()
            {
                Children = { MemberLabel, MemberStackLayout },
                Padding = 10,
                Spacing = 0,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex
            };
            // The OR label separates the typed group name from the saved-list picker;
            // SaveButton_Clicked gives typed text priority.
            MyLabel LabelOR = new MyLabel() { Style = CustomStyles.MyH5LabelStyle, Text = "OR", HorizontalOptions = LayoutOptions.StartAndExpand };
            var menuLayout = new StackLayout()
            {
                Children = { Invitation_MyGroup_Entry,LabelOR, InvitationList },
                Spacing = 5
            };

            var HelpSaveInvitationLayout = new MyImage() { TintColor = CustomColors.GetColorFromString(RenraRix.Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.HelpQuestionSource, Aspect = Aspect.AspectFit, HeightRequest = CustomStyles.HeaderButtonSize, WidthRequest = CustomStyles.HeaderButtonSize };
            TapGestureRecognizer SaveInvitationHelpImageGestureRecognizer = new TapGestureRecognizer();
            SaveInvitationHelpImageGestureRecognizer.Tapped += SaveInvitationHelpImageGestureRecognizer_Tapped;
            HelpSaveInvitationLayout.GestureRecognizers.Add(SaveInvitationHelpImageGestureRecognizer);
            var SaveInvitationLayout = new StackLayout()
            {
                Children = { Invitation_Label, HelpSaveInvitationLayout },
                Orientation = StackOrientation.Horizontal
            };
            InvitationView.Content = new StackLayout()
            {
                Children = { SaveInvitationLayout, menuLayout },
                Spacing = 5,
            };



            InviteMemberView.Content = new StackLayout()
            {
                Children = { InviteLabel, InvitedMemberStackLayout },
                Padding = 10,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex
            };


            // The invitee step stacks its heading, the group picker column and MemberLayout in
            // that order.
            var ss = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            ss.Children.Add(new StackLayout() { Children = { GroupTitle, GroupListLayout }, Padding = new Thickness(0, 5, 0, 5), HorizontalOptions = LayoutOptions.FillAndExpand });


            SelectInviteesTab.Children.Add(grid3);
            SelectInviteesTab.Children.Add(ss);

            SelectInviteesTab.Children.Add(MemberLayout);


            // Each visible step has its own check before the wizard moves on, and a failed check
            // shows a warning and stays put.
            NextButton.Clicked += (object sender, EventArgs e) =>
            {
                if (WhereWhenTab.IsVisible)
                {
                    // A date that formats as 01-01-0001 is DateTime's default value, meaning
                    // nothing was picked.
                    if (Date_Entry.SelectedDate.ToString("dd-MM-yyyy").Contains("01-01-0001"))
                    {
                        Application.Current.MainPage.DisplayAlert("Warning", "Please enter date.", "OK");
                        return;
                    }
                    else if ((DateTime.Compare(DateTime.ParseExact(Date_Entry.SelectedDate.ToString("dd-MM-yyyy") + " " + Time_Entry.SelectedTime.ToString().Substring(0, 5), "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now)) < 0)
                    {
                        // The condition joins the date with the first five characters of the
                        // time's string form (for example 14:30:00 becomes 14:30), parses them as
                        // dd-MM-yyyy HH:mm and compares the result with now. For example, today's
                        // date with a time one hour ago lands here, and a time string not starting
                        // with HH:mm makes ParseExact throw.
                        Application.Current.MainPage.DisplayAlert("Warning", "You cannot arrange a game in the past.", "OK");
                        return;
                    }
                    else
                    {
                        // ChangeTab receives the current index before ShowTab moves Tabnumber on;
                        // from step 0 it gets 0, and ShowTab(1) reveals MoreDetailTab.
                        wizard.ChangeTab(Tabnumber);
                        ShowTab(Tabnumber + 1);
                    }
                }
                else if (MoreDetailTab.IsVisible)
                {
                    // Only emptiness is checked here; the number itself is parsed on send, where
                    // bad text becomes 0.
                    if (Invite_Members_In_Order_CheckBox.Checked && string.IsNullOrEmpty(Number_Of_People_Entry.Text))
                    {
                        Application.Current.MainPage.DisplayAlert("Warning", "Number of people is required if 'invite members in order is checked.", "OK");
                        return;
                    }
                    else
                    {
                        wizard.ChangeTab(Tabnumber);
                        ShowTab(Tabnumber + 1);
                    }

                }
                else
                {
                    // Any other visible step advances without checks.
                    wizard.ChangeTab(Tabnumber);
                    ShowTab(Tabnumber + 1);
                }
            };
            // Send is wired to SaveButton_Clicked, which validates the whole model itself.
            SaveButton.Clicked += SaveButton_Clicked;

            var CancelButton = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel"
            };
            CancelButton.Clicked += CancelButton_Clicked;

            buttonGrid = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = GridLength.Star }, new ColumnDefinition() { Width = GridLength.Star } },
                ColumnSpacing = 15,
                RowSpacing = 0,
                Padding = new Thickness(15, 15, 15, 15),
                IsVisible = false,
                BackgroundColor = Color.White
            };
            buttonGrid.Children.Add(CancelButton, 0, 0);
            buttonGrid.Children.Add(SaveButton, 1, 0);
            // Next is added after Send in column 1, so both occupy one cell and ShowTab decides
            // which is visible.
            buttonGrid.Children.Add(NextButton, 1, 0);


            // The scroll content holds the wizard, the three tabs and the buttons in this order,
            // and ShowTab walks these children to set each one's visibility.
            PageScrollView = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children = { wizard, WhereWhenTab, MoreDetailTab, SelectInviteesTab, buttonGrid },
                    Spacing = 0
                },
                Padding = 0
            };

            var MyScrollViewLayout = new ContentView() { Content = PageScrollView, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            // The header sits above the scrolling wizard content as the page's root layout.
            PageContent = new StackLayout()
            {
                Children = { MyHeader, MyScrollViewLayout },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            UpdateContent();
            Content.SizeChanged += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// Rebuilds the three step descriptions, marks only the first as active, binds them and
        /// shows step 0. loadJustPlayGroup calls it after every fetch, so each appearance restarts
        /// at the first step.
        /// </summary>
        void setupWizard()
        {
            lsttabbinding.Clear();
            lsttabbinding.Add(new WizardBindings { TabName = "Where & When", stepsource = CustomImages.DeactiveWizardImageSource });
            lsttabbinding.Add(new WizardBindings { TabName = "Detail", stepsource = CustomImages.DeactiveWizardImageSource });
            lsttabbinding.Add(new WizardBindings { TabName = "Invite", stepsource = CustomImages.DeactiveWizardImageSource });

            lsttabbinding[0].stepsource = CustomImages.ActiveWizardImageSource;
            wizard.Bindings = lsttabbinding;
            wizard.UsedFrom = "ArrangeGame";
            wizard.Bind();
            ShowTab(0);
        }
        /// <summary>
        /// Sets each scroll child's visibility from its ClassId, then shows Next or Send for the
        /// step; for example, ShowTab(2) shows SelectInviteesTab (ClassId 3) and Send.
        /// </summary>
        void ShowTab(int id)
        {
            foreach (View view in ((StackLayout)PageScrollView.Content).Children)
            {
                // Set true at the start of every pass, including the final buttonGrid pass, so the
                // wizard ends visible whatever its own ClassId comparison set.
                wizard.IsVisible = true;
                Tabnumber = id;
                // buttonGrid has no ClassId, and Convert.ToInt32 of a null string gives 0, so the
                // comparison hides it and the line after the branches shows it again.
                var sectionstep = Convert.ToInt32(view.ClassId);
                // None of setupWizard's three step names is Description, so with those bindings
                // the id + 1 branch applies.
                if (wizard.Bindings.Any(x => x.TabName == "Description"))
                {
                    if (sectionstep == id)
                    {
                        view.IsVisible = true;
                    }
                    else
                    {
                        view.IsVisible = false;
                    }
                }
                else
                {
                    if (sectionstep == (id + 1))
                    {
                        view.IsVisible = true;
                    }
                    else
                    {
                        view.IsVisible = false;
                    }
                }

                buttonGrid.IsVisible = true;
                // With three steps, ids 0 and 1 show Next and id 2 shows Send.
                if (id < (lsttabbinding.Count - 1))
                {
                    NextButton.IsVisible = true;
                    SaveButton.IsVisible = false;
                }
                else
                {
                    NextButton.IsVisible = false;
                    SaveButton.IsVisible = true;
                }
            }
            // Writes the final index back to the wizard after every child has been processed.
            wizard.CurrentControlClassId = Tabnumber;
        }
        public void Wizard_SelectedIndexChanged(object sender, int e)
        {
            // The wizard's reported index is used as the zero-based step number.
            ShowTab(e);
        }


        private void SaveInvitationHelpImageGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ShowHelpText(CustomStrings.SaveInvitationHelpText);
        }
        private void InviteMemberHelpImageGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ShowHelpText(CustomStrings.InviteOrderOfPreferenceHelpText);
        }
        /// <summary>
        /// One AlertPopupView is reused for both help icons; its label text is replaced before each
        /// show.
        /// </summary>
        private void ShowHelpText(string text)
        {
            popupview.HelpLabel.Text = text;
            ShowPopup(popupview, 0, 0, true);
        }

        /// <summary>
        /// Fetches the create-game details and fills both pickers. On failure it shows the first
        /// error, or a generic message and leaves the page. async void, so callers cannot await it.
        /// </summary>
        public async void loadJustPlayGroup()
        {
            // Clears the group choice and the invitee selection so a reappearing page starts over.
            GroupList.SetItemValue(null);
            SelectedInvityMember.Clear();
            CreateJustPlayDetails = new CreateJustPlayView();
            JustPlayCreateInput Createinput = new JustPlayCreateInput
            {
                CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId,
                UserName = RenraRix.Helpers.Settings.UserName
            };

            JustPlayServices justPlayServices = new JustPlayServices();
            CreateJustPlayView JustPlayCreateDetail = new CreateJustPlayView();
            // The loading popup covers the service call and is closed before any result is
            // handled.
            ShowPopup(ProgressLoadingView, true);
            JustPlayCreateDetail = await justPlayServices.GetCreateJustPlayDetails(Createinput);
            ClosePopup();
            // Runs whether or not the fetch returned errors, so the first step is always shown.
            setupWizard();
            if (JustPlayCreateDetail.Errors.Count < 1)
            {
                try
                {
                    // The default location replaces the placeholder text, so it is sent unless the
                    // user changes it.
                    if (!string.IsNullOrEmpty(JustPlayCreateDetail.DefaultLocation))
                    {
                        Location_Map_Entry.Text = JustPlayCreateDetail.DefaultLocation;
                    }

                    List<ListData> grouplst = new List<ListData>();
                    if (JustPlayCreateDetail.Groups != null && JustPlayCreateDetail.Groups.Count > 0)
                    {
                        foreach (JustPlayGroupListItem groupListItem in JustPlayCreateDetail.Groups)
                        {
                            // Title and Value are both the group name; loadMembersByGroup uses
                            // Value for its lookup.
                            grouplst.Add(new ListData { Title = groupListItem.Name, Value = groupListItem.Name });
                        }
                    }
                    GroupList.ItemSource(grouplst);

                    try
                    {
                        if (JustPlayCreateDetail.JustPlayGroups != null)
                        {
                            List<ListData> invitesList = new List<ListData>();
                            foreach (string invite in JustPlayCreateDetail.JustPlayGroups)
                            {
                                // A blank name becomes three spaces, which SaveButton_Clicked maps
                                // back to no group name.
                                if (string.IsNullOrEmpty(invite))
                                {
                                    invitesList.Add(new ListData { Title = "   ", Value = "   " });
                                }
                                else
                                    invitesList.Add(new ListData { Title = invite, Value = invite });
                            }
                            InvitationList.ItemSource(invitesList);
                        }
                        else
                        {
                            // Without saved lists, or if building them throws, the picker is
                            // disabled.
                            InvitationList.IsEnabled = false;
                        }
                    }
                    catch (Exception)
                    {
                        InvitationList.IsEnabled = false;
                    }

                    // Stored only after both pickers are built, because loadMembersByGroup reads
                    // these details.
                    CreateJustPlayDetails = JustPlayCreateDetail;
                    // With a null group and no players passed in, this call only shows and closes
                    // the loading popup; with players, it builds the list from the "All members"
                    // group.
                    loadMembersByGroup(null);

                }
                catch (Exception)
                {
                    // Any failure while filling the pickers shows a generic error and pops the
                    // page.
                    MethodExtensions.ErrorMessage(null, null);
                    Navigation.PopAsync();
                }
            }
            else
            {
                // Only the first error is shown.
                await MethodExtensions.ErrorMessage(null, JustPlayCreateDetail.Errors[0]);
            }
        }


        /// <summary>
        /// Fills the member list either from the named group or, when players were passed in, from
        /// those players. async void; the loading popup shown at the start is closed at the end.
        /// </summary>
        public async void loadMembersByGroup(string groupname)
        {
            SelectedInvityMember.Clear();
            ShowPopup(ProgressLoadingView, true);
            // An empty _ActiveMembers selects the group-picker path; otherwise the passed-in
            // players are used and groupname is ignored.
            if (_ActiveMembers.Count == 0)
            {
                if (CreateJustPlayDetails.Errors.Count < 1)
                {
                    try
                    {
                        // A null name, as sent by loadJustPlayGroup, leaves the member list
                        // untouched.
                        if (groupname != null)
                        {
                            // The match ignores case via ToLower; a name with no matching group
                            // makes Find return null, and the Members access throws into the
                            // catch, which hides the views.
                            List<JustPlayGroupMember> members = CreateJustPlayDetails.Groups.Find(m => m.Name.ToLower() == groupname.ToLower()).Members;
                            if (members != null)
                            {
                                MembersView.IsVisible = true;
                                InvitationView.IsVisible = true;
                                InviteMemberView.IsVisible = true;
                                // Old rows are cleared so repeated group choices do not stack
                                // labels.
                                MemberStackLayout.Children.Clear();
                                InvitedMemberStackLayout.Children.Clear();
                                if (members.Count > 0)
                                {
                                    MemberLayout.IsVisible = true;
                                    MemberLayout.Bind(members);
                                }
                                else
                                {
                                    MemberLayout.IsVisible = false;
                                    var l = new MyLabel() { Text = CustomStrings.MessageView_No_Member_ErrorMessage, VerticalOptions = LayoutOptions.CenterAndExpand };
                                    MemberStackLayout.Children.Add(l);
                                }
                            }
                            else
                            {
                                MembersView.IsVisible = true;
                                InvitationView.IsVisible = true;
                                InviteMemberView.IsVisible = true;
                            }
                        }


                    }
                    catch (Exception)
                    {
                        MembersView.IsVisible = false;
                        InvitationView.IsVisible = false;
                        InviteMemberView.IsVisible = false;

                        MethodExtensions.ErrorMessage(null, "Sorry, Server is busy");
                    }
                }
                else
                {
                    MembersView.IsVisible = false;
                    InvitationView.IsVisible = false;
                    InviteMemberView.IsVisible = false;
                    // Awaited before the ClosePopup at the end, so the loading popup stays until
                    // the error message task completes.
                    await MethodExtensions.ErrorMessage(null, CreateJustPlayDetails.Errors[0]);
                }
            }
            else
            {
                // The group picker is hidden and the heading names the activity instead.
                GroupListLayout.IsVisible = false;
                Groups_Label.Text = "Please select the players from " + Activity + " to invite";
                try
                {
                    if (_ActiveMembers.Count != 0)
                    {
                        List<JustPlayGroupMember> members = new List<JustPlayGroupMember>();
                        // Needs a group named "All members" (compared case-insensitively); without
                        // it Find returns null and the exception lands in the catch.
                        List<JustPlayGroupMember> ActiveMembers = CreateJustPlayDetails.Groups.Find(m => m.Name.ToLower() == "All members".ToLower()).Members;
                        // Keeps passed-in players whose Id matches a MemberId in "All members";
                        // for example, with players 1, 2 and 3 and members 1 and 3, players 1 and
                        // 3 are listed.
                        foreach (var item in _ActiveMembers)
                        {
                            if (ActiveMembers.Any(v => v.MemberId == item.Id))
                            {
                                members.Add(new JustPlayGroupMember
                                {
                                    Name = item.Name,
                                    MemberId = item.Id,
                                    ProfilePhoto = null
                                });
                            }
                        }
                        MembersView.IsVisible = true;
                        InvitationView.IsVisible = true;
                        InviteMemberView.IsVisible = true;
                        MemberStackLayout.Children.Clear();
                        InvitedMemberStackLayout.Children.Clear();
                        if (members.Count > 0)
                        {
                            MemberLayout.IsVisible = true;
                            MemberLayout.Bind(members);
                        }
                        else
                        {
                            MemberLayout.IsVisible = false;
                            var l = new MyLabel() { Text = CustomStrings.MessageView_No_Member_ErrorMessage, VerticalOptions = LayoutOptions.CenterAndExpand };
                            MemberStackLayout.Children.Add(l);
                        }
                    }
                    else
                    {
                        MembersView.IsVisible = true;
                        InvitationView.IsVisible = true;
                        InviteMemberView.IsVisible = true;
                    }
                }
                catch (Exception)
                {
                    MembersView.IsVisible = false;
                    InvitationView.IsVisible = false;
                    InviteMemberView.IsVisible = false;
                    MethodExtensions.ErrorMessage(null, "Sorry, Server is busy");
                }
            }
            // Closes the loading popup on every path the catches above handle.
            ClosePopup();
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Leaves the page without saving anything.
            Navigation.PopAsync();
        }
        /// <summary>
        /// Gathers every field into one model and turns placeholders and bad input into null, 0 or
        /// defaults. It validates the model and posts it, and pops the page only when the service
        /// answers "Success".
        /// </summary>
        public async void SaveButton_Clicked(object sender, EventArgs e)
        {
            string Grpname1 = null;

            try
            {
                // Typed text wins; otherwise the list choice is used, and no selection gives null.
                if (string.IsNullOrEmpty(Invitation_MyGroup_Entry.Text))
                {
                    if (InvitationList.SelectedItem != null)
                    {
                        if (InvitationList.SelectedItem.Value == "   ")
                        {
                            Grpname1 = null;
                        }
                        else
                            Grpname1 = InvitationList.SelectedItem.Value;
                    }
                    else
                    {
                        Grpname1 = null;
                    }
                }
                else
                {
                    Grpname1 = Invitation_MyGroup_Entry.Text;
                }
            }
            catch (Exception)
            {
                Grpname1 = null;
            }

            // If the date cannot be read, the default stays and is sent as 01-01-0001.
            DateTime FromDate = default(DateTime);
            try
            {
                FromDate = Date_Entry.SelectedDate;
            }
            catch (Exception)
            {

            }

            string time = "";
            try
            {
                time = Time_Entry.SelectedTime.ToString();
            }
            catch (Exception)
            {
            }

            int GuestCount = 0;
            try
            {
                // int.Parse throws on null, empty, non-digit or out-of-range text, and the catch
                // sends 0; for example, "12" gives 12 and "abc" gives 0.
                GuestCount = int.Parse(Number_Of_People_Entry.Text);
            }
            catch (Exception)
            {
                GuestCount = 0;
            }

            string locationmap = null;
            // Placeholder text means no address was entered or picked.
            if (Location_Map_Entry.Text != Location_Map_Entry.Placeholder)
            {
                locationmap = Location_Map_Entry.Text;
            }
            else
                locationmap = null;

            // The community id goes into RavenId; LocationNonMap and Url are sent as typed, and
            // Notes become null when they still equal their placeholder.
            JustPlayArrangementInputModel JustPlaygameSelection = new JustPlayArrangementInputModel
            {
                RavenId = RenraRix.Helpers.Settings.CurrentCommunityId,
                UserName = RenraRix.Helpers.Settings.UserName,
                Date = FromDate.ToString("dd-MM-yyyy"),
                Location = locationmap,
                HasPerferenceLists = Invite_Members_In_Order_CheckBox.Checked,
                LocationNonMap = Location_Non_Map_Entry.Text,
                Notes = Notes_Entry.Text != Notes_Entry.Placeholder ? Notes_Entry.Text : null,
                NumberOfPeople = GuestCount,
                Time = time,
                invited = SelectedInvityMember,
                groupName = Grpname1,
                Url = URl_Entry.Text,
                HideDescriptionForQP = false
            };

            // CheckValidModel returns "Success" or a message, and the message is shown as the
            // warning.
            string IsValid = JustPlayUtility.CheckValidModel(JustPlaygameSelection);
            if (IsValid == "Success")
            {
                var justplayinput = new JustPlayArrangementInputDetailModel
                { JustPlayArrangementInputDetail = JustPlaygameSelection };

                JustPlayServices justPlayServices = new JustPlayServices();
                string result = "";
                ShowPopup(ProgressLoadingView, true);
                // The service returns "Success" or error text that is shown to the user.
                result = await justPlayServices.AddJustPlayArrangement(justplayinput);
                ClosePopup();
                if (result == "Success")
                {
                    try
                    {
                        // Navigation errors after a successful save are swallowed.
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result);
                }
            }
            else
            {
                await DisplayAlert("Warning", IsValid, "OK");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, resetting the group choice, the invitees and the wizard
            // step.
            loadJustPlayGroup();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection each time the page disappears.
            GC.Collect();
        }
        /// <summary>
        /// Keeps SelectedInvityMember in step with the member list: a selected item adds its Value
        /// and a deselected one removes it.
        /// </summary>
        public void IteamSelected_Invoker(object sender, WrappedSelectItem e)
        {
            try
            {
                if (e != null)
                {
                    if (e.Selected == true)
                    {
                        SelectedInvityMember.Add(e.Value);
                    }
                    else
                    {
                        // List.Remove takes out only the first equal value, and a value not in the
                        // list is ignored.
                        SelectedInvityMember.Remove(e.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Consumes the back press while a popup is open, so the page stays.
            if (PopupIsActive)
            {
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
