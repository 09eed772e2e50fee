/*
 * Shows one arranged game. The constructor builds a fixed layout (header, a scroll view with the
 * detail labels, member list and chat view, then footer) and calls LoadData. LoadData fetches the
 * game by community, user name and game id, fills the labels, rebuilds the member list through
 * AddMembers and passes the same arrangement to chatView. The chat's RefreshGPTP event calls
 * LoadData again, so each refresh repeats the whole fetch and redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Detail page of one arranged game (just play): who arranged it, when and where, who has
    /// accepted and who is on the overflow list, and the game's chat. Opened from the just-play
    /// list, a community feature tile and a chat notification (which sets IsfromNotification and
    /// the game's community, and the page then scrolls to the chat).
    /// </summary>
    public class JustPlayInfo : CustomContentPage
    {
        readonly LoadingView ProgressLoadingView = new LoadingView("Loading");
        HeaderView MyHeader;
        FooterView MyFooter;
        ScrollView svMain;
        MyLabel lblTitle, lblWhen, lblWhere, lblNotes;
        StackLayout slMembers;
        GroupTeamChatView chatView;

        readonly string JustPlayId;

        public bool IsfromNotification { get; set; }

        /// <summary>
        /// Starts as the community held in settings when the page is created; LoadData sends
        /// whatever value this holds when it builds the request.
        /// </summary>
        public string _CommunityId { get; set; } = Settings.CurrentCommunityId;

        public JustPlayInfo(string justPlayId)
        {
            JustPlayId = justPlayId;

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();

            lblTitle = new MyLabel { Style = CustomStyles.MyCenterHeaderLabelStyle, FontAttributes = FontAttributes.Bold };
            lblWhen = new MyLabel { Style = CustomStyles.MyLabelStyle };
            lblWhere = new MyLabel { Style = CustomStyles.MyLabelStyle };
            lblNotes = new MyLabel { Style = CustomStyles.MyLabelStyle };
            slMembers = new StackLayout { Spacing = 5 };

            chatView = new GroupTeamChatView();
            // A chat refresh reruns the full load, so the labels and member lists are rebuilt from
            // the new response as well.
            chatView.RefreshGPTP += (sender, e) => LoadData();
            chatView.ShowSubscriptionUpgradePopup += (sender, e) => ShowSubscriptionUpgradeView();

            svMain = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Spacing = 10,
                    Children =
                    {
                        new StackLayout
                        {
                            Padding = new Thickness(20, 10),
                            Spacing = 10,
                            Children = { lblTitle, lblWhen, lblWhere, lblNotes, slMembers }
                        },
                        chatView
                    }
                }
            };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { MyHeader, svMain, MyFooter }
            };
            UpdateContent();
            LoadData();
        }

        /// <summary>
        /// Reads the game and fills the page and the chat; server errors are shown as they come.
        /// </summary>
        async void LoadData()
        {
            try
            {
                ShowPopup(ProgressLoadingView, true);
                // The request is built before the first await, so a LoadData started from the
                // constructor sends the _CommunityId held at that moment.
                var model = await new JustPlayServices().GetJustPlayDetailsById(new GetJustPlayInput
                {
                    CommunityId = _CommunityId,
                    UserName = Settings.UserName,
                    JustPlayId = JustPlayId
                });
                // The popup is closed before the result is checked, so it goes away on both the
                // error and the success path.
                ClosePopup();

                if (model == null || model.Errors.Count > 0)
                {
                    await MethodExtensions.ErrorMessage(model?.Errors);
                    return;
                }

                // A missing arrangement becomes an empty one, so the labels show only their
                // prefixes instead of throwing.
                var arrangement = model.Arrangement ?? new JustPlayArrangement();
                lblTitle.Text = "Arranged by " + arrangement.Arranger?.Name;
                // The date is written as a two-digit day, abbreviated month and four-digit year,
                // then a space and Time. With no date the line is "When:" followed by two spaces
                // and the time.
                lblWhen.Text = "When: " + (arrangement.Date.HasValue ? arrangement.Date.Value.ToString("dd MMM yyyy") : "") + " " + arrangement.Time;
                // The map location is used when it has text; otherwise the free-text location is
                // shown, which may itself be empty.
                lblWhere.Text = "Where: " + (arrangement.Location.IsNotNullOrEmpty() ? arrangement.Location : arrangement.LocationNonMap);
                lblNotes.Text = arrangement.Notes;
                lblNotes.IsVisible = arrangement.Notes.IsNotNullOrEmpty();

                // Cleared first because LoadData runs again on every chat refresh; without this,
                // each reload would append another copy of both lists.
                slMembers.Children.Clear();
                AddMembers("Accepted", arrangement.InterestedMembers);
                AddMembers("Overflow", arrangement.OverflowMembers);

                // Chat runs in QP mode with the game id as both ManagerId and PlayId. All of these
                // are assigned before UpdateChatView is called.
                chatView.Action = "QP";
                chatView.ManagerId = JustPlayId;
                chatView.PlayId = JustPlayId;
                chatView.ManagerName = model.MemberName;
                chatView.QPArranger = arrangement.Arranger;
                chatView.QPAllMembers = arrangement.PreferenceList ?? new List<PreferenceList>();
                chatView.QPAcceptedMembers = arrangement.InterestedMembers;
                chatView.QPOverflowMembers = arrangement.OverflowMembers;
                chatView.SelectedList = "All";
                chatView.Chats = arrangement.ChatPosts;
                chatView.UpdateChatView(_CommunityId, Settings.CurrentCommunityName, null);

                // Checked only after the data has arrived. The page waits 100 ms, then jumps
                // without animation so that the top of the chat sits at the top of the scroll
                // view.
                if (IsfromNotification)
                {
                    await Task.Delay(100);
                    await svMain.ScrollToAsync(chatView, ScrollToPosition.Start, false);
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
                ExceptionHelper.CommanException(ex);
                await MethodExtensions.ErrorMessage();
            }
        }

        void AddMembers(string title, List<PlayerInput> members)
        {
            // A null list counts as empty, giving a header such as "Overflow (0)" and no name
            // rows; three members give "Accepted (3)" and three name labels.
            members = members ?? new List<PlayerInput>();
            slMembers.Children.Add(new MyLabel
            {
                Text = title + " (" + members.Count + ")",
                Style = CustomStyles.MyLabelStyle,
                FontAttributes = FontAttributes.Bold
            });
            foreach (var member in members)
            {
                slMembers.Children.Add(new MyLabel { Text = member.Name, Style = CustomStyles.MyLabelStyle });
            }
        }
    }
}
