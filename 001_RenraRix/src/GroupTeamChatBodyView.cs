using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// One chat post with its replies and a reply box. A reply is handed to the host through the
    /// event for the play type in Action ("GP" group play, "TP" team play, "QP" just play), carrying
    /// the body, the post's id and its recipients; the host fills in the rest and sends it.
    /// AddChatMembers reports the post's recipients first, so the host can count them.
    /// </summary>
    public class GroupTeamChatBodyView : ContentView
    {
        public event EventHandler<GroupPlayChatCommentInputModel> AddGPComment;
        public event EventHandler<TeamPlayChatCommentInputModel> AddTPComment;
        public event EventHandler<JustPlayChatCommentInputModel> AddQPComment;
        public event EventHandler<List<string>> AddChatMembers;

        readonly ChatItem chat;
        readonly string Action;
        readonly MyEntry ReplyEntry = new MyEntry() { Placeholder = "Write a reply", Style = CustomStyles.MyEntryStyle };
        readonly StackLayout CommentsView = new StackLayout() { Spacing = 0 };

        /// <summary>
        /// From a notification the replies are shown at once; in a chat list they open on a tap
        /// of the replies line.
        /// </summary>
        public GroupTeamChatBodyView(ChatItem _chat, string _action, string _communityId, string _communityName, bool isFromNotification)
        {
            chat = _chat;
            Action = _action;

            string dateString = "";
            try { dateString = chat.DatePosted.ToString("dd/MM"); } catch (Exception) { }
            var headerStack = new StackLayout()
            {
                Spacing = 2,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new MyHelveticaLabel { Text = "Posted by ", Style = CustomStyles.MyCommentsLabelStyle },
                    new MyHelveticaLabel { Text = chat.PostedByName, Style = CustomStyles.MyCommentsLabelStyle, TextColor = CustomColors.CustomBlueHex, FontAttributes = FontAttributes.Bold },
                    new MyHelveticaLabel { Text = " on " + dateString, Style = CustomStyles.MyCommentsLabelStyle }
                }
            };

            var bodyFrame = new Frame()
            {
                BackgroundColor = CustomColors.CustomLightSkinColor,
                Padding = 10,
                HasShadow = false,
                Content = new MyLabel { Text = chat.Body, Style = CustomStyles.MyLabelStyle }
            };

            var sentToLabel = new MyHelveticaLabel
            {
                Text = "To: " + (chat.ListName.IsNotNullOrEmpty() ? chat.ListName : string.Join(", ", chat.NameList ?? new List<string>())),
                Style = CustomStyles.MyCommentsLabelStyle
            };

            var comments = chat.Comments ?? new List<ChatComment>();
            foreach (var comment in comments.OrderBy(x => x.DatePosted))
            {
                CommentsView.Children.Add(new GroupTeamChatCommentView(comment, _communityId, _communityName));
            }
            CommentsView.IsVisible = isFromNotification;

            var repliesLabel = new MyLabel
            {
                Text = comments.Count == 1 ? "1 reply" : comments.Count + " replies",
                Style = CustomStyles.MyCommentsLabelStyle,
                TextColor = CustomColors.CustomBlueHex
            };
            var repliesTGR = new TapGestureRecognizer();
            repliesTGR.Tapped += (sender, e) => CommentsView.IsVisible = !CommentsView.IsVisible;
            repliesLabel.GestureRecognizers.Add(repliesTGR);

            var replyButton = new MyButton
            {
                Text = "Reply",
                Style = CustomStyles.AdminButtonStyle,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = CustomColors.CustomAdminButtonBGColorHex
            };
            replyButton.Clicked += ReplyButton_Clicked;

            var replyGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnSpacing = 10
            };
            replyGrid.Children.Add(ReplyEntry, 0, 0);
            replyGrid.Children.Add(replyButton, 1, 0);

            Content = new StackLayout
            {
                Padding = new Thickness(10, 10),
                Spacing = 5,
                Children = { headerStack, bodyFrame, sentToLabel, repliesLabel, CommentsView, replyGrid }
            };
        }

        /// <summary>
        /// An empty reply is refused with a message; otherwise the reply goes to the host and the
        /// box is cleared.
        /// </summary>
        async void ReplyButton_Clicked(object sender, EventArgs e)
        {
            if (ReplyEntry.Text.IsNullOrEmpty() || ReplyEntry.Text.Trim().Length == 0)
            {
                await MethodExtensions.ErrorMessage(null, "Enter comment");
                return;
            }
            var body = ReplyEntry.Text.Trim();
            var names = chat.NameList ?? new List<string>();
            AddChatMembers?.Invoke(this, names);
            if (Action == "GP")
            {
                AddGPComment?.Invoke(this, new GroupPlayChatCommentInputModel { Body = body, ChatId = chat.ChatId, NameList = names });
            }
            else if (Action == "TP")
            {
                AddTPComment?.Invoke(this, new TeamPlayChatCommentInputModel { Body = body, ChatId = chat.ChatId, NameList = names });
            }
            else if (Action == "QP")
            {
                AddQPComment?.Invoke(this, new JustPlayChatCommentInputModel { Body = body, ChatId = chat.ChatId, NameList = names });
            }
            ReplyEntry.Text = string.Empty;
        }
    }
}
