/*
 * Shows a chat panel for one play, made of a "Post to" picker, a text entry with a Post button,
 * and a list of chat body views. The Action value ("GP", "TP" or "QP") decides which player lists,
 * input model and service class each step uses. The host sets Action, PlayId, the manager fields,
 * the player lists and Chats, then calls UpdateChatView, which builds the picker options and shows
 * the chats newest first. Pressing Post checks the subscription, turns the picker's Value into a
 * list of names through GetMembers, and sends the post through the service for the current Action.
 * After a successful post the view raises RefreshGPTP and shows a toast with the number of active
 * recipients. Replies raised by the chat body views come back through events, get the play's
 * details filled in here, and are sent through CommentChat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
    /// <summary>
    /// The view holds no chat data until the host assigns the list properties and calls
    /// UpdateChatView. The player lists are read only when a post is made, so replacing one takes
    /// effect on the next post without a refresh.
    /// </summary>
    public class GroupTeamChatView : ContentView
    {
        #region Variables


        /// <summary>
        /// Names counted for the toast after a post. GetMembers clears and refills this list on
        /// every post. It adds a name only when the matching community member is Active, except in
        /// QP mode, where every name is added.
        /// </summary>
        private List<string> ActiveMembers = new List<string>();
        /// <summary>
        /// Replaced whenever any chat body view raises AddChatMembers. The three reply handlers
        /// read its Count for their toast, so the count comes from the latest report by any body
        /// view, not necessarily the view being replied to.
        /// </summary>
        private List<string> ChatMembers = new List<string>();


        /// <summary>
        /// Holds one GroupTeamChatBodyView per chat. UpdateChatView clears it and fills it again on
        /// every call.
        /// </summary>
        private StackLayout MainChatView = new StackLayout() { Spacing = 0, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };
        /// <summary>
        /// Its text becomes the post body. The only check is IsNullOrEmpty, so whitespace such as "
        /// " is accepted and posted. The text is cleared only after a successful post and is kept
        /// when the post fails.
        /// </summary>
        private MyEntry CommentEntry = new MyEntry() { Placeholder = "Write Here", Style = CustomStyles.MyEntryStyle };

        /// <summary>
        /// The "Post to" row: a label column of fixed width taken from
        /// CustomStyles.ChatPostToLabelWidth, and a star column for the picker. It starts hidden,
        /// and UpdateChatView shows it only when at least one option was built.
        /// </summary>
        public Grid PostCommentOptionGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(CustomStyles.ChatPostToLabelWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, RowSpacing = 5, ColumnSpacing = 5, Padding = new Thickness(10, 0, 10, 0), IsVisible = false };
        /// <summary>
        /// Its options come from UpdateChatView. The Value of the chosen option is the key
        /// GetMembers uses to pick a player list.
        /// </summary>
        public CustomListPicker PostOptionPicker = new CustomListPicker("Select Group", null, null, true);
        /// <summary>
        /// One loading popup instance, shown on the current page during the chat rebuild and during
        /// each network call. It is closed on both the success path and the exception path.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");

        /// <summary>
        /// Value of the chosen option, such as "All" or "Pending". The picker sets it, and
        /// UpdateChatView resets it to a default. TP and QP posts send it as ListName.
        /// </summary>
        public string selectedTeam;
        /// <summary>
        /// Set only when the picker raises ItemSelected, because UpdateChatView sets selectedTeam
        /// alone. GP posts send it as ListName. Every option built here has the same Title as
        /// Value, so both give the same text.
        /// </summary>
        public string selectedTeamTitle;

        /// <summary>
        /// Match details from the latest UpdateChatView call. In TP mode the choice of options and
        /// the Guaranteed and Non-Guaranteed lists read it, so it must not be null there.
        /// </summary>
        private GetTeamPlayDetailsForDateResult data;
        /// <summary>
        /// A single list instance that UpdateChatView clears, fills again and hands to the picker
        /// each time it builds options.
        /// </summary>
        public List<ListData> Options = new List<ListData>();
        #endregion


        #region Properties
        /// <summary>
        /// Raised with true when Post is pressed and SubscriptionHelper reports no user or
        /// community subscription. No comment is checked or sent in that case.
        /// </summary>
        public event EventHandler<bool> ShowSubscriptionUpgradePopup;
        public string ManagerId
        {
            get; set;
        }
        public string PlayId
        {
            get;
            set;
        }
        public string ManagerName
        {
            get;
            set;
        }
        /// <summary>
        /// Copied into GP and TP posts and replies. QP models do not receive it.
        /// </summary>
        public string SeletedDate
        {
            get;
            set;
        }
        /// <summary>
        /// Mode key. "GP", "TP" and "QP" each choose an option set, a player-list family, an input
        /// model and a service. Any other value builds no options, so the "Post to" row stays
        /// hidden, and GetMembers returns an empty list, which leads to the "No members available"
        /// alert.
        /// </summary>
        public string Action
        {
            get;
            set;
        }
        /// <summary>
        /// GetMembers looks up each GP or TP recipient here by Id to decide whether the recipient
        /// counts as active. QP mode never reads it.
        /// </summary>
        public List<Member> AllCommunityMember
        {
            get;
            set;
        }
        /// <summary>
        /// One GP list per GP option. Only Name and Id are read, and a null list makes GetMembers
        /// return an empty result through its catch.
        /// </summary>
        public List<MemberWithProfilePic> GPAllPlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> GPPendingPlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> GPAttendingPlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> GPReservePlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> GPUnavailablePlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> GPAttendedPlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> GPPassedPlayers
        {
            get;
            set;
        }
        /// <summary>
        /// TP lists. The "Pending" option reads this team list, "Available" reads
        /// TPAvailablePlayers, "Unavailable" reads TPUnavailblePlayers, "Selected" reads
        /// TPSelectedPlayers and "Reserve" reads TPReservePlayers.
        /// </summary>
        public List<MemberWithProfilePic> TPTeamPlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> TPAvailablePlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> TPUnavailblePlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> TPSelectedPlayers
        {
            get;
            set;
        }
        public List<MemberWithProfilePic> TPReservePlayers
        {
            get;
            set;
        }
        /// <summary>
        /// QP lists. Their names are counted as active with no state check.
        /// </summary>
        public List<PreferenceList> QPAllMembers
        {
            get;
            set;
        }
        public List<PlayerInput> QPAcceptedMembers
        {
            get;
            set;
        }
        public List<PlayerInput> QPOverflowMembers
        {
            get;
            set;
        }
        /// <summary>
        /// Used alone as the recipient when the option equals the arranger's Name or is null or
        /// empty.
        /// </summary>
        public Member QPArranger
        {
            get;
            set;
        }
        public string SelectedList
        {
            get;
            set;
        }
        /// <summary>
        /// UpdateChatView shows these newest first by DatePosted. A null or empty list leaves the
        /// chat area blank.
        /// </summary>
        public List<ChatItem> Chats
        {
            get;
            set;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Raised with true after every successful post or reply, in all three modes.
        /// </summary>
        public event EventHandler<bool> RefreshGPTP;
        /// <summary>
        /// UpdateChatView overwrites it. The text after its first "/" becomes the RavenId suffix on
        /// every post and reply. A null value throws inside the surrounding try, and the user sees
        /// the generic error.
        /// </summary>
        public string CommunityId { get; set; }
        public string CommunityName { get; set; }

        #endregion
        #region Constructors

        /// <summary>
        /// traBG true gives a green Post button and a light gray background; false gives the admin
        /// button colors and a white background. The constructor only builds the layout, and no
        /// data is loaded until UpdateChatView runs.
        /// </summary>
        public GroupTeamChatView(bool traBG = false)
        {
            // The entry takes the star column and the button the auto column, so the button keeps
            // its natural width and the entry fills the rest of the row.
            var postOptionGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)}
                },
                Padding = new Thickness(10, 0, 10, 10),
                ColumnSpacing = 10
            };


            var PostButton = new MyButton
            {
                Text = "Post",
                Style = CustomStyles.AdminButtonStyle,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = traBG ? CustomColors.GreenColor : CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = traBG ? CustomColors.GreenColor : CustomColors.CustomAdminButtonBGColorHex
            };

            // Every post goes through PostButton_Clicked. The button has no other handler.
            PostButton.Clicked += PostButton_Clicked;

            postOptionGrid.Children.Add(CommentEntry, 0, 0);
            postOptionGrid.Children.Add(PostButton, 1, 0);

            var Label = new MyLabel { Text = "Post to", Style = CustomStyles.MyLabelStyle };

            PostCommentOptionGrid.Children.Add(Label, 0, 0);

            // Records both the Value used for member lookup and the Title sent as the GP ListName.
            PostOptionPicker.ItemSelected += (sender, e) =>
            {
               
                selectedTeam = e.Value;
                selectedTeamTitle = e.Title;
            };

            PostCommentOptionGrid.Children.Add(PostOptionPicker, 1, 0);

            // Stacks the "Post to" row, then the entry and button row, then the chat list, so the
            // newest chat appears just below the input.
            var StackLayout = new StackLayout();

            StackLayout.Children.Add(PostCommentOptionGrid);
            StackLayout.Children.Add(postOptionGrid);
            StackLayout.Children.Add(MainChatView);
            StackLayout.Spacing = 10;
            StackLayout.Padding = new Thickness(0, 10, 0, 0);
            StackLayout.BackgroundColor = traBG ? Color.LightGray : Color.White;
            Content = StackLayout;
        }
        #endregion
        /// <summary>
        /// Turns the (Action, option) pair into recipient names, in list order and with duplicates
        /// kept, and rebuilds ActiveMembers as a side effect. An option or Action with no matching
        /// branch returns an empty list. For example, GP "Attending" with Ann (Active) and Ben (not
        /// Active) returns [Ann, Ben] and leaves ActiveMembers as [Ann].
        /// </summary>
        private List<string> GetMembers(string option)
        {
            // Cleared first so the toast count describes only this post. Without the clear, names
            // from earlier posts would add up.
            ActiveMembers.Clear();
            var selectedMembers = new List<string>();
            // Any exception in here, such as a null player list, is
            // swallowed. The method then returns whatever names it had gathered, so the caller may
            // receive an empty list instead of an exception.
            try
            {
                // Each GP option reads its own list. The Active check is the same for all of them.
                if (Action == "GP")
                {
                    if (option == "All")
                    {
                        foreach (var item in GPAllPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            // FirstOrDefault returns null when a player's Id has no match in
                            // AllCommunityMember. That player is still a recipient but is not
                            // counted as active.
                            if(AllCommunityMember.FirstOrDefault(x=>x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Pending")
                    {
                        foreach (var item in GPPendingPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Attending")
                    {
                        foreach (var item in GPAttendingPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Reserve")
                    {
                        foreach (var item in GPReservePlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Unavailable")
                    {
                        foreach (var item in GPUnavailablePlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Attended")
                    {
                        foreach (var item in GPAttendedPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Passed")
                    {
                        foreach (var item in GPPassedPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                }
                else if (Action == "TP")
                {
                    // "Pending" in TP mode reads TPTeamPlayers.
                    if (option == "Pending")
                    {
                        foreach (var item in TPTeamPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Available")
                    {
                        foreach (var item in TPAvailablePlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Unavailable")
                    {
                        foreach (var item in TPUnavailblePlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Selected")
                    {
                        foreach (var item in TPSelectedPlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Reserve")
                    {
                        foreach (var item in TPReservePlayers)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    // A leaderboard match's Guaranteed and Non-Guaranteed lists come from the match
                    // data passed to UpdateChatView, which offered those options.
                    else if (option == "Guaranteed")
                    {
                        foreach (var item in data.guaranteedMembersWithProfilePic)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                    else if (option == "Non-Guaranteed")
                    {
                        foreach (var item in data.nonGuaranteedMembersWithProfilePic)
                        {
                            selectedMembers.Add(item.Name);
                            if (AllCommunityMember.FirstOrDefault(x => x.Id == item.Id)?.State == MemberState.Active)
                            {
                                ActiveMembers.Add(item.Name);
                            }
                        }
                    }
                }
                else if (Action == "QP")
                {
                    // QP recipients come from PreferenceList and PlayerInput entries. Each name
                    // goes into both lists, so every QP recipient is counted as active.
                    if (option == "All")
                    {
                        foreach (var item in QPAllMembers)
                        {
                            selectedMembers.Add(item.Name);
                            ActiveMembers.Add(item.Name);
                        }
                    }
                    else if (option == "Accepted")
                    {
                        foreach (var item in QPAcceptedMembers)
                        {
                            selectedMembers.Add(item.Name);
                            ActiveMembers.Add(item.Name);
                        }
                    }
                    else if (option == "Overflow")
                    {
                        foreach (var item in QPOverflowMembers)
                        {
                            selectedMembers.Add(item.Name);
                            ActiveMembers.Add(item.Name);
                        }
                    }
                    else if (option == QPArranger.Name)
                    {
                        // Checked after "All", "Accepted" and "Overflow", so an arranger whose
                        // Name is "Accepted" gets the Accepted list instead. If QPArranger is
                        // null, this comparison throws, and the method returns the empty list
                        // gathered so far.
                        selectedMembers.Add(QPArranger.Name);
                        ActiveMembers.Add(QPArranger.Name);
                    }
                    else if (string.IsNullOrEmpty(option))
                    {
                        // A null or empty option, such as before any selection is made, falls back
                        // to the arranger as the only recipient.
                        selectedMembers.Add(QPArranger.Name);
                        ActiveMembers.Add(QPArranger.Name);
                    }
                }
            }
            catch
            {

            }
            
            // The caller removes duplicates. This list may contain the same name more than once.
            return selectedMembers;
        }
        /// <summary>
        /// Checks the subscription, then the entry text, then that there are recipients. Only then
        /// does it show the loading popup and post through the service for the current Action. Each
        /// branch closes the popup whether the call succeeds or throws.
        /// </summary>
        private async void PostButton_Clicked(object sender, EventArgs e)
        {
            // Without a subscription, nothing else runs and only ShowSubscriptionUpgradePopup is
            // raised.
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {
                if (string.IsNullOrEmpty(CommentEntry.Text))
                {
                    await MethodExtensions.ErrorMessage(null, "Enter comment");
                }
                else
                {
                    // Uses the Value of the chosen option as the key. GetMembers also rebuilds
                    // ActiveMembers here, and the toast reads it after the post.
                    var SelectedMembers = GetMembers(selectedTeam);

                    // The loading popup has not been shown yet, so this path needs no ClosePopup.
                    if (SelectedMembers.Count == 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("Information", "No members available", "Cancel");
                    }
                    else
                    {
                        // Removes duplicate names by exact string match and keeps the first
                        // occurrence. For example, [Sam, Sam, Lee] becomes [Sam, Lee], so two
                        // players named Sam get one entry. The popup call below needs MainPage to
                        // be a NavigationPage whose CurrentPage is a CustomContentPage, otherwise
                        // the cast throws.
                        SelectedMembers = SelectedMembers.Distinct().ToList();
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);

                        
                        // Each Action has its own model and service. An Action outside GP, TP and
                        // QP shows the popup here but makes no call.
                        if (Action == "GP")
                        {
                    try
                    {


                        // The GP model carries the play id, body, recipients, manager details,
                        // community name, date and user.
                        var comment = new GroupPlayChatPostInputModel();

                        comment.GroupPlayId = PlayId;
                        comment.Body = CommentEntry.Text;
                        comment.NameList = SelectedMembers;
                        comment.GroupPlayManagerName = ManagerName;
                        comment.CommunityName = CommunityName;
                        comment.SelectedDate = SeletedDate;
                        comment.GroupPlayManagerId = ManagerId;
                        // GP sends the Title of the chosen option. TP and QP send its Value.
                        comment.ListName = selectedTeamTitle;
                        comment.UserName = Settings.UserName;
                        // Keeps only the text after the first "/". "Communities/42" gives IndexOf
                        // 11, so Substring(12) is "42" and the result is "CommunityDocuments/42".
                        // With no "/", IndexOf is -1, so Substring(0) keeps the whole id: "abc"
                        // becomes "CommunityDocuments/abc".
                        comment.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                        // Success is recognized only by the exact string "Success". Any other
                        // result is shown to the user as the error text.
                        string result = await new GroupPlayServices().PostChat(comment);

                        if (result == "Success")
                        {
                            // The entry is cleared before RefreshGPTP is raised, so a refresh
                            // triggered by that event does not see the old text.
                            CommentEntry.Text = string.Empty;
                            if (RefreshGPTP != null)
                            {
                                RefreshGPTP(this, true);
                            }

                            string toastmessage = null;
                            // In GP mode duplicate active names are removed before counting. [Ann,
                            // Ann, Ben] counts as 2 and gives "Your message has been sent to 2
                            // recipients".
                            ActiveMembers = ActiveMembers.Distinct().ToList();
                            // More than one active recipient shows the count, exactly one shows a
                            // plain confirmation, and zero shows no toast even though the post
                            // succeeded.
                            if (ActiveMembers.Count > 1)
                            {
                                toastmessage = "Your message has been sent to " + ActiveMembers.Count.ToString() + " recipients";
                                DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                            }
                            else if (ActiveMembers.Count == 1)
                            {
                                toastmessage = "Your message was sent";
                                DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                            }
                        }
                        else
                        {
                            // Shows the text the service returned, so the user sees why the post
                            // failed.
                            await MethodExtensions.ErrorMessage(null, result);
                        }

                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    }
                    catch (Exception ex)
                    {
                       
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        // The popup is closed before the message is awaited, so the error dialog
                        // is not covered by the loading view.
                        await MethodExtensions.ErrorMessage(null, null);
                    }
                        }
                        else if (Action == "TP")
                        {
                            try
                            {


                                // The TP model sends PlayId as MatchId and uses TeamManagerId for
                                // the manager.
                                var comment = new TeamPlayChatPostInputModel();
                                comment.MatchId = PlayId;
                                comment.Body = CommentEntry.Text;
                                comment.NameList = SelectedMembers;
                                comment.TeamPlayManagerName = ManagerName;
                                comment.CommunityName = CommunityName;
                                comment.SelectedDate = SeletedDate;
                                comment.TeamManagerId = ManagerId;
                                // Sends the option Value, such as "Guaranteed", as the list name.
                                comment.ListName = selectedTeam;
                                
                                comment.UserName = Settings.UserName;
                                comment.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                                string result = await new TeamPlayServices().PostChat(comment);


                                if (result == "Success")
                                {
                                    CommentEntry.Text = string.Empty;
                                    if (RefreshGPTP != null)
                                    {
                                        RefreshGPTP(this, true);
                                    }
                                    string toastmessage = null;


                                    // Counts ActiveMembers as GetMembers built it, with the same
                                    // thresholds as in GP: more than one shows the count, one
                                    // shows a confirmation, zero shows nothing.
                                    if (ActiveMembers.Count > 1)
                                    {
                                        toastmessage = "Your message has been sent to " + ActiveMembers.Count.ToString() + " recipients";
                                        DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                                    }
                                    else if (ActiveMembers.Count == 1)
                                    {
                                        toastmessage = "Your message was sent";
                                        DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                                    }
                                }
                                else
                                {
                                    await MethodExtensions.ErrorMessage(null, result);
                                }

                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                            }
                            catch (Exception ex)
                            {
                               
                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                                await MethodExtensions.ErrorMessage(null, null);
                            }
                        }
                        else if (Action == "QP")
                        {
                            try
                            {

                                // The QP model carries no date and no manager fields, only the
                                // play id, body, recipients, community name, list name, user and
                                // RavenId.
                                var comment = new JustPlayChatPostInputModel();
                                comment.JustPlayId = PlayId;
                                comment.Body = CommentEntry.Text;
                                comment.NameList = SelectedMembers;
                                comment.CommunityName = CommunityName;
                                comment.ListName = selectedTeam;
                                comment.UserName = Settings.UserName;
                                comment.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                                string result = await new JustPlayServices().PostChat(comment);


                                if (result == "Success")
                                {
                                    CommentEntry.Text = string.Empty;
                                    if (RefreshGPTP != null)
                                    {
                                        RefreshGPTP(this, true);
                                    }
                                    string toastmessage = null;


                                    // The toast thresholds match the other modes. In QP every
                                    // recipient is counted as active, so the count equals the
                                    // number of names GetMembers returned.
                                    if (ActiveMembers.Count > 1)
                                    {
                                        toastmessage = "Your message has been sent to " + ActiveMembers.Count.ToString() + " recipients";
                                        DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                                    }
                                    else if (ActiveMembers.Count == 1)
                                    {
                                        toastmessage = "Your message was sent";
                                        DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                                    }
                                }
                                else
                                {
                                    await MethodExtensions.ErrorMessage(null, result);
                                }

                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                            }
                            catch (Exception ex)
                            {
                                
                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                                await MethodExtensions.ErrorMessage(null, null);
                            }
                        }
                    }
                }
            }
            else
            {
                // Listeners decide how to offer the upgrade. Nothing happens when no one is
                // subscribed.
                if (ShowSubscriptionUpgradePopup != null)
                    ShowSubscriptionUpgradePopup(this, true);
            }
            
        }
        /// <summary>
        /// Stores the community and match data, builds the picker options the first time, and
        /// rebuilds the TP options on every call. It then replaces the chat body views with ones
        /// built from Chats. Action must be set before the call, and for TP _data must not be null.
        /// There is no try here, so exceptions reach the caller.
        /// </summary>
        public void UpdateChatView(string _communityId, string _communityName, GetTeamPlayDetailsForDateResult _data)
        {

            CommunityId = _communityId;
            CommunityName = _communityName;
            data = _data;
            // The block runs only while the picker reports null Items. After the first build, GP
            // and QP keep their options and the user's current selection on later calls.
            if (PostOptionPicker.Items == null)
            {
                Options.Clear();
                // A null Action makes ToString throw a NullReferenceException, which goes to the
                // caller.
                if (Action.ToString() == "GP")
                {
                    Options.Add(new ListData() { Title = "All", Value = "All" });
                    Options.Add(new ListData() { Title = "Pending", Value = "Pending" });
                    Options.Add(new ListData() { Title = "Attending", Value = "Attending" });
                    Options.Add(new ListData() { Title = "Reserve", Value = "Reserve" });
                    Options.Add(new ListData() { Title = "Unavailable", Value = "Unavailable" });
                    Options.Add(new ListData() { Title = "Attended", Value = "Attended" });
                    // Matches the first GP option, so the stored key agrees with the option shown
                    // by SetItemValue.
                    selectedTeam = "All";
                }
                else if (Action == "TP")
                {
                    Options.Add(new ListData() { Title = "Pending", Value = "Pending" });
                    Options.Add(new ListData() { Title = "Available", Value = "Available" });
                    Options.Add(new ListData() { Title = "Unavailable", Value = "Unavailable" });
                    // Only a leaderboard match with guaranteed places offers Guaranteed and
                    // Non-Guaranteed. Every other match offers Selected and Reserve in their
                    // place.
                    if(data.IsLeaderBoardMatch && data.HasGuaranteed)
                    {
                        Options.Add(new ListData() { Title = "Guaranteed", Value = "Guaranteed" });
                        Options.Add(new ListData() { Title = "Non-Guaranteed", Value = "Non-Guaranteed" });
                    }
                    else
                    {
                        Options.Add(new ListData() { Title = "Selected", Value = "Selected" });
                        Options.Add(new ListData() { Title = "Reserve", Value = "Reserve" });
                    }
                   
                    selectedTeam = "Pending";
                }
                else if (Action == "QP")
                {
                    Options.Add(new ListData() { Title = "All", Value = "All" });
                    Options.Add(new ListData() { Title = "Accepted", Value = "Accepted" });
                    Options.Add(new ListData() { Title = "Overflow", Value = "Overflow" });
                  
                    selectedTeam = "All";
                }
                // The same Options instance is passed each time. Showing Options[0] keeps the
                // displayed choice in line with the default selectedTeam set above.
                PostOptionPicker.ItemSource(Options);
                if (Options.Count > 0)
                {
                    PostOptionPicker.SetItemValue(Options[0]);
                    // Shown only when at least one option exists. An unrecognized Action leaves
                    // Options empty and the row hidden.
                    PostCommentOptionGrid.IsVisible = true;
                }
                else
                {
                    PostCommentOptionGrid.IsVisible = false;
                }

            }
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
            // Removes the old body views before new ones are added, so chats are not listed twice.
            // The popup call above needs the same NavigationPage and CustomContentPage pages as in
            // PostButton_Clicked.
            MainChatView.Children.Clear();
            // TP options depend on data, which can change between calls, so they are rebuilt every
            // time even when the block above was skipped.
            if (Action == "TP")
            {
                Options.Clear();
                Options.Add(new ListData() { Title = "Pending", Value = "Pending" });
                Options.Add(new ListData() { Title = "Available", Value = "Available" });
                Options.Add(new ListData() { Title = "Unavailable", Value = "Unavailable" });
                if (data.IsLeaderBoardMatch && data.HasGuaranteed)
                {
                    Options.Add(new ListData() { Title = "Guaranteed", Value = "Guaranteed" });
                    Options.Add(new ListData() { Title = "Non-Guaranteed", Value = "Non-Guaranteed" });
                }
                else
                {
                    Options.Add(new ListData() { Title = "Selected", Value = "Selected" });
                    Options.Add(new ListData() { Title = "Reserve", Value = "Reserve" });
                }
                // Every TP refresh resets the selection to "Pending" and shows the first option,
                // whatever the user had chosen.
                selectedTeam = "Pending";
                PostOptionPicker.ItemSource(Options);
                if (Options.Count > 0)
                {
                    PostOptionPicker.SetItemValue(Options[0]);
                    PostCommentOptionGrid.IsVisible = true;
                }
                else
                {
                    PostCommentOptionGrid.IsVisible = false;
                }

            }
            if (Chats != null)
            {
                if (Chats.Count > 0)
                {

                    // Sorted by DatePosted descending, so the newest chat comes first.
                    foreach (var chat in Chats.OrderByDescending(x => x.DatePosted))
                    {

                        // The body view gets the current Action and community so that its replies
                        // carry the right mode.
                        GroupTeamChatBodyView chatView = new GroupTeamChatBodyView(chat, Action, CommunityId,CommunityName,false);
                        MainChatView.Children.Add(chatView);
                        // The three reply events are handled here, and each handler acts only when
                        // Action matches its mode.
                        chatView.AddGPComment += CommentView_AddGPComment;
                        chatView.AddTPComment += CommentView_AddTPComment;
                        chatView.AddQPComment += CommentView_AddQPComment;
                        // Lets a body view report the recipients of its chat for the reply toast
                        // count.
                        chatView.AddChatMembers += CommentView_AddChatMembers;
                    }
                }
            }
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }
        /// <summary>
        /// Replaces the list reference. The handlers below read its Count only when a reply
        /// succeeds.
        /// </summary>
        private void CommentView_AddChatMembers(object sender, List<string> e)
        {
            ChatMembers = e;
        }
        /// <summary>
        /// Fills the play's details into the reply model that the body view raised, sends it
        /// through GroupPlayServices.CommentChat, then raises RefreshGPTP and shows a toast sized
        /// by ChatMembers.
        /// </summary>
        private async void CommentView_AddGPComment(object sender, GroupPlayChatCommentInputModel e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
            try
            {
                // When Action is not "GP", nothing is sent and the popup is closed.
                if (Action == "GP")
                {
                    e.SelectedDate = SeletedDate;
                    e.GroupPlayId = PlayId;
                    e.CommunityName = CommunityName;
                    e.GroupPlayManagerId = ManagerId;
                    e.GroupPlayManagerName = ManagerName;
                    e.UserName = Settings.UserName;
                    // Builds the id the same way as the posts: "Communities/42" becomes
                    // "CommunityDocuments/42".
                    e.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/")+1);
                    string result = await new GroupPlayServices().CommentChat(e);
                    if (result == "Success")
                    {
                        if (RefreshGPTP != null)
                        {
                            RefreshGPTP(this, true);
                        }
                        string toastmessage = null;
                        // More than one reported chat member shows the count, exactly one shows a
                        // confirmation, and zero shows no toast.
                        if (ChatMembers.Count > 1)
                        {
                            toastmessage = "Your message has been sent to " + ChatMembers.Count.ToString() + " recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                        }
                        else if (ChatMembers.Count == 1)
                        {
                            toastmessage = "Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                        }
                    }
                    else
                    {
                        // Shows the service's own failure text.
                        await MethodExtensions.ErrorMessage(null, result);
                    }
                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            catch (Exception ex)
            {
                
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // Any exception, including a null CommunityId, ends here after the popup is
                // closed.
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
        /// <summary>
        /// The TP counterpart of the GP reply handler. It sends PlayId as MatchId through
        /// TeamPlayServices.CommentChat.
        /// </summary>
        private async void CommentView_AddTPComment(object sender, TeamPlayChatCommentInputModel e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
            try
            {
                // When Action is not "TP", the reply is dropped and the popup is closed.
                if (Action == "TP")
                {
                    e.SelectedDate = SeletedDate;
                    e.MatchId = PlayId;
                    e.CommunityName = CommunityName;
                    e.TeamPlayManagerId = ManagerId;
                    e.TeamPlayManagerName = ManagerName;
                    e.UserName = Settings.UserName;
                    e.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                    // The toast is shown only when the result is exactly "Success".
                    string result = await new TeamPlayServices().CommentChat(e);
                    if (result == "Success")
                    {
                        if (RefreshGPTP != null)
                        {
                            RefreshGPTP(this, true);
                        }
                        string toastmessage = null;
                        if (ChatMembers.Count > 1)
                        {
                            toastmessage = "Your message has been sent to " + ChatMembers.Count.ToString() + " recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                        }
                        else if (ChatMembers.Count == 1)
                        {
                            toastmessage = "Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, result);
                    }
                   
                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            catch (Exception ex)
            {
                
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
        /// <summary>
        /// The QP counterpart. It fills in only the play id, community name, user and RavenId, with
        /// no date or manager details.
        /// </summary>
        private async void CommentView_AddQPComment(object sender, JustPlayChatCommentInputModel e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
            try
            {
                // When Action is not "QP", nothing is sent and the popup is closed.
                if (Action == "QP")
                {
                    e.JustPlayId = PlayId;
                    e.CommunityName = CommunityName;                    
                    e.UserName = Settings.UserName;
                    e.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                    // Sent through JustPlayServices.CommentChat, with the same success and error
                    // handling as the other reply handlers.
                    string result = await new JustPlayServices().CommentChat(e);

                    if (result == "Success")
                    {
                        if (RefreshGPTP != null)
                        {
                            RefreshGPTP(this, true);
                        }
                        string toastmessage = null;
                        // The recipient count comes from ChatMembers, as in the GP and TP
                        // handlers.
                        if (ChatMembers.Count > 1)
                        {
                            toastmessage = "Your message has been sent to " + ChatMembers.Count.ToString() + " recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                        }
                        else if (ChatMembers.Count == 1)
                        {
                            toastmessage = "Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(toastmessage, false);
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, result);
                    }
                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            catch (Exception ex)
            {
                
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
        /// <summary>
        /// Records the Value and Title of an option in the same way as the picker's ItemSelected
        /// handler in the constructor.
        /// </summary>
        private void OnPostOptionSelected(object sender, ListData e)
        {

            selectedTeam = e.Value;
            selectedTeamTitle = e.Title;
        }
    }
}
