/*
 * Builds the page where a user arranges a game through a step wizard: an optional Description
 * step, Where & When, More Detail and Select Invitees, ending with a Send. Each time the page
 * appears, loadJustPlayGroup fetches the creation details. From the server reply it sets whether
 * the Description step is shown, rebuilds the wizard through setupWizard, and fills the group and
 * invitation pickers. ShowTab maps the current wizard index onto the tab layouts by their numeric
 * ClassId, and it swaps Next for Send on the last step. Picking a group binds its members to
 * MemberLayout, whose selection events keep SelectedInvityMember up to date; the search box can
 * rebind that list from a server member search. SaveButton_Clicked reads every field into one
 * input model, validates it, posts it, and leaves the page when the reply is "Success".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Api;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using CheckBox = RenraRix.Controls.CheckBox;

namespace RenraRix
{
    /// <summary>
    /// Every control of all four steps is kept as a field, so moving between steps only toggles
    /// visibility. Values entered on earlier steps stay in place and are read together when the
    /// user sends.
    /// </summary>
    public class ManageJustPlay : CustomContentPage
    {
        /// <summary>
        /// One loading overlay shared by the server calls on this page; each call shows it with
        /// ShowPopup and removes it with ClosePopup.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Replaced in the constructor by the real button row, which stays hidden until the first
        /// ShowTab call makes it visible.
        /// </summary>
        Grid ButtonGrid = new Grid();

        #region fields/Controls/Child Controls

        /// <summary>
        /// Index of the current step in the wizard bindings, not the tab ClassId. With the
        /// Description step hidden, index 0 is the Where &amp; When tab, whose ClassId is "1".
        /// ShowTab writes it and the Next button reads it.
        /// </summary>
        public int Tabnumber { get; set; }
        /// <summary>
        /// When true, setupWizard leaves the Description step out of the wizard, and the value is
        /// also sent on save. loadJustPlayGroup sets it from the server reply, and the Don't show
        /// again box can set it to true.
        /// </summary>
        bool IsHideDescription = false;

        readonly CustomDatePicker Date_Entry = new CustomDatePicker("Date", false, "dd/MM/yyyy", "-");
        readonly CustomTimePicker Time_Entry = new CustomTimePicker("Time");
        readonly MyEntry Location_Non_Map_Entry = new MyEntry
        {
            Style = CustomStyles.MyEntryStyle,
            Placeholder = CustomStrings.ManageJustPlay_Location_Non_Map_Label + " (e.g. court number)"
        };
        /// <summary>
        /// Starts with Text equal to its Placeholder. SaveButton_Clicked treats that unchanged text
        /// as no location and sends null; a default location from the server replaces it on load.
        /// </summary>
        readonly LocationEditor Location_Map_Entry = new LocationEditor
        {
            Style = CustomStyles.LocationEntryStyle,
            Placeholder = CustomStrings.ManageJustPlay_Location_Map_Label + " (e.g. address and / or postcode)",
            Text = CustomStrings.ManageJustPlay_Location_Map_Label + " (e.g. address and / or postcode)",
        };
        readonly MyEntry Number_Of_People_Entry = new MyEntry
        {
            Keyboard = Keyboard.Numeric,
            Style = CustomStyles.MyEntryStyle,
            Placeholder = CustomStrings.ManageJustPlay_Number_Of_People_Label
        };
        /// <summary>
        /// Like the map location entry, Text starts equal to Placeholder, and on save that
        /// unchanged text is turned into null notes.
        /// </summary>
        readonly MyEditor Notes_Entry = new MyEditor
        {
            Style = CustomStyles.MyEditorStyle,
            Text = CustomStrings.ManageJustPlay_Notes_Label,
            Placeholder = CustomStrings.ManageJustPlay_Notes_Label
        };
        readonly MyEntry URl_Entry = new MyEntry
        {
            Placeholder = CustomStrings.ManageJustPlay_URL_Label + " (www.)",
            Style = CustomStyles.MyEntryStyle,
        };
        readonly CheckBox Invite_Members_In_Order_CheckBox = new CheckBox
        {
            Style = CustomStyles.MyH5CheckBoxStyle,
            DefaultText = CustomStrings.ManageJustPlay_Invite_Members_In_Order_Label,
            TextColor = CustomColors.CustomLabelColor
        };
        /// <summary>
        /// Items carry the group name as both Title and Value, so the selected Value handed to
        /// loadMembersByGroup is a group name, compared without regard to case.
        /// </summary>
        readonly CustomListPicker GroupList = new CustomListPicker("Select Groups");

        /// <summary>
        /// Lists existing invitation group names from the server. An empty name is shown as three
        /// spaces so it can still be picked, and save maps that back to a null group name.
        /// </summary>
        readonly CustomListPicker InvitationList = new CustomListPicker("Select Existing");
        readonly MemberListContent MemberLayout = new MemberListContent { IsVisible = false };

        readonly StackLayout MemberStackLayout = new StackLayout { Padding = 5, Spacing = 5 };
        readonly StackLayout InvitedMemberStackLayout = new StackLayout { Padding = 5, Spacing = 5 };

        readonly MyLabel Invitation_Label = new MyLabel
        {
            Style = CustomStyles.MyH5LabelStyle,
            Text = CustomStrings.ManageJustPlay_Invitation_Label
        };

        readonly MyLabel MemberLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.ManageJustPlay_Members_Label };
        readonly MyLabel InviteLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.ManageJustPlay_Invite_Label };

        readonly ContentView MembersView = new ContentView
        {
            Padding = new Thickness(10, 5, 10, 5),
            IsVisible = false
        };

        readonly ContentView InvitationView = new ContentView
        {
            Padding = new Thickness(10, 5, 10, 5),
            IsVisible = false
        };

        readonly ContentView InviteMemberView = new ContentView
        {
            Padding = new Thickness(10, 5, 10, 5),
            IsVisible = false
        };

        /// <summary>
        /// A group name typed here takes precedence over any pick in InvitationList when the
        /// arrangement is saved.
        /// </summary>
        readonly MyEntry Invitation_MyGroup_Entry = new MyEntry { Style = CustomStyles.MyEntryStyle };
        /// <summary>
        /// Values of the members ticked in MemberLayout, sent as the invited list. It is cleared on
        /// every load and every group change.
        /// </summary>
        List<string> SelectedInvityMember = new List<string>();
        readonly HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        /// <summary>
        /// Details from the last server load. loadMembersByGroup reads each group's member list and
        /// any errors from here rather than calling the server again.
        /// </summary>
        CreateJustPlayView CreateJustPlayDetails = new CreateJustPlayView();

        AlertPopupView popupview = new AlertPopupView();

        ScrollView PageScrollView;

        /// <summary>
        /// Step list handed to the wizard; its Count decides which step is the last one and so when
        /// Send replaces Next.
        /// </summary>
        List<WizardBindings> lsttabbinding = new List<WizardBindings>();
        FormWizardViewAbsolute wizard = new FormWizardViewAbsolute();
        /// <summary>
        /// Next and Send sit in the same grid cell, and ShowTab keeps exactly one of them visible.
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
        /// ClassId holds the tab's fixed position, 0 to 3. ShowTab parses it with Convert.ToInt32
        /// to pick the tab to show, so these values must stay numeric and follow the step order.
        /// </summary>
        StackLayout DescriptionTab = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            IsVisible = false,
            ClassId = "0",
            BackgroundColor = Color.White
        };
        StackLayout WhereWhenTab = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            IsVisible = false,
            ClassId = "1",
            BackgroundColor = Color.White
        };
        StackLayout MoreDetailTab = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            IsVisible = false,
            ClassId = "2",
            BackgroundColor = Color.White
        };
        StackLayout SelectInviteesTab = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            IsVisible = false,
            ClassId = "3",
            BackgroundColor = Color.White
        };

        Grid SearchView = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength (1,GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength (1,GridUnitType.Auto) }
            },
            Padding = 0,
            ColumnSpacing = 0,
            MinimumHeightRequest = CustomStyles.EntryHeight - 10,
            HeightRequest = CustomStyles.EntryHeight - 10
        };
        MyEntry entSearchText = new MyEntry
        {
            Placeholder = CustomStrings.SearchTextPlaceHolder,
            Style = CustomStyles.SearchEntryStyle,
            bgColor = CustomColors.CustomScreenBackGroundColorHex,
            TextColor = Color.Black,
            Radius = 0,
            HeightRequest = CustomStyles.EntryHeight - 10,
            MinimumHeightRequest = CustomStyles.EntryHeight - 10
        };
        MyImage searchImage = new MyImage
        {
            Style = CustomStyles.NewSearchButtonStyle,
            Source = CustomImages.NewSearchIconImageSource,
            TintColor = Color.Black,
            HeightRequest = CustomStyles.SearchViewHeight - 15,
            WidthRequest = CustomStyles.SearchViewHeight - 15,
            Margin = new Thickness(10, 0, 5, 0)
        };
        CustomFrameBorder frmSearchLayout = new CustomFrameBorder
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BorderWidth = 1,
            Radius = 7,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            BorderColor = CustomColors.CustomScreenBackGroundColorHex,
            Margin = 0,
            IsClippedToBounds = true
        };
        /// <summary>
        /// The search bar stays hidden until a group is picked in GroupList, because the search
        /// needs a selected group.
        /// </summary>
        CustomFrameBorder frmOuterSearchLayout = new CustomFrameBorder
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 5,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BorderWidth = 1,
            Radius = 7,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            BorderColor = CustomColors.CustomScreenBackGroundColorHex,
            Margin = 0,
            IsClippedToBounds = true,
            IsVisible = false
        };

        /// <summary>
        /// Tapping the search icon runs a search; tapping it while it shows the cross clears the
        /// search (see SearchTGR_Tapped).
        /// </summary>
        TapGestureRecognizer searchTGR = new TapGestureRecognizer();
        #endregion

        #region Constructor

        public ManageJustPlay()
        {
            // Tabs on the wizard itself go through ShowTab in the same way as the Next button
            // does.
            wizard.SelectedIndexChanged += Wizard_SelectedIndexChanged;
            // Each tick or untick in the member list lands in IteamSelected_Invoker, which keeps
            // SelectedInvityMember in step.
            this.MemberLayout.ListIteamSelected += IteamSelected_Invoker;
            SearchView.Children.Add(entSearchText, 0, 0);
            SearchView.Children.Add(searchImage, 1, 0);
            searchImage.GestureRecognizers.Add(searchTGR);
            frmSearchLayout.Content = SearchView;
            searchTGR.Tapped += SearchTGR_Tapped;
            // Typing after a search turns the cross back into the search icon, so the next tap
            // runs a new search instead of clearing.
            entSearchText.TextChanged += EntSearchText_TextChanged;
            frmOuterSearchLayout.Content = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                Children =
                {
                    frmSearchLayout
                }
            };

            #region Description Tab

            var DescriptionTitle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width=new GridLength (10,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength (5,GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = (CustomColors.CustomScreenBackGroundColorHex)
            };
            // The title text goes in the wide star column; the 5-unit absolute column is left
            // empty.
            DescriptionTitle.Children.Add(new MyLabel { Text = "Description", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);
            var descriptionCheck = new CheckBox()
            {
                DefaultText = "Don't show again",
                Style = CustomStyles.MyCheckBoxStyle,
            };
            // Ticking the box only sets the flag to true, and the flag takes effect when the
            // arrangement is saved.
            descriptionCheck.CheckedChanged += hideDescriptionRadioButton_CheckedChanged;


            var descriptionCheckStack = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    descriptionCheck
                }
            };

            var descriptionText = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FormattedText = CustomStrings.Qp_Description_P1 + System.Environment.NewLine + System.Environment.NewLine + CustomStrings.Qp_Description_P2,
            };

            var descriptionTextStack = new StackLayout()
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    descriptionText
                }
            };

            DescriptionTab.Children.Add(DescriptionTitle);
            DescriptionTab.Children.Add(descriptionTextStack);
            DescriptionTab.Children.Add(descriptionCheckStack);


            #endregion

            #region WhereWhenTab
            var StepTitle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width=new GridLength (10,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength (5,GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = (CustomColors.CustomScreenBackGroundColorHex)
            };

            StepTitle.Children.Add(new MyLabel { Text = "Where & When", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);

            var Date = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    Date_Entry
                }
            };
            var Time = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    Time_Entry
                }
            };

            var Location_Non_Map = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    Location_Non_Map_Entry
                }
            };
            var Location_Map = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    Location_Map_Entry


                }
            };
            // The map entry works as a button: focusing it opens the address autocomplete popup
            // instead of letting the user type.
            Location_Map_Entry.Focused += (sender, e) =>
            {
                // Focus is dropped right away, so the entry is not edited directly and a later tap
                // can focus it and open the popup again.
                Location_Map_Entry.Unfocus();
                AutoCompleteLocationPopup locationPopup = new AutoCompleteLocationPopup(false);
                // The popup must go on the page that is visible now. When MainPage is a
                // NavigationPage, that is its CurrentPage; otherwise it is MainPage itself. Both
                // casts assume a CustomContentPage.
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage)
                        .ShowPopup(locationPopup, 0, 0, true);
                else
                    ((CustomContentPage)Application.Current.MainPage).ShowPopup(locationPopup, 0, 0, true);
            };

            // SelectAddressEvent is raised on the popup type itself rather than on an instance, so
            // this handler is how the chosen address comes back into the map entry. A null address
            // leaves the text as it was.
            AutoCompleteLocationPopup.SelectAddressEvent += (sender, selectedAddress) =>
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

            WhereWhenTab.Children.Add(StepTitle);
            WhereWhenTab.Children.Add(Date);
            WhereWhenTab.Children.Add(Time);
            WhereWhenTab.Children.Add(Location_Non_Map);
            WhereWhenTab.Children.Add(Location_Map);

            #endregion

            #region MoreDetailTab

            var MoreDetailTitle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width=new GridLength (10,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength (5,GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = (CustomColors.CustomScreenBackGroundColorHex)
            };

            MoreDetailTitle.Children.Add(new MyLabel { Text = "More Detail", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);
            var Number_Of_People = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    Number_Of_People_Entry
                }
            };
            var URl = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    URl_Entry
                }
            };

            var Notes = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    Notes_Entry
                }
            };

            MoreDetailTab.Children.Add(MoreDetailTitle);
            MoreDetailTab.Children.Add(Number_Of_People);
            MoreDetailTab.Children.Add(URl);
            MoreDetailTab.Children.Add(Notes);

            #endregion

            #region SelectInviteesTab
            var SelectInviteesTitle = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width=new GridLength (10,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength (5,GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 0, 0),
                HeightRequest = 40,
                BackgroundColor = (CustomColors.CustomScreenBackGroundColorHex)
            };

            SelectInviteesTitle.Children.Add(new MyLabel { Text = "Select Invitees", Style = CustomStyles.MyWizardBlackLabelStyle }, 0, 0);

            var TextGrid = new StackLayout
            {
                Children = { Invite_Members_In_Order_CheckBox },
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var helpimageinvitemember = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.HelpQuestionSource,
                Aspect = Aspect.AspectFit,
                HeightRequest = CustomStyles.HeaderButtonSize,
                WidthRequest = CustomStyles.HeaderButtonSize
            };

            var InviteMemberHelpImageGestureRecognizer = new TapGestureRecognizer();
            InviteMemberHelpImageGestureRecognizer.Tapped += InviteMemberHelpImageGestureRecognizer_Tapped;
            helpimageinvitemember.GestureRecognizers.Add(InviteMemberHelpImageGestureRecognizer);


            var HelpImageInviteMemberStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        TextGrid,
                        helpimageinvitemember
                    },
                Padding = new Thickness(10, 5, 10, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var GroupListlabelStack = new StackLayout
            {
                Padding = 10,
                Spacing = 0,
                Children =
                    {
                        new MyLabel{Style=CustomStyles.MyH5LabelStyle,Text=CustomStrings.ManageJustPlay_Groups_Label}
                    }
            };

            // Choosing a group reveals the search bar and binds that group's members. The picker's
            // Value is the group name, even though the local variable calls it an ID.
            GroupList.ItemSelected += (object sender, ListData e) =>
            {
                try
                {
                    frmOuterSearchLayout.IsVisible = true;

                    if (GroupList.SelectedItem != null)
                    {
                        string groupID = GroupList.SelectedItem.Value;
                        loadMembersByGroup(groupID);
                    }
                }
                catch (Exception)
                {
                }
            };

            var GroupListStack = new StackLayout
            {
                Padding = new Thickness(10, 10),
                Spacing = 5,
                Children =
                    {
                        GroupList
                    }
            };
            GroupListStack.Children.Add(frmOuterSearchLayout);

            MembersView.Content =
                new StackLayout
                {
                    Children =
                    {
                        MemberLabel,
                        MemberStackLayout,
                     },
                    Padding = 10,
                    Spacing = 0,
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

            var OrLabel = new MyLabel
            {
                Style = CustomStyles.MyH5LabelStyle,
                Text = "OR",
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var InviteExistingStackLayout = new StackLayout
            {
                Children =
                {
                    Invitation_MyGroup_Entry,
                    OrLabel,
                    InvitationList,
                },
                Spacing = 5
            };

            var helpimagesaveinvitation = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.HelpQuestionSource,
                Aspect = Aspect.AspectFit,
                HeightRequest = CustomStyles.HeaderButtonSize,
                WidthRequest = CustomStyles.HeaderButtonSize
            };

            var SaveInvitationHelpImageGestureRecognizer = new TapGestureRecognizer();
            SaveInvitationHelpImageGestureRecognizer.Tapped += SaveInvitationHelpImageGestureRecognizer_Tapped;
            helpimagesaveinvitation.GestureRecognizers.Add(SaveInvitationHelpImageGestureRecognizer);


            StackLayout HelpImageSaveInvitationStack = new StackLayout
            {
                Children =
                {
                        Invitation_Label,
                        helpimagesaveinvitation
                        },
                Orientation = StackOrientation.Horizontal
            };

            InvitationView.Content =
                new StackLayout
                {
                    Children =
                    {
                                HelpImageSaveInvitationStack,
                                InviteExistingStackLayout

                            },
                    Spacing = 5
                };

            InviteMemberView.Content = new StackLayout
            {
                Children =
                        {
                            InviteLabel,
                            InvitedMemberStackLayout
                        },
                Padding = 10,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex
            };



            StackLayout InviteMainContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                        new StackLayout
                        {
                            Children =
                            {
                                GroupListlabelStack,
                                GroupListStack
                            },
                            Padding = new Thickness(0, 5, 0, 5),
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        }
                    }
            };

            StackLayout InvitedStackContainer = new StackLayout
            {
                Children =
                {
                        InvitationView
                },
                Padding = new Thickness(0, 10, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            SelectInviteesTab.Children.Add(SelectInviteesTitle);
            SelectInviteesTab.Children.Add(HelpImageInviteMemberStack);
            SelectInviteesTab.Children.Add(InviteMainContainer);
            SelectInviteesTab.Children.Add(MemberLayout);
            SelectInviteesTab.Children.Add(InvitedStackContainer);


            #endregion

            #region BUTTON

            // Moves to the next step. Date and time are checked only while the Where & When tab is
            // visible; the other steps advance with no checks.
            NextButton.Clicked += (sender, e) =>
            {
                if (WhereWhenTab.IsVisible)
                {
                    // An unset date is the default DateTime, which formats as 01-01-0001, so
                    // finding that text means no date was picked.
                    if (Date_Entry.SelectedDate.ToString("dd-MM-yyyy").Contains("01-01-0001"))
                    {
                        Application.Current.MainPage.DisplayAlert("Warning", "Please enter date.", "OK");
                        return;
                    }

                    // Joins the date with the first five characters of the time text and parses
                    // the result as "dd-MM-yyyy HH:mm". For example, 05-03-2030 with "14:30:00"
                    // becomes "05-03-2030 14:30", and any moment earlier than DateTime.Now is
                    // refused.
                    if (DateTime.Compare(DateTime.ParseExact(Date_Entry.SelectedDate.ToString("dd-MM-yyyy") + " " + Time_Entry.SelectedTime.ToString().Substring(0, 5), "dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture), DateTime.Now) < 0)
                    {
                        Application.Current.MainPage.DisplayAlert("Warning", "You cannot arrange a game in the past.", "OK");
                        return;
                    }
                }
                // The wizard is told about the step being left, then ShowTab shows the next index,
                // which also updates Tabnumber and the wizard's marker.
                wizard.ChangeTab(Tabnumber);
                ShowTab(Tabnumber + 1);
            };

            SaveButton.Clicked += SaveButton_Clicked;

            MyButton Cancel_Button = new MyButton
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel"
            };
            Cancel_Button.Clicked += CancelButton_Clicked;
            // Replaces the placeholder grid from the field; this instance is the one that ShowTab
            // makes visible.
            ButtonGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width=new GridLength (1,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength (1,GridUnitType.Star) }
                },
                ColumnSpacing = 15,
                RowSpacing = 0,
                Padding = new Thickness(15, 15, 15, 15),
                IsVisible = false,
                BackgroundColor = Color.White
            };
            ButtonGrid.Children.Add(Cancel_Button, 0, 0);
            ButtonGrid.Children.Add(SaveButton, 1, 0);
            // Added after SaveButton in the same cell, so the two overlap and ShowTab's visibility
            // switch decides which one can be tapped.
            ButtonGrid.Children.Add(NextButton, 1, 0);

            #endregion

            // ShowTab walks these children in this order. Keeping wizard first and ButtonGrid last
            // lets the re-show lines inside that loop leave both visible.
            PageScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {

                        wizard,
                        DescriptionTab,
                        WhereWhenTab,
                        MoreDetailTab,
                        SelectInviteesTab,
                        ButtonGrid,
                    },
                    Spacing = 0
                },
                Padding = 0,
                BackgroundColor = Color.White
            };

            ContentView ContentContainer = new ContentView { Content = PageScrollView };
            ContentContainer.VerticalOptions = LayoutOptions.FillAndExpand;
            ContentContainer.HorizontalOptions = LayoutOptions.FillAndExpand;

            this.PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    ContentContainer,
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            this.UpdateContent();

            base.Content.SizeChanged += (object sender, EventArgs e) =>
            {

            };
        }
        #endregion

        #region checkbox events

        /// <summary>
        /// Only a tick sets the flag; unticking leaves it true until loadJustPlayGroup reloads it
        /// from the server.
        /// </summary>
        private void hideDescriptionRadioButton_CheckedChanged(object sender, EventArgs<bool> e)
        {
            if (((CheckBox)sender).Checked)
            {
                IsHideDescription = true;
            }
        }



        #endregion
        #region Method to setup the form wizard


        /// <summary>
        /// Rebuilds the step list from scratch. It holds four steps when the description is shown
        /// and three when it is hidden, and the page opens on index 0.
        /// </summary>
        private void setupWizard()
        {
            lsttabbinding.Clear();

            if (!IsHideDescription)
            {
                this.lsttabbinding.Add(new WizardBindings { TabName = "Description", stepsource = CustomImages.ActiveWizardImageSource });
            }

            this.lsttabbinding.Add(new WizardBindings { TabName = "Where & When", stepsource = CustomImages.DeactiveWizardImageSource });
            this.lsttabbinding.Add(new WizardBindings { TabName = "Detail", stepsource = CustomImages.DeactiveWizardImageSource });
            this.lsttabbinding.Add(new WizardBindings { TabName = "Invite", stepsource = CustomImages.DeactiveWizardImageSource });


            // The first entry is marked active whichever step it is, so with the description
            // hidden, Where & When gets the active image.
            lsttabbinding[0].stepsource = CustomImages.ActiveWizardImageSource;

            wizard.Bindings = this.lsttabbinding;
            wizard.UsedFrom = "JustPlay";
            wizard.Bind();
            this.ShowTab(0);
        }
        /// <summary>
        /// Shows the tab for wizard index id and hides the rest, then decides whether Next or Send
        /// is visible.
        /// </summary>
        private void ShowTab(int id)
        {
            // Every child of the scroll content passes through this test, including wizard and
            // ButtonGrid, not only the four tabs.
            foreach (View tab in ((StackLayout)this.PageScrollView.Content).Children)
            {
                // Set on every pass because the wizard goes through the ClassId test too; if that
                // test hides it, the next pass shows it again.
                wizard.IsVisible = true;
                this.Tabnumber = id;
                int viewId = Convert.ToInt32(tab.ClassId);

                // With the Description step present, index and ClassId match: id 1 shows
                // WhereWhenTab, whose ClassId is "1".
                if (this.wizard.Bindings.Any(x => x.TabName == "Description"))
                {
                    if (viewId == id)
                        tab.IsVisible = true;
                    else
                        tab.IsVisible = false;
                }
                else
                {
                    // Without the Description step, every index is shifted by one: id 0 shows
                    // ClassId "1" (Where & When) and id 2 shows ClassId "3" (Select Invitees).
                    if (viewId == id + 1)
                        tab.IsVisible = true;
                    else
                        tab.IsVisible = false;
                }

                ButtonGrid.IsVisible = true;
                #region Update ButtonPlacheHolder Text

                // With 4 steps, ids 0 to 2 show Next and id 3 shows Send. With 3 steps, Send
                // appears at id 2.
                if (id < lsttabbinding.Count - 1)
                {
                    NextButton.IsVisible = true;
                    SaveButton.IsVisible = false;
                }
                else
                {
                    NextButton.IsVisible = false;
                    SaveButton.IsVisible = true;
                }
                #endregion
            }

            // Keeps the wizard's highlighted step matched to the tab now on screen.
            this.wizard.CurrentControlClassId = this.Tabnumber;
        }
        /// <summary>
        /// Fired with the index of the step tapped on the wizard, so steps can also be reached
        /// without pressing Next.
        /// </summary>
        public void Wizard_SelectedIndexChanged(object sender, int e)
        {
            ShowTab(e);
        }
        #endregion

        #region Recognizer Tapped Events
        /// <summary>
        ///     ////////////save invitation label tapped///
        /// </summary>
        void SaveInvitationHelpImageGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ShowHelpText(CustomStrings.SaveInvitationHelpText);
        }

        /// <summary>
        ///     ///invite member  in order of preference label help button tapped///
        /// </summary>
        void InviteMemberHelpImageGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ShowHelpText(CustomStrings.InviteOrderOfPreferenceHelpText);
        }

        #endregion

        #region Method to show help labels pop up
        /// <summary>
        /// The same popup view is reused for each help text; only its label changes before it is
        /// shown.
        /// </summary>
        private void ShowHelpText(string text)
        {
            popupview.HelpLabel.Text = text;
            this.ShowPopup(popupview, 0, 0, true);
        }

        #endregion

        #region Cancel Button tapped

        /// <summary>
        ///     //////////cancel button on Qp  - go back////////////
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Leaves the page without saving; nothing entered here is kept, because the next
            // appearance reloads everything.
            Navigation.PopAsync();
        }
        #endregion

        #region SAVE BUTTON EVENT
        /// <summary>
        ///     ///save button on QP is tapped
        /// </summary>
        public async void SaveButton_Clicked(object sender, EventArgs e)
        {
            #region Get the info from UI for qp save
            // The group name comes from the typed entry if it has text, otherwise from the
            // InvitationList pick; no pick, the three-space blank item, or any exception gives
            // null.
            string groupName;
            #region setting up group name to be null if empty
            try
            {
                if (string.IsNullOrEmpty(Invitation_MyGroup_Entry.Text))
                {
                    if (InvitationList.SelectedItem != null)
                    {
                        groupName = InvitationList.SelectedItem.Value == "   " ? null : InvitationList.SelectedItem.Value;
                    }
                    else
                    {
                        groupName = null;
                    }
                }
                else
                {
                    groupName = Invitation_MyGroup_Entry.Text;
                }
            }
            catch (Exception)
            {
                groupName = null;
            }
            #endregion

            // If reading the picker fails, the default DateTime stays in place and is sent as
            // "01-01-0001".
            DateTime date = new DateTime();
            try
            {
                date = Date_Entry.SelectedDate;
            }
            catch (Exception) { }

            string timespan = "";
            try
            {
                // Sent in whatever form SelectedTime gives as text; if reading it fails, an empty
                // string is sent.
                timespan = Time_Entry.SelectedTime.ToString();
            }
            catch (Exception) { }

            int numberofpeople = 0;
            try
            {
                // Empty, non-numeric or overflowing text all end up as 0 through the catch.
                numberofpeople = Int32.Parse(Number_Of_People_Entry.Text);
            }
            catch (Exception) { numberofpeople = 0; }

            // The notes editor starts with text equal to its placeholder, so unchanged notes are
            // cleared to null before the model is built.
            if (Notes_Entry.Text == Notes_Entry.Placeholder)
            {
                Notes_Entry.Text = null;
            }
            var location = "";
            // Any text other than the placeholder, including a server default or a picked address,
            // counts as the location.
            if (Location_Map_Entry.Text != Location_Map_Entry.Placeholder)
            {
                location = Location_Map_Entry.Text;
            }
            else
            {
                location = null;
            }


            // HasPerferenceLists tells the server whether the invitees were chosen in order of
            // preference. The invited member list is passed in as it is, not copied.
            JustPlayArrangementInputModel SaveJustPlayInputModel = new JustPlayArrangementInputModel
            {
                RavenId = Settings.CurrentCommunityId,
                UserName = Settings.UserName,
                Date = date.ToString("dd-MM-yyyy"),
                Location = location,
                HasPerferenceLists = Invite_Members_In_Order_CheckBox.Checked,
                LocationNonMap = Location_Non_Map_Entry.Text,
                Notes = Notes_Entry.Text,
                NumberOfPeople = numberofpeople,
                Time = timespan,
                invited = SelectedInvityMember,
                groupName = groupName,
                Url = URl_Entry.Text,
                HideDescriptionForQP = this.IsHideDescription
            };
            #endregion

            // Validation happens on the client first; any result other than "Success" is shown as
            // a warning and nothing is posted.
            string validationmessage = JustPlayUtility.CheckValidModel(SaveJustPlayInputModel);
            if (validationmessage == "Success")
            {
                #region CALL SERVICE
                JustPlayArrangementInputDetailModel SaveJustPlayArrangementDetailInputModel = new JustPlayArrangementInputDetailModel();
                SaveJustPlayArrangementDetailInputModel.JustPlayArrangementInputDetail = SaveJustPlayInputModel;
                JustPlayServices justPlayServices = new JustPlayServices();
                string SaveJustPlayResponse = "";
                // The loading overlay covers the page only while the post is running and is closed
                // before the result is handled.
                ShowPopup(this.ProgressLoadingView);
                SaveJustPlayResponse = await justPlayServices.AddJustPlayArrangement(SaveJustPlayArrangementDetailInputModel);
                ClosePopup();
                #endregion
                // The service answers with the text "Success" or with an error message, and that
                // message is shown to the user when the post fails.
                if (SaveJustPlayResponse == "Success")
                {
                    #region Navigation
                    try
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch (Exception)
                    {
                    }
                    #endregion
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, SaveJustPlayResponse);
                }
            }
            else
            {
                await this.DisplayAlert("Warning", validationmessage, "OK");
            }

        }
        #endregion



        #region on Appearing and Dissapearing events of page

        /// <summary>
        /// Runs again every time the page appears, so picks, invitees and the wizard step are all
        /// reset.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            loadJustPlayGroup();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection each time the page leaves view.
            GC.Collect();
        }
        #endregion


        #region To load data into the Pickers

        /// <summary>
        /// Ticking adds the member's value and unticking removes it. List.Remove drops one matching
        /// entry, and a null event is ignored.
        /// </summary>
        public void IteamSelected_Invoker(object sender, WrappedSelectItem e)
        {
            try
            {
                if (e != null)
                {
                    if (e.Selected)
                    {
                        SelectedInvityMember.Add(e.Value);
                    }
                    else
                    {
                        SelectedInvityMember.Remove(e.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the data for a new arrangement. It first resets the pickers and invitees, then
        /// rebuilds the wizard and fills the pickers from the server reply.
        /// </summary>
        public async void loadJustPlayGroup()
        {
            GroupList.SetItemValue(null);
            InvitationList.SetItemValue(null);
            SelectedInvityMember.Clear();

            CreateJustPlayDetails = new CreateJustPlayView();
            JustPlayCreateInput justplay = new JustPlayCreateInput();
            justplay.CommunityId = Settings.CurrentCommunityId;
            justplay.UserName = Settings.UserName;
            JustPlayServices services = new JustPlayServices();
            CreateJustPlayView creatjustplay = new CreateJustPlayView();
            ShowPopup(this.ProgressLoadingView);
            creatjustplay = await services.GetCreateJustPlayDetails(justplay);


            this.ClosePopup();
            // The server's saved choice decides whether the Description step shows, replacing any
            // tick made before this load.
            this.IsHideDescription = creatjustplay.HideDescriptionForQP;
            // Runs before the error check, so the wizard is rebuilt even when the server reports
            // errors.
            setupWizard();
            if (creatjustplay.Errors.Count < 1)
            {
                try
                {
                    CreateJustPlayDetails = creatjustplay;
                    if (!String.IsNullOrEmpty(creatjustplay.DefaultLocation))
                    {
                        Location_Map_Entry.Text = creatjustplay.DefaultLocation;
                    }
                    // This local list shares the field's name, so the field has to be reached
                    // through this.GroupList.
                    var GroupList = new List<ListData>();

                    if (creatjustplay.Groups != null && creatjustplay.Groups.Count > 0) 
                    {
                        foreach (JustPlayGroupListItem Group in creatjustplay.Groups)
                        {
                            GroupList.Add(new ListData { Title = Group.Name, Value = Group.Name });
                        }
                    }
                    this.GroupList.ItemSource(GroupList);

                    try
                    {
                        if (creatjustplay.JustPlayGroups != null)
                        {
                            var InviteList = new List<ListData>();
                            foreach (string text in creatjustplay.JustPlayGroups)
                            {

                                // An empty group name becomes a three-space item, which
                                // SaveButton_Clicked turns back into null.
                                if (String.IsNullOrEmpty(text))
                                {
                                    InviteList.Add(new ListData { Title = "   ", Value = "   " });
                                }
                                else
                                {
                                    InviteList.Add(new ListData { Title = text, Value = text });
                                }
                            }


                            InvitationList.ItemSource(InviteList);
                        }
                        else
                        {
                            // With no invitation groups, or if filling them fails, the picker is
                            // disabled but the group name entry can still be used.
                            InvitationList.IsEnabled = false;
                        }
                    }
                    catch (Exception)
                    {
                        InvitationList.IsEnabled = false;
                    }
                }
                catch (Exception)
                {
                    // A failure while filling the page shows a message and leaves the page.
                    await MethodExtensions.ErrorMessage(null, "An error occurred creating this arrangement");
                    Navigation.PopAsync();
                }
            }
            else
            {
                // Only the first server error is shown.
                await MethodExtensions.ErrorMessage(null, creatjustplay.Errors[0]);
            }

        }

        /// <summary>
        /// Binds the members of the named group, taken from the cached details; no server call is
        /// made here.
        /// </summary>
        public async void loadMembersByGroup(string groupname)
        {
            // Earlier picks belong to the previous group's list, so they are dropped before the
            // new list is bound.
            SelectedInvityMember.Clear();
            ShowPopup(this.ProgressLoadingView);
            if (CreateJustPlayDetails.Errors.Count < 1)
            {
                try
                {
                    // Names are compared in lower case. If no group matches, Find returns null and
                    // reading Members throws, which leads to the catch below.
                    List<JustPlayGroupMember> Members = CreateJustPlayDetails.Groups.Find(m => m.Name.ToLower() == groupname.ToLower()).Members;
                    if (Members != null)
                    {
                        MembersView.IsVisible = true;
                        InvitationView.IsVisible = true;
                        InviteMemberView.IsVisible = true;
                        MemberStackLayout.Children.Clear();
                        InvitedMemberStackLayout.Children.Clear();



                        // Both branches bind the list, so an empty member list still replaces the
                        // previous group's members.
                        if (Members.Count > 0)
                        {
                            MemberLayout.IsVisible = true;

                            MemberLayout.Bind(Members);
                        }
                        else
                        {
                            MemberLayout.IsVisible = true;
                            MemberLayout.Bind(Members);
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
                    // Any failure here, including an unknown group name, hides the invitation
                    // views and shows a generic busy message.
                    MembersView.IsVisible = false;
                    InvitationView.IsVisible = false;
                    InviteMemberView.IsVisible = false;
                    await MethodExtensions.ErrorMessage(null, "Sorry, Server is busy");
                }
            }
            else
            {
                MembersView.IsVisible = false;
                InvitationView.IsVisible = false;
                InviteMemberView.IsVisible = false;
                await MethodExtensions.ErrorMessage(null, CreateJustPlayDetails.Errors[0]);
            }


            // The loading overlay is closed once, after every branch has finished.
            this.ClosePopup();
        }
        #endregion

        #region Event to be called while back button is pressed
        /// <summary>
        /// While any popup is open, returning true stops the back button from leaving the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupIsActive)
            {
                return true;
            }
            return base.OnBackButtonPressed();
        }
        #endregion

        #region Group Members Search

        /// <summary>
        /// After a search, any edit to the text turns the cross back into the search icon, so the
        /// next tap searches the new text.
        /// </summary>
        private void EntSearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (searchImage.Source == CustomImages.CrossImageSource)
                {
                    searchImage.Source = CustomImages.NewSearchIconImageSource;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// The icon doubles as a toggle. The search icon runs a search with the typed text, and the
        /// cross clears the text and reloads the full list for the group.
        /// </summary>
        private async void SearchTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                string searchin = "group";
                string groupId = GroupList.SelectedItem.Value;
                // For the "all member" group, scope and group id are both sent empty, so the
                // search covers the whole community.
                if (GroupList.SelectedItem.Title.ToLower().Equals("all member"))
                {
                    searchin = groupId = string.Empty;
                }
                if (searchImage.Source == CustomImages.NewSearchIconImageSource)
                {
                    await LoadGroupMembersAsync(this.entSearchText.Text, searchin, groupId);
                    searchImage.Source = CustomImages.CrossImageSource;
                }
                else
                {
                    // The icon is reset before the text is cleared, so the TextChanged handler
                    // this triggers finds nothing to change.
                    searchImage.Source = CustomImages.NewSearchIconImageSource;
                    this.entSearchText.Text = string.Empty;
                    await LoadGroupMembersAsync(string.Empty, searchin, groupId);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Runs a server member search and rebinds MemberLayout with the results. A null result
        /// leaves the current list as it is, and any exception is swallowed.
        /// </summary>
        public async Task LoadGroupMembersAsync(string searchKey, string searchIn, string groupId)
        {
            try
            {
                searchInput input = new searchInput();
                // Community and member ids are both passed through StripCollectionName, so they go
                // out and come back in the same stripped form.
                input.CommunityId = Settings.CurrentCommunityId.StripCollectionName();
                input.SearchTerm = searchKey;
                input.SearchIn = searchIn;
                input.GroupID = groupId;
                ShowPopup(ProgressLoadingView);
                List<SelectListItem> members = await CommunityServices.SearchMemberInCommunity(input);
                this.ClosePopup();
                if (members.IsNotNull())
                {
                    List<JustPlayGroupMember> justPlayGroupMembers = new List<JustPlayGroupMember>();
                    // Each result item's Text becomes the member name and its stripped Value
                    // becomes the MemberId, matching the shape used for group members.
                    justPlayGroupMembers = members.Select(x => new JustPlayGroupMember { Name = x.Text, MemberId = x.Value.StripCollectionName() }).ToList();
                    this.MemberLayout.Bind(justPlayGroupMembers);
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Closes the overlay even when the search throws; on success this is a second
                // close after the one above.
                this.ClosePopup();
            }
        }
        #endregion
    }
}
