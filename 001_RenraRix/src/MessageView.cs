/*
 * Builds a page for writing and sending a message to community members, then sends it by one of
 * two routes. The constructor lays out a fixed header above a scrolling form with a heading row, a
 * member picker, the subject entry, the body editor and Send/Cancel buttons. The member picker is
 * shown only when more than one member is passed. Every time the page appears, LoadPlayers fills
 * that picker and, in contact-admin mode, fetches team names for a team picker. SaveButton_Clicked
 * posts a team-play chat in team-manager mode; otherwise it fills the caller's SendMessageInput,
 * validates it and sends it through MessageServices behind a loading popup, then pops the page and
 * shows a toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
    public class MessageView : CustomContentPage
    {
        /// <summary>
        /// One loading popup instance, shown with ShowPopup and removed with ClosePopup both while
        /// a message is sent and while team names are fetched.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        MyEntry SubjectEntry = new MyEntry()
        {
            Placeholder = CustomStrings.MessageView_Subject_Placeholder,
            Style = CustomStyles.MyEntryStyle
        };
        /// <summary>
        /// The editor starts with its Text set to the placeholder string itself. SaveButton_Clicked
        /// compares the body against this same string and sends an empty body when the user never
        /// changed it.
        /// </summary>
        MyEditor MessageBodyEntry = new MyEditor()
        {
            Style = CustomStyles.MyEditorStyle,
            Text = CustomStrings.MessageView_Message_Placeholder,
            Placeholder = CustomStrings.MessageView_Message_Placeholder
        };
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
        FooterView MyFooter = new FooterView();
        HeaderWithLableView HeaderView = new HeaderWithLableView();
        /// <summary>
        /// Supplied by the caller and changed in place by SaveButton_Clicked (subject, body,
        /// nameList, sport, teamname) before it is wrapped and sent.
        /// </summary>
        SendMessageInput MessageInput { get; set; }
        /// <summary>
        /// Each entry's Value is shown as the picker title and its Key is used as the recipient
        /// value placed in nameList.
        /// </summary>
        public List<member> Memberlist { get; set; }

        private CustomMultiItemListPicker PlayerPicker;
        private Grid PickerGrid;
        public MyLabel HeadLabel;

        /// <summary>
        /// When true, SaveButton_Clicked posts a team-play chat built from the team-manager fields
        /// below and never uses MessageInput.
        /// </summary>
        bool forTeamManager;

        /// <summary>
        /// Recipients for team-manager mode: their Name values go into the chat post.
        /// </summary>
        List<Member> membersWithState;

        string matchId;

        string selectedDate;

        string teamPlayManagerId;

        string teamManagerName;

        string selectedTeam;

        /// <summary>
        /// Set from the constructor flag; it makes LoadPlayers add a team picker and makes
        /// SaveButton_Clicked add sport and team name to the message.
        /// </summary>
        bool IsFromContactAdmin;

        /// <summary>
        /// This picker is placed on the page only by LoadPlayers, as row 1 of TitleGrid, after team
        /// names have been fetched.
        /// </summary>
        CustomListPicker TeamsNamePicker = new CustomListPicker("Select Team", null, null, true, null, null, false, false, false, false, false);

        Grid TitleGrid;

        public MessageView(SendMessageInput _MessageInput, List<member> _MemberList, bool _IsFromContactAdmin = false, bool forTeamManager = false, List<Member> membersWithState = null, string matchId = null, string selectedDate = null, string teamPlayManagerId = null, string teamManagerName = null, string selectedTeam = null)
        {
            this.BackgroundColor = Color.White;
            Memberlist = _MemberList;
            MessageInput = _MessageInput;
            IsFromContactAdmin = _IsFromContactAdmin;
            this.forTeamManager = forTeamManager;
            this.membersWithState = membersWithState;
            this.matchId = matchId;
            this.selectedDate = selectedDate;
            this.teamPlayManagerId = teamPlayManagerId;
            this.teamManagerName = teamManagerName;
            this.selectedTeam = selectedTeam;
            SubjectEntry.Text = _MessageInput?.subject; // send old value for reply button click
            #region "PickerCode"

            // A multi-select picker of members. Its ItemSelected handler only changes the picker's
            // label text; the chosen values are read from SelectedMemebers when sending.
            PlayerPicker = new CustomMultiItemListPicker("Select Members", true, false, "Item(s)",false,false,false,false,false,true,false,false,false)
            {
               
              
            };
            PlayerPicker.ItemSelected += PlayerPicker_ItemSelected;
            PickerGrid = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = 10 } },
                RowSpacing = 0    ,
                ColumnSpacing = 0,
                IsVisible = false,
                Padding = new Thickness(10, 10, 0, 10)
            };
            #endregion

            // The picker row appears only for two or more members. With exactly one member, no
            // choice is needed and SaveButton_Clicked adds that member's Key directly. LoadPlayers
            // applies the same rule again each time the page appears.
            if (Memberlist != null && Memberlist.Count > 1)
            {
                PickerGrid.IsVisible = true;
            }
            else
            {
                PickerGrid.IsVisible = false;
            }
            #region "HeaderCode"
            HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + CustomStrings.MessageView_SendMessage_Label;
            #endregion
            HeadLabel = new MyLabel()
            {
                Text = CustomStrings.MessageView_Message_Header,
                Style = CustomStyles.MyHeaderLabelStyle
            };
           
            // A heading strip that holds only HeadLabel in column 0, with a fixed height of 40.
            Grid TeamLabelHeaderGrid = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) }, new ColumnDefinition() { Width = 5 } },
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
               
                Padding = new Thickness(10, 5, 10, 5),
                HeightRequest = 40
                
            };
            BoxView TeamLabelViewForFill = new BoxView()
            {
                Style = CustomStyles.FormsIconFillTransparentViewStyle,
                BackgroundColor = CustomColors.CustomBlueHex,
            };
            TeamLabelHeaderGrid.Children.Add(HeadLabel, 0, 0);

            // Row 0 holds the subject entry; row 1 may later receive TeamsNamePicker from
            // LoadPlayers.
            TitleGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = 10 } },
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(10, 10, 0, 10)
            };
            BoxView TitleMessageLabelView = new BoxView()
            {
                Style = CustomStyles.FormsIconViewStyle
            };
            TitleGrid.Children.Add(SubjectEntry,0, 0);

            BoxView PickerGridView = new BoxView()
            {
                Style = CustomStyles.FormsIconViewStyle
            };
            PickerGrid.Children.Add(PlayerPicker,0, 0);

            BoxView TitleEntryView = new BoxView()
            {
                Style = CustomStyles.FormsAutoHeightIconViewStyle
            };
            BoxView BodyEntryView = new BoxView()
            {
                Style = CustomStyles.FormsAutoHeightIconViewStyle
            };
            Grid BodyGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = 10 } },
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(10, 0, 0, 0)
            };
            BodyGrid.Children.Add(MessageBodyEntry,0, 0);
            MyButton SaveBtn = new MyButton()
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = CustomStrings.MessageView_Send_Button,
            };
            SaveBtn.Clicked += SaveButton_Clicked;


           
            MyButton CancelBtn = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = CustomStrings.MessageView_Cancel_Button,
            };
            CancelBtn.Clicked += CancelButton_Clicked;
            Grid SaveCancelBtnGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
                RowSpacing = 0,
                ColumnSpacing = 10,
                Padding = new Thickness(10, 10, 10, 10)
            };
            SaveCancelBtnGrid.Children.Add(SaveBtn, 0, 0);
            SaveCancelBtnGrid.Children.Add(CancelBtn,1, 0);

            Grid SaveBtnGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            SaveBtnGrid.Children.Add(SaveCancelBtnGrid, 0, 0);
            BoxView SaveBtnGridView = new BoxView()
            {
                Style = CustomStyles.FormsAutoHeightIconViewStyle
            };

            Grid GroupLableGrid = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = 10 } },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            BoxView GroupLabelView = new BoxView()
            {
                Style = CustomStyles.FormsAutoHeightIconViewStyle
            };
            MyLabel GroupLabel = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = CustomStrings.MessageView_Group_Label
            };
            GroupLableGrid.Children.Add(GroupLabel,0, 0);
            Grid TeamNameGrid = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = 5 },new ColumnDefinition() { Width = 10 }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
                RowSpacing = 0,
                ColumnSpacing = 0
            };

#region PageContentCode

// Stacking order of the scrolling form: label header, member picker, subject, body, buttons, with
// no spacing between rows.
var pageScrollView = new ScrollView
{
    Content = new StackLayout
        {
            Children =
            {
                this.HeaderView,
                TeamLabelHeaderGrid,
                PickerGrid,
                TitleGrid,
                BodyGrid,
                SaveBtnGrid,
            },
            Spacing = 0,
        }
};

// When the body editor gets focus, the scroll view moves so the subject entry sits at the top of
// the visible area.
MessageBodyEntry.Focused += (sender, e) =>
{
    try
    {
        pageScrollView.ScrollToAsync(SubjectEntry, ScrollToPosition.Start, animated: true);
    }
    catch (Exception ex)
    {
        // Do nothing
    }
};

var content = new ContentView
{
    Content = pageScrollView,
    VerticalOptions = LayoutOptions.FillAndExpand,
    HorizontalOptions = LayoutOptions.FillAndExpand,
};

// MyHeader sits outside the scroll view in this outer stack, so it stays in place while the form
// below it scrolls.
PageContent = new StackLayout
{
    Children =
    {
        MyHeader,
        content,
    },
    BackgroundColor = Color.White,
    Spacing = 0,
};

            #endregion
            UpdateContent();
            base.Content.SizeChanged += (sender, e) =>
            {
              
            };
          
        }

       

        #region "EventHandling"
        /// <summary>
        /// Runs on every appearance, so the picker items are rebuilt and, in contact-admin mode,
        /// team names are fetched again each time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPlayers();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page leaves the screen.
            GC.Collect();
        }
        private void CancelButton_Clicked(object sender, EventArgs e)
        {

            Navigation.PopAsync();
        }
        /// <summary>
        /// An async void click handler. Exceptions that escape the inner blocks land in the outer
        /// catch, which shows a generic error.
        /// </summary>
        public async void SaveButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {

                // Team-manager route: it builds a TeamPlayChatPostInputModel and returns on every
                // outcome, so none of the MessageInput code below runs in this mode.
                if (forTeamManager)
                {
                    if (forTeamManager)
                    {
                        try
                        {
                            var inputmodel = new TeamPlayChatPostInputModel();
                            inputmodel.MatchId = matchId;
                            inputmodel.Body = MessageBodyEntry.Text;
                            // Recipients here are member names from membersWithState, not values
                            // chosen in PlayerPicker.
                            inputmodel.NameList = membersWithState.Select(x => x.Name).ToList();
                            inputmodel.TeamPlayManagerName = teamManagerName;
                            inputmodel.CommunityName = Settings.CurrentCommunityName;
                            inputmodel.SelectedDate = selectedDate;
                            inputmodel.TeamManagerId = teamPlayManagerId;
                            inputmodel.ListName = selectedTeam;
                            inputmodel.UserName = Settings.UserName;
                            inputmodel.RavenId = Settings.CurrentCommunityId;

                            var result = await new TeamPlayServices().PostChat(inputmodel);
                            // PostChat returns a string. "Success" leads to a pop and a toast; any
                            // other text is passed to ErrorMessage for display.
                            if (result == "Success")
                            {
                                Application.Current.MainPage.Navigation.PopAsync();
                               
                                // Toast wording depends on the recipient count. For example, 3
                                // names gives "Your message has been sent to 3 recipients", 1 name
                                // gives "Your message was sent", and 0 names shows no toast.
                                if (inputmodel.NameList.Count() > 1)
                                {
                                    var message = "Your message has been sent to " + inputmodel.NameList.Count() + " recipients";

                                    DependencyService.Get<IToastNotification>().ShowMessage(message);
                                }
                                else if (inputmodel.NameList.Count() == 1)
                                {
                                    var message = "Your message was sent";
                                    DependencyService.Get<IToastNotification>().ShowMessage(message);
                                }
                            }
                            else
                            {
                                await MethodExtensions.ErrorMessage(null, result);
                            }
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                            return;
                        }
                        catch (Exception ex)
                        {
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                            await MethodExtensions.ErrorMessage(null, null);
                        }
                    }
                    return;
                }


                 MessageInput.subject = SubjectEntry.Text;
                    // The body is empty when the editor still holds exactly the placeholder text
                    // it started with.
                    if (MessageBodyEntry.Text == CustomStrings.MessageView_Message_Placeholder)
                    {
                         MessageInput.body = string.Empty;
                    }
                    else
                    {
                          MessageInput.body = MessageBodyEntry.Text;
                    }

                   

                if (forTeamManager)
                {
                    MessageInput.nameList = membersWithState.Select(x => x.Id).ToList();
                }
                else if (Memberlist != null)
                {
                    // With several members, recipients are the picker selections. When nothing is
                    // picked, nameList is set to null and CheckValidMessageInput decides what
                    // happens.
                    if (Memberlist.Count > 1)
                    {
                        if (PlayerPicker.SelectedMemebers.Count != 0)
                        {
                            MessageInput.nameList = PlayerPicker.SelectedMemebers;
                        }
                        else
                        {
                            MessageInput.nameList = null;
                        }
                    }
                    else if (Memberlist.Count > 0)
                    {
                        MessageInput.nameList.Add(Memberlist[0].Key);
                    }
                }


                    MessageInput.subject = SubjectEntry.Text;
                if (IsFromContactAdmin) // if contact admin, then set sport string and team name
                {
                    // Sport is set only when the stored setting is non-empty, and the team name
                    // only when a team was picked in TeamsNamePicker.
                    if (!string.IsNullOrEmpty(Settings.Sports))
                    {
                        MessageInput.sport = Settings.Sports;    // for admin will always send to current sport name
                    }
                    if (TeamsNamePicker.SelectedItem != null)
                    {
                        MessageInput.teamname = TeamsNamePicker.SelectedItem.Value;
                    }
                }
                    // The validator returns "Success" or a message. That message is shown in a
                    // warning alert and nothing is sent.
                    var messageInputIsValid = MessageInputUtility.CheckValidMessageInput(MessageInput);
                                if (messageInputIsValid == "Success")
                                {
                                    MessageInputObj Messagingobj = new MessageInputObj();
                                    Messagingobj.MessageInput = MessageInput;
                                    String result = "";
                                    MessageServices CHLIObejct = new MessageServices();
                                    // The finally block removes the loading popup even when
                                    // SendMessage throws, so the back-button block in
                                    // OnBackButtonPressed does not stay on.
                                    ShowPopup(ProgressLoadingView);
                                    try
                                    {
                                        result = await CHLIObejct.SendMessage(Messagingobj);
                                    }
                                    finally
                                    {
                                        ClosePopup();
                                    }
                                    if (result == "Success")
                                    {
                                        var Message = "";

                                        // The toast count comes from the picker selection, not
                                        // from nameList. In the single-member case the picker has
                                        // no selections, so the text is "Your message was sent".
                                        if (PlayerPicker.SelectedMemebers.Count > 1)
                                        {
                                            Message = "Your message has been sent to " + PlayerPicker.SelectedMemebers.Count + " recipients";
                                        }
                                        else
                                            Message = "Your message was sent";

                                        // The page pop is awaited before the toast is shown.
                                        await Application.Current.MainPage.Navigation.PopAsync();
                                        DependencyService.Get<IToastNotification>().ShowMessage(Message);
                                    }
                                    else
                                    {
                                        MethodExtensions.ErrorMessage(null, result);
                                    }
                                }
                                else
                                    await DisplayAlert("Warning", messageInputIsValid, "Cancel");
                




            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
        /// <summary>
        /// While a popup such as the loading view is active, returning true consumes the hardware
        /// back press, so the page cannot be left in the middle of a send or a fetch.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupIsActive)
                return true;
            else
                return base.OnBackButtonPressed();
        }
        #endregion
        #region "Methods"

        /// <summary>
        /// Fills PlayerPicker from Memberlist and, in contact-admin mode, loads team names. Any
        /// exception is swallowed, leaving the page as it was.
        /// </summary>
        public async void LoadPlayers()
        {
            try
            {
                if (Memberlist != null && Memberlist.Count > 1)
                {
                    PickerGrid.IsVisible = true;
                    // The list starts with a "Select All" entry whose title and value are the same
                    // text, followed by one entry per member. For example, two members give three
                    // items.
                    List<MultiSelectList> memberlist = new List<MultiSelectList>();
                    memberlist.Add(new MultiSelectList
                    {
                        Title = "Select All",
                        Value = "Select All"
                    });
                    if (Memberlist.Count > 0)
                    {

                        foreach (var item in Memberlist)
                        {
                            memberlist.Add(new MultiSelectList
                            {
                                Title = item.Value,
                                Value = item.Key
                            });
                        }


                    }
                    PlayerPicker.ItemSource(memberlist);
                }
                else
                {
                    PickerGrid.IsVisible = false;
                }
                if (IsFromContactAdmin) // if IsFromContactAdmin is true, means it's from player/non playingpart making "contact admin" button click
                {
                    try
                    {
                        // Team names are fetched with the community id without collection and the
                        // user name, with the loading popup shown during the call.
                        TeamServices CHLIObejct = new TeamServices();
                        ShowPopup(ProgressLoadingView);
                        var result = await CHLIObejct.GetTeamNameList(Settings.CurrentCommunityIdWithoutCollection, Settings.UserName);
                        if (result.IsNotNullAndEmpty())
                        {
                            // Each team name becomes a ListData item whose title and value are the
                            // same string. The picker goes into TitleGrid row 1 under the subject,
                            // with 5 units of row spacing.
                            var AvailableTeams = result.Select(x => new ListData { Title = x, Value = x }).ToList();
                            TeamsNamePicker.ItemSource(AvailableTeams);
                            TitleGrid.RowSpacing = 5;
                            TitleGrid.Children.Add(TeamsNamePicker, 0, 1);
                        }
                        else
                        {
                            // With no team names, the team picker is hidden, and
                            // MessageInput.teamname is then left unset when sending.
                            TeamsNamePicker.IsVisible = false;
                        }
                        ClosePopup();
                    }
                    catch (Exception ex)
                    {
                        // The popup is closed on failure too, since OnBackButtonPressed blocks the
                        // back button while a popup is active.
                        ClosePopup();
                    }
                }

            }
            catch (Exception ex)
            {
               
            }
        }



       #endregion

        /// <summary>
        /// Each selection sets the picker's label suffix to the same text, whichever item was
        /// chosen.
        /// </summary>
        private  void PlayerPicker_ItemSelected(object sender, ListData e)
        {
            PlayerPicker.PlayesSelected = " members selected";
        }
    }
}
