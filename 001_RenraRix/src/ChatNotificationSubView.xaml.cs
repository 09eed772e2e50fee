/*
 * Hosts the chat body for one play session and passes the comments it produces to the matching
 * backend service. A caller fills the public properties, chiefly Action ("GP", "TP" or "QP"),
 * PlayId, CurrentChat and the manager details, then calls UpdateChatView. UpdateChatView rebuilds
 * MainChatView with a GroupTeamChatBodyView and subscribes to its comment events. Each comment
 * handler acts only when Action matches its own mode: it copies the session context into the
 * event's input model, awaits that service's CommentChat and raises RefreshGPTP when the result is
 * "Success". The shared ProgressLoadingView is shown as a popup on the navigation stack's current
 * page around each of these steps and closed afterwards.
 */
using System.Collections.Generic;
using RenraRix.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.ViewModels;
using System;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;
using static RenraRix.MethodExtensions;

namespace RenraRix
{
    public class ChatNotificationSubView : ContentView
    {
        public string ManagerId { get; set; }
        public string PlayId { get; set; }
        public string ManagerName { get; set; }
        public string SeletedDate { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// GetMembers reads the GP lists through member.Value, while the TP and QP lists are read
        /// through Name.
        /// </summary>
        public List<member> GPAllPlayers { get; set; }
        public List<member> GPPendingPlayers { get; set; }
        public List<member> GPAttendingPlayers { get; set; }
        public List<member> GPReservePlayers { get; set; }
        public List<member> GPUnavailablePlayers { get; set; }
        public List<member> GPAttendedPlayers { get; set; }
        public List<MemberWithProfilePic> TPTeamPlayers { get; set; }
        public List<MemberWithProfilePic> TPAvailablePlayers { get; set; }
        public List<MemberWithProfilePic> TPUnavailblePlayers { get; set; }
        public List<MemberWithProfilePic> TPSelectedPlayers { get; set; }
        public List<MemberWithProfilePic> TPReservePlayers { get; set; }

        public List<PreferenceList> QPAllMembers { get; set; }
        public List<PlayerInput> QPAcceptedMembers { get; set; }
        public List<PlayerInput> QPOverflowMembers { get; set; }
        public bool isQPRequester { get; set; }

        /// <summary>
        /// Raised with true after any of the three comment handlers gets "Success" from its
        /// service; this class never raises it with false.
        /// </summary>
        public event EventHandler<bool> RefreshGPTP;
        public string SelectedList { get; set; }
        public ChatItem CurrentChat { get; set; }
        public string CommunityId { get; set; }
        public string CommunityName { get; set; }

        /// <summary>
        /// Holds only the current GroupTeamChatBodyView, because UpdateChatView clears it before
        /// adding a new one, so repeated updates do not stack chat bodies.
        /// </summary>
        StackLayout MainChatView;
        /// <summary>
        /// Created once and reused as the popup for every loading indicator this view shows.
        /// </summary>
        LoadingView ProgressLoadingView;
        string selectedTeam;

        public ChatNotificationSubView()
        {
            // MainChatView is nested inside a white ContentView and StackLayout wrapper, and later
            // content changes go through MainChatView rather than Content.
            MainChatView = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
            };
            ProgressLoadingView = new LoadingView("Loading");
            Content = new StackLayout
            {
                Children =
                {
                    new ContentView {
                        Content = new StackLayout
                        {
                            Children = { MainChatView },
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 10,
                            Padding = 0d,
                            BackgroundColor =Color.White
                        },
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    }
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Padding = 0d,
                BackgroundColor = Color.White
            };
        }

        /// <summary>
        /// Returns the display strings of one list chosen by Action and option. GP lists yield
        /// member.Value, while TP and QP lists yield Name. For example, Action "TP" with option
        /// "Selected" copies the names in TPSelectedPlayers. An unknown Action, or an option the
        /// mode lacks such as "Pending" under "QP", returns an empty list.
        /// </summary>
        List<string> GetMembers(string option)
        {
            List<string> filterMembers = new List<string>();
            // If the chosen list is null, its foreach throws and the empty catch returns the list
            // as built so far. That list is empty, because each branch reads only one list.
            try
            {
                if (Action == "GP")
                {
                    if (option == "All")
                    {
                        foreach (var m in GPAllPlayers)
                        {
                            filterMembers.Add(m.Value);
                        }
                    }
                    else if (option == "Pending")
                    {
                        foreach (var m in GPPendingPlayers)
                        {
                            filterMembers.Add(m.Value);
                        }
                    }
                    else if (option == "Available")
                    {

                        // Under GP the "Available" option reads GPAttendingPlayers, since no list
                        // carries that name.
                        foreach (var m in GPAttendingPlayers)
                        {
                            filterMembers.Add(m.Value);
                        }
                    }
                    else if (option == "Reserve")
                    {
                        foreach (var m in GPReservePlayers)
                        {
                            filterMembers.Add(m.Value);
                        }
                    }
                    else if (option == "Unavailable")
                    {
                        foreach (var m in GPUnavailablePlayers)
                        {
                            filterMembers.Add(m.Value);
                        }
                    }
                    else if (option == "Attended")
                    {
                        foreach (var m in GPAttendedPlayers)
                        {
                            filterMembers.Add(m.Value);
                        }
                    }

                }
                else if (Action == "TP")
                {
                    if (option == "All")
                    {
                        foreach (var m in TPTeamPlayers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                    else if (option == "Available")
                    {
                        foreach (var m in TPAvailablePlayers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                    else if (option == "Unavailable")
                    {
                        foreach (var m in TPUnavailblePlayers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                    else if (option == "Selected")
                    {
                        foreach (var m in TPSelectedPlayers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                    else if (option == "Reserve")
                    {
                        foreach (var m in TPReservePlayers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                }
                else if (Action == "QP")
                {
                    if (option == "All")
                    {
                        foreach (var m in QPAllMembers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                    else if (option == "Accepted")
                    {
                        foreach (var m in QPAcceptedMembers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                    else if (option == "Overflow")
                    {
                        foreach (var m in QPOverflowMembers)
                        {
                            filterMembers.Add(m.Name);
                        }
                    }
                }
            }
            catch { }
            return filterMembers;
        }

        #region CHAT

        //Update Chat
        #region NEW Group Player Update Chat View
        public void UpdateChatView(string _communityId, string _communityName)
        {
            // CommunityId and CommunityName are stored first because the chat body receives them
            // and the comment handlers later build RavenId from them. The popup calls cast
            // MainPage to NavigationPage and its CurrentPage to CustomContentPage, so any other
            // page setup throws InvalidCastException.
            CommunityId = _communityId;
            CommunityName = _communityName;
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
            MainChatView.Children.Clear();
            // With no CurrentChat, MainChatView stays empty after clearing, and the popup is only
            // shown and closed.
            if (CurrentChat != null)
            {
                // Any exception while building or wiring the body view is swallowed, leaving
                // MainChatView as it is at that point, and the popup is still closed below.
                try
                {
                    var CurrentChatList = new GroupTeamChatBodyView(CurrentChat, Action, CommunityId, CommunityName, true);
                    MainChatView.Children.Add(CurrentChatList);
                    // All three comment events are subscribed whatever Action is. Each handler
                    // checks Action itself, so an event from a different mode only shows and
                    // closes the popup.
                    CurrentChatList.AddGPComment += CommentView_AddGPComment;
                    CurrentChatList.AddTPComment += CommentView_AddTPComment;
                    CurrentChatList.AddQPComment += CommentView_AddQPComment;
                    CurrentChatList.AddChatMembers += CommentView_AddChatMembers;
                }
                catch (Exception) { }
            }
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }

        /// <summary>
        /// Subscribed in UpdateChatView but has an empty body, so member lists raised by the chat
        /// body have no effect here.
        /// </summary>
        private void CommentView_AddChatMembers(object sender, List<string> e)
        {
        }

        /// <summary>
        /// Sends a group-play comment. Before CommentChat is awaited, the event's model gets
        /// SelectedDate, PlayId as GroupPlayId, the manager and community data and the signed-in
        /// user name. Any other Action skips the send.
        /// </summary>
        private async void CommentView_AddGPComment(object sender, GroupPlayChatCommentInputModel e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
            try
            {
                if (Action == "GP")
                {
                    GroupPlayChatCommentInputModel inputmodel = e;
                    inputmodel.SelectedDate = SeletedDate;
                    inputmodel.GroupPlayId = PlayId;
                    inputmodel.CommunityName = CommunityName;
                    inputmodel.GroupPlayManagerId = ManagerId;
                    inputmodel.GroupPlayManagerName = ManagerName;
                    inputmodel.UserName = Settings.UserName;
                    // RavenId keeps the part of CommunityId after the first "/", so "x/42" gives
                    // "CommunityDocuments/42". With no "/", IndexOf returns -1, the start index
                    // becomes 0 and the whole id is kept.
                    inputmodel.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                    var addcommentResult = await new GroupPlayServices().CommentChat(inputmodel);

                    // Only the exact string "Success" counts as success, and any other result is
                    // passed to ErrorMessage as its second argument.
                    if (addcommentResult == "Success")
                    {
                        RefreshGPTP?.Invoke(this, true);

                        string message = null;
                        // The toast depends on the recipient count: 1 gives "Your message was
                        // sent", 3 gives "Your message has been sent to 3 recipients", and 0 shows
                        // no toast.
                        if (inputmodel.NameList.Count.Equals(1))
                        {
                            message = "Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(message);
                        }
                        else if (inputmodel.NameList.Count > 1)
                        {
                            message = "Your message has been sent to " + inputmodel.NameList.Count.ToString() + " recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(message);
                        }
                    }
                    else
                    {
                        await ErrorMessage(null, addcommentResult);
                    }
                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // The ClosePopup just above repeats the one at the end of the try, because an
                // exception skips that call. The exception detail is not passed to ErrorMessage.
                await ErrorMessage(null);
            }
        }

        /// <summary>
        /// Follows the GP handler's flow for team play, with PlayId going into MatchId and the send
        /// going through TeamPlayServices.
        /// </summary>
        private async void CommentView_AddTPComment(object sender, TeamPlayChatCommentInputModel e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
            try
            {
                if (Action == "TP")
                {
                    TeamPlayChatCommentInputModel inputmodel = e;
                    inputmodel.SelectedDate = SeletedDate;
                    inputmodel.MatchId = PlayId;
                    inputmodel.CommunityName = CommunityName;
                    inputmodel.TeamPlayManagerId = ManagerId;
                    inputmodel.TeamPlayManagerName = ManagerName;
                    inputmodel.UserName = Settings.UserName;
                    inputmodel.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                    var addcommentResult = await new TeamPlayServices().CommentChat(inputmodel);

                    if (addcommentResult == "Success")
                    {
                        RefreshGPTP?.Invoke(this, true);

                        string message = null;
                        if (inputmodel.NameList.Count.Equals(1))
                        {
                            message = "Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(message);
                        }
                        else if (inputmodel.NameList.Count > 1)
                        {
                            message = "Your message has been sent to " + inputmodel.NameList.Count.ToString() + " recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(message);
                        }
                    }
                    else
                    {
                        await ErrorMessage(null, addcommentResult);
                    }
                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                await ErrorMessage(null);
            }
        }

        /// <summary>
        /// In the quick-play variant only JustPlayId, CommunityName, UserName and RavenId are set,
        /// so SeletedDate and the manager properties play no part in QP comments.
        /// </summary>
        private async void CommentView_AddQPComment(object sender, JustPlayChatCommentInputModel e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
            try
            {
                if (Action == "QP")
                {
                    JustPlayChatCommentInputModel inputmodel = e;
                    inputmodel.JustPlayId = PlayId;
                    inputmodel.CommunityName = CommunityName;
                    inputmodel.UserName = Settings.UserName;
                    inputmodel.RavenId = "CommunityDocuments/" + CommunityId.Substring(CommunityId.IndexOf("/") + 1);
                    var addcommentResult = await new JustPlayServices().CommentChat(inputmodel);

                    if (addcommentResult == "Success")
                    {
                        // RefreshGPTP is raised for QP as well as for GP and TP.
                        RefreshGPTP?.Invoke(this, true);

                        string message = null;
                        if (inputmodel.NameList.Count.Equals(1))
                        {
                            message = "Your message was sent";
                            DependencyService.Get<IToastNotification>().ShowMessage(message);
                        }
                        else if (inputmodel.NameList.Count > 1)
                        {
                            message = "Your message has been sent to " + inputmodel.NameList.Count.ToString() + " recipients";
                            DependencyService.Get<IToastNotification>().ShowMessage(message);
                        }
                    }
                    else
                    {
                        await ErrorMessage(null, addcommentResult);
                    }
                }
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                await ErrorMessage(null);
            }
        }
        #endregion

        #endregion

    }
}
