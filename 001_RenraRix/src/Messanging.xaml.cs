/*
 * Shows one message thread as a chat page: a banner, the thread's subject, and every post, with a
 * text entry and Post button pinned below. Each time the page appears, loadData fetches the thread
 * from MessangingService for the signed-in user. It then either rebuilds the post list or swaps in
 * a "This Message was deleted" view, attaches the input row once, and scrolls to the bottom.
 * Posting sends a MessageChatPost and reloads on "Success", while the banner's delete-all button
 * confirms, removes the user from the thread and navigates to the community home. The res field
 * holds the last response, and both handlers read it to find the manager entry whose MessageId
 * matches this page.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;


namespace RenraRix
{
    /// <summary>
    /// Page bound to one MessageId; its views are built once in the constructor, and later loads
    /// change only their children, texts and visibility.
    /// </summary>
    public class Messanging : RenraRix.ViewModels.CustomContentPage
    {

        #region Member Variables
        /// <summary>
        /// Shown as a popup only while the GetUserMessages call is awaited.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");

        private HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");

        /// <summary>
        /// Sits at the top of the scrolled content; its delete-all button is wired to
        /// DeleteMessages_Clicked and hidden whenever the thread cannot be shown.
        /// </summary>
        private NotificationBanner BannerView = new NotificationBanner();
        /// <summary>
        /// Set after a load to the Subject of the manager entry matching MessageId; placed in the
        /// third column beside a green bar.
        /// </summary>
        private MyLabel ManagerNameLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, };
        /// <summary>
        /// Holds the deleted notice; it becomes visible when a load finds no posts or fails, and at
        /// that point the detail view, delete button and input row are hidden.
        /// </summary>
        private Grid NoDataView = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(10, 10, 10, 10),
            IsVisible = false,
            BackgroundColor = Color.White,
        };

        /// <summary>
        /// Holds the subject row and AllChatView; hidden together with the input row when the
        /// deleted notice is shown.
        /// </summary>
        public StackLayout DetailView = new StackLayout { IsVisible = false, Spacing = (double)0, Padding = (Thickness)0 };
        /// <summary>
        /// Cleared and refilled with one grid per post on every load; kept hidden until the first
        /// load finishes.
        /// </summary>
        public StackLayout AllChatView = new StackLayout { IsVisible = false, Spacing = (double)0, Padding = new Thickness(0, 0, 0, 20) };
        /// <summary>
        /// Starts empty and receives the entry-and-button grid on the first load; EndAndExpand
        /// keeps it at the bottom of the page stack.
        /// </summary>
        public StackLayout PostCommentView = new StackLayout { IsVisible = true, Spacing = (double)0, Padding = (Thickness)0, VerticalOptions = LayoutOptions.EndAndExpand };
        private Grid DateTimeGridView = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
            Padding = (Thickness)0,
            BackgroundColor = Color.White,
        };

        private MyButton CloseButton = new MyButton { Text = "Close", Style = CustomStyles.CancelButtonStyle };
        /// <summary>
        /// Passed to every service call and compared against each MessageManager entry's MessageId.
        /// </summary>
        public string MessageId = string.Empty;
        private MyButton PostMessageButton = new MyButton
        {
            Text = "Post",
            Style = CustomStyles.AdminButtonStyle,
            TextColor = CustomColors.CustomAdminButtonTextColorHex,
            BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
            BorderColor = CustomColors.CustomAdminButtonBGColorHex,
        };

        /// <summary>
        /// The entry takes the remaining width (star column) and the button its natural width (auto
        /// column); only row 0 is filled.
        /// </summary>
        private Grid WriteCommentGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)
                                },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto)
                                }
                                },
            RowDefinitions =
               {
                   new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) },
                   new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) }
               },
            Padding = new Thickness(10, 0, 10, 10),
            ColumnSpacing = 10,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };

        private MyEntry CommentEntry = new MyEntry
        {
            Placeholder = "Type your message",
            Style = CustomStyles.MyEntryStyle,
            bgColor = Color.White
        };

        private ScrollView PageScrollView;
        /// <summary>
        /// Latest thread response, replaced on each load and read by the post and delete handlers
        /// to look up the current thread's entry.
        /// </summary>
        private RenraRix.Common.MessageView res = new RenraRix.Common.MessageView();

        /// <summary>
        /// Replaced by a new grid for every own post in loadData, so this first instance is never
        /// added to the page.
        /// </summary>
        private Grid CommentGridViewOwn = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)
                                },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)
                                }
                                },
            Padding = (Thickness)0,
            ColumnSpacing = 5
        };

        /// <summary>
        /// Overwritten for each post during loadData; it only carries the values passed to the
        /// post's subview.
        /// </summary>
        private RenraRix.Common.ChatComment item = new RenraRix.Common.ChatComment();

        private RenraRix.Common.MessangingService _messangingService = new RenraRix.Common.MessangingService();

        #endregion

        #region "Properties

        public string CommunityId { get; set; }

        public RenraRix.Common.DisplayNotificationListObj NData { get; set; }

        #endregion

        #region "Constructor"
        /// <summary>
        /// _NData is optional; when it is given, the banner shows its community name and subject
        /// until loadData replaces the subject.
        /// </summary>
        public Messanging(string _MessageId, RenraRix.Common.DisplayNotificationListObj _NData = null)
        {
            try
            {
                NData = _NData;

                if (NData.IsNotNull())
                {
                    BannerView.CommunityNameLabel.Text = NData.CommunityName;
                    BannerView.ActivityNameLabel.Text = "Messages";
                    BannerView.SubjectLabel.Text = NData.Subject;
                }

                MessageId = _MessageId;

                var emptyNewsFeedLabel = new MyLabel
                {
                    Text = "This Message was deleted",
                    Style = CustomStyles.MyMessageLabelStyle,
                };
                NoDataView.Children.Add(emptyNewsFeedLabel, 0, 0);

                // Columns are a 5-unit green bar, a 15-unit gap, the star-sized subject label, and
                // a 5-unit right margin.
                var LeftRightColumnWithLabel = new Grid
                {
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },

                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                },
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                BoxView GreenBox = new BoxView()
                {
                    Style = CustomStyles.FormsIconFillTransparentViewStyle,
                    BackgroundColor = CustomColors.CustomGreenColorHex,
                };
                LeftRightColumnWithLabel.Children.Add(GreenBox, 0, 0);
                LeftRightColumnWithLabel.Children.Add(ManagerNameLabel, 2, 0);

                CloseButton.Clicked += (sender, e) =>
                {
                    this.Navigation.PopAsync();
                };

                DetailView.Children.Add(LeftRightColumnWithLabel);
                DetailView.Children.Add(AllChatView);

                // Only the banner, detail and deleted views scroll; the input row is placed
                // outside the scroll view so it stays in view.
                PageScrollView = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children = { BannerView, DetailView, NoDataView },
                        Spacing = (double)0,
                        Padding = (Thickness)0
                    }

                };

                BannerView.btnDeleteAll.IsVisible = true;
                BannerView.btnDeleteAllClicked += DeleteMessages_Clicked;

                var profileContent = new ContentView
                {
                    Content = PageScrollView,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                PageContent = new StackLayout
                {
                    Children = { MyHeader, profileContent, PostCommentView },
                    Spacing = (double)0,
                };

                UpdateContent();

                // Keeps the banner sized to the page content width whenever that width changes.
                this.Content.SizeChanged += (sender, e) =>
                {
                    BannerView.updateSize(this.Content.Width);
                };

                PostMessageButton.Clicked += PostMessageButton_Clicked;

                DetailView.IsVisible = true;

                // The scroll is queued on the main thread, so it runs after the focus event
                // returns; unfocusing scrolls the same way.
                CommentEntry.Focused += (sender, e) =>
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ScrollToEnd();
                    });
                };

                CommentEntry.Unfocused += (sender, e) =>
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ScrollToEnd();
                    });
                };
            }
            catch (Exception ex)
            {
                // Any failure while building the layout is passed to the shared handler, which can
                // leave the page only partly built.
                ExceptionHelper.CommanException(ex);
            }
        }

        #endregion

        #region "Base Overrides"

        protected override void OnAppearing()
        {
            base.OnAppearing();

            BannerView.updateBannerImage();

            // Runs on every appearance, so coming back to this page refetches the thread and
            // rebuilds the list.
            loadData();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            BannerView.RemoveResources();
            // Releases the banner's resources each time the page is hidden; OnAppearing reloads
            // the banner image.
            GC.Collect();
        }

        protected override bool OnBackButtonPressed()
        {
            if (this.PopupIsActive)
            {
                // Returning true consumes the back press while a popup, such as the loading
                // indicator, is open.
                return true;
            }


            return base.OnBackButtonPressed();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// async void, so callers cannot await it; the post and delete handlers start a reload and
        /// continue at once.
        /// </summary>
        private async void loadData()
        {
            this.ShowPopup(ProgressLoadingView, true);
            // The popup is closed as soon as the call returns, before the result is checked.
            res = await _messangingService.GetUserMessages(Settings.UserName, MessageId);
            this.ClosePopup();

            try
            {
                // If no manager entry matches MessageId, FirstOrDefault gives null and reading
                // Subject throws; the catch then shows the same deleted view as an empty post
                // list.
                if ((res.IsNotNull() == true) && (res.MessagePosts.Count > 0))
                {
                    this.ManagerNameLabel.Text = res.MessageManager.Where(x => x.MessageId == this.MessageId).FirstOrDefault().Subject;
                    BannerView.SubjectLabel.Text = res.MessageManager.Where(x => x.MessageId == this.MessageId).FirstOrDefault().Subject;
                }
                else
                {
                    DetailView.IsVisible = false;
                    BannerView.btnDeleteAll.IsVisible = false;
                    NoDataView.IsVisible = true;
                    PostCommentView.IsVisible = false;
                }
            }
            catch (Exception)
            {
                DetailView.IsVisible = false;
                BannerView.btnDeleteAll.IsVisible = false;
                NoDataView.IsVisible = true;
                PostCommentView.IsVisible = false;
            }

            // Posts are always rebuilt from scratch, so a reload never duplicates messages.
            AllChatView.Children.Clear();

            // Without a post list, the loop is skipped and AllChatView stays empty.
            if (res?.MessagePosts != null)
            foreach (var chat in res.MessagePosts)
            {
                item = new RenraRix.Common.ChatComment
                {
                    Body = chat.Body,
                    DatePosted = chat.DatePosted,
                    PostedByName = chat.PostedByName,
                    PostedByUserId = chat.PostedByUserId
                };
                // Ownership is decided by comparing PostedByUserId with Settings.UserName. Own
                // posts sit in column 1 of a 1:10 grid, so with a 330-wide row and spacing 5, the
                // message gets about 295 and a gap of about 30 is left on the left. Other users'
                // posts use the mirrored 10:1 grid in column 0.
                if (chat.PostedByUserId == Settings.UserName)
                {
                    var MessageLayout = new MessangingSubView(item);
                    CommentGridViewOwn = new Grid
                    {
                        ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)
                                    },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)
                                    }
                                    },
                        Padding = (Thickness)0,
                        ColumnSpacing = 5
                    };

                    CommentGridViewOwn.Children.Add(MessageLayout, 1, 0);
                    AllChatView.Children.Add(CommentGridViewOwn);
                }
                else
                {
                    var MessageLayout = new MessangingSubViewPost(item);
                    var CommentGridViewOther = new Grid
                    {
                        ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)
                                    },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)
                                    }
                                    },
                        Padding = (Thickness)0,
                        ColumnSpacing = 5
                    };
                    CommentGridViewOther.Children.Add(MessageLayout, 0, 0);
                    AllChatView.Children.Add(CommentGridViewOther);
                }
            }

            // The entry is emptied on every load, which also clears it after a successful post.
            CommentEntry.Text = string.Empty;
            // Because loads repeat, this guard attaches the entry and button to the input row only
            // on the first load.
            if (PostCommentView.Children.Count == 0)
            {
                WriteCommentGrid.Children.Add(CommentEntry, 0, 0);
                WriteCommentGrid.Children.Add(PostMessageButton, 1, 0);
                PostCommentView.Children.Add(WriteCommentGrid);
            }

            AllChatView.IsVisible = true;
            // Waits for the scroll so the newest post is shown after the rebuild.
            await ScrollToEndOnLoad();
        }

        private async void PostMessageButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // An empty message shows a warning and never reaches the service.
                if (CommentEntry.Text.IsNullOrEmpty())
                {
                    await this.DisplayAlert("Warning", "Please enter message", "Ok");
                    return;
                }

                // Disabled while the send is awaited, so repeated taps cannot post the same text
                // twice.
                PostMessageButton.IsEnabled = false;
               

                RenraRix.Common.MessageChatPost messagPost = new RenraRix.Common.MessageChatPost
                {
                    UserName = Settings.UserName,
                    CommunityId = res.MessageManager.Where(x => x.MessageId == this.MessageId).FirstOrDefault()?.CommunityId?.Split('/')?[1],
                    Body = CommentEntry.Text,
                    MessageId = MessageId,
                };

                string resp = await _messangingService.SendMessage(messagPost);
                // Only the exact string "Success" counts as sent; any other reply shows an error
                // and keeps the typed text.
                if (resp == "Success")
                {
                    // The reload is not awaited, so the button is re-enabled while the list may
                    // still be rebuilding.
                    loadData();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, "Error sending Message");
                }

                PostMessageButton.IsEnabled = true;
            }
            catch (Exception ex)
            {
                PostMessageButton.IsEnabled = true;
                ExceptionHelper.CommanException(ex);
            }
        }

        private async void DeleteMessages_Clicked(object sender, bool e)
        {
            // Nothing is deleted unless the user answers Yes.
            var answer = await this.DisplayAlert("Confirmation",
                        "All notifications related to this communication will be removed as well. Are you sure you want delete?",
                        "Yes",
                        "No");
            if (answer == true)
            {
                var communityId = res.MessageManager.Where(x => x.MessageId == this.MessageId).FirstOrDefault().CommunityId.Split('/')[1];

                MessangingService ms = new MessangingService();

                // Removes the signed-in user from this thread by MessageId and user name.
                var resp = await ms.DeleteUserFromMessages(MessageId, Settings.UserName);

                if (resp == "Success")
                {
                    await this.DisplayAlert("Success", "Messages deleted successfully", "Close");

                    // On success the page is left for the community home instead of reloading a
                    // thread that is gone for this user.
                    MethodExtensions.OpenNetworkCommunityHome(true, "", null);
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, "Error Deleting Message");
                    // After a failed delete, the thread is reloaded so the page matches the server
                    // again.
                    loadData();
                }
            }
        }

        /// <summary>
        /// Scrolls to offset 1 with animation, then jumps to ContentSize.Height minus Height; for
        /// 1500 of content in a 600-high viewport, that is 900, which puts the last post at the
        /// bottom edge.
        /// </summary>
        private async Task<bool> ScrollToEndOnLoad()
        {
            await PageScrollView.ScrollToAsync(0, 1, true);
            await PageScrollView.ScrollToAsync(0, (PageScrollView.ContentSize.Height - PageScrollView.Height), false);
            return true;
        }

        /// <summary>
        /// Same two-step scroll as ScrollToEndOnLoad, but the first step is not animated.
        /// </summary>
        private async Task<bool> ScrollToEnd()
        {
            await PageScrollView.ScrollToAsync(0, 1, false);
            await PageScrollView.ScrollToAsync(0, (PageScrollView.ContentSize.Height - PageScrollView.Height), false);
            return true;
        }

        /// <summary>
        /// Pops this page from the navigation stack, like the lambda attached to CloseButton in the
        /// constructor.
        /// </summary>
        private void CloseButton_Clicked(object sender, System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        /// <summary>
        /// Does the same banner resize as the SizeChanged lambda in the constructor.
        /// </summary>
        private void Content_SizeChanged(object sender, System.EventArgs e)
        {
            BannerView.updateSize(this.Content.Width);
        }

        /// <summary>
        /// Does the same queued scroll-to-end as the Focused lambda in the constructor.
        /// </summary>
        private void CommentEntry_Focused(object sender, FocusEventArgs e)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await ScrollToEnd();
            });
        }

        /// <summary>
        /// Does the same queued scroll-to-end as the Unfocused lambda in the constructor.
        /// </summary>
        private void CommentEntry_Unfocused(object sender, FocusEventArgs e)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await ScrollToEnd();
            });
        }
        #endregion
    }
}
