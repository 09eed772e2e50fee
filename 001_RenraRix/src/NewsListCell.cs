/*
 * Builds one news entry for a feed: a title row with a delete button, an author row with the post
 * date, an HTML body preview, attachment controls, and an expandable list of comments. The
 * constructor lays all of this out from the NewsModel it receives and wires the handlers.
 * ShowImage fills the attachment area. The click handlers call NewsServices to delete the item or
 * post a comment, with the shared loading popup shown on the current CustomContentPage around each
 * call. A successful delete, or an update reported by the detail page opened by tapping the body,
 * is passed on through the IsUpdated event, and the comment button text follows the child count of
 * ChildCommentList.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;
using FFImageLoading.Forms;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;
using RenraRix.ViewModels;

namespace RenraRix
{
    public class NewsListCell : ContentView
    {               
        /// <summary>
        /// One loading popup instance is created in the constructor and reused by both
        /// DeleteNews_Clicked and PostButton_Clicked while their service calls run.
        /// </summary>
        private LoadingView ProgressLoadingView;
        /// <summary>
        /// Set once in the constructor before any handler is wired, so every handler and lambda
        /// below reads the same news item.
        /// </summary>
        NewsModel NewsDetails { get; set; }

       
        MyEntry PostCommentEntry;
        HtmlTextLabel bodyLabel;

        /// <summary>
        /// Holds one ChildCommentCell per comment; its child count is the number shown on the
        /// show/hide button, so newly posted comments must be added here to keep that text correct.
        /// </summary>
        StackLayout ChildCommentList;
        StackLayout NewsImageView;

        MyButton ShowCommentButton;
        /// <summary>
        /// Four-column expander row: the icon goes in the 5-wide column 0 and the button in the
        /// star column 2, leaving columns 1 and 3 as fixed gaps.
        /// </summary>
        Grid ShowCommentView;
        BoxView ShowCommentsIconView;               
        /// <summary>
        /// Kept as fields, together with ShowCommentsIconView, because PostButton_Clicked may need
        /// to add them to ShowCommentView after construction when the first comment is posted.
        /// </summary>
        StackLayout ShowCommentsButtonView;

        TapGestureRecognizer newsDetailTGR;

        /// <summary>
        /// Raised with true after a successful delete or after the detail page reports an update;
        /// nothing in this view raises it with false.
        /// </summary>
        public event EventHandler<bool> IsUpdated;

        public bool isAdmin { get; set; }
        public string CurrentLoggedMemeberId { get; set; }

        /// <summary>
        /// Everything is built eagerly here; NewsDetails must be non-null and have a non-null Body
        /// and Title, since they are read directly while laying out.
        /// </summary>
        public NewsListCell(NewsModel _NewsDetails, bool _isAdmin, string _CurrentLoggedMemeberId, double WebViewHeight)
        {           
            ProgressLoadingView = new LoadingView("Loading");
            PostCommentEntry = new MyEntry() { Placeholder = "Post a new comment" };
            bodyLabel = new HtmlTextLabel()
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Margin = 10
            };
            ChildCommentList = new StackLayout()
            {
                Padding = 0,
                IsVisible = false,
                Spacing = 0,
            };
            NewsImageView = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
            };


            ShowCommentButton = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle
            };

            ShowCommentView = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width = new GridLength (5, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,

            };

            ShowCommentsIconView = new BoxView()
            {
                Style = CustomStyles.FormsAutoHeightIconViewStyle
            };
           
            newsDetailTGR = new TapGestureRecognizer();


            NewsDetails = _NewsDetails;
            isAdmin = _isAdmin;
            CurrentLoggedMemeberId = _CurrentLoggedMemeberId;


            // The same tap recognizer instance is attached to the body label and to newsDetailSL,
            // so tapping either opens the detail page through NewsDetailTGR_Tapped.
            newsDetailTGR.Tapped += NewsDetailTGR_Tapped;

            bodyLabel.GestureRecognizers.Add(newsDetailTGR);

            MyLabel NewsTitleLabel = new MyLabel()
            {
                Text = NewsDetails.Title,
                Style = CustomStyles.MyHeaderLabelStyle,
            };

            MyButton deleteNewsButton = new MyButton()
            {
                Text = "Delete",
                Style = CustomStyles.DeleteButtonStyle
            };

            // Deleting is offered only to the member who posted the item or to an admin; for
            // everyone else the button stays in the grid but is hidden and has no Clicked handler.
            if (CurrentLoggedMemeberId == NewsDetails.PostedByUserId || isAdmin)
            {
                deleteNewsButton.Clicked += DeleteNews_Clicked; ;
            }
            else
            {
                deleteNewsButton.IsVisible = false;
            }


            MyLabelWithUnderLine PostByLbl = new MyLabelWithUnderLine()
            {
                Text = NewsDetails.PostedByUsername,
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
            };
           
            Grid uPNL = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width = new GridLength (20, GridUnitType.Absolute) },
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 0,

            };

            // Tapping anywhere in the author grid (icon or name) loads the poster's member detail,
            // keyed by PostedByUserId.
            var openMemberDetailGesture = new TapGestureRecognizer();
            openMemberDetailGesture.Tapped += (sender, e) =>
            {
                new MemberDetailSubView().LoadDetail(NewsDetails.PostedByUserId, null, null);                             
            };         
            uPNL.GestureRecognizers.Add(openMemberDetailGesture);

            MyImage UserImage = new MyImage()
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.UserBrownIconImageSource
            };

            uPNL.Children.Add(UserImage, 0, 0);                              
            uPNL.Children.Add(PostByLbl, 1, 0);

            // Day, abbreviated month, then a 12-hour time with an AM/PM designator and no year;
            // month and designator text follow the current culture.
            MyLabel PostedDateLabel = new MyLabel()
            {
                Text = NewsDetails.CreatedDate.ToString("dd MMM hh:mm tt"),
                FontAttributes = FontAttributes.Italic,
                Style = CustomStyles.MyLabelItalicAndEndStyle
            };
            // The author grid takes the star column, the date gets a fixed width taken from
            // CustomStyles.PostedByDateTimeLabel, and a 10-wide column pads the right edge.
            Grid dPNL = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (CustomStyles.PostedByDateTimeLabel, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 10, 0),
            };

            dPNL.Children.Add(uPNL, 0, 0);
            dPNL.Children.Add(PostedDateLabel, 1, 0);

            Grid BodyCharacterCountPNL = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (70, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 10, 0),
            };

            BodyCharacterCountPNL.Children.Add(NewsTitleLabel, 0, 0);
            BodyCharacterCountPNL.Children.Add(deleteNewsButton, 1, 0);


            // The body is shown through HtmlTextLabel, so the text is wrapped in font markup
            // before being assigned.
            string first = "<font face=\"avenir-medium\">";
                            

            // Only the first 250 characters are previewed: a 300-character body keeps characters 0
            // to 249 and gets a red underlined Read More marker, while a body of 250 or fewer is
            // shown whole; the full text is reached by tapping, which opens NewsDetailPage.
            if (NewsDetails.Body.Length > 250)
            {
                first+= NewsDetails.Body.Substring(0, 250);

                first += "</a>... <span style=\"text-decoration: underline; color: #ff0000;\">Read More</span><font>";
            }

            else
            {
                first += NewsDetails.Body;
                first += "<font>";
            }

            bodyLabel.Text = first;


            StackLayout newsDetailSL = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
            };

            newsDetailSL.GestureRecognizers.Add(newsDetailTGR);

            

            // Gets a 15-unit top padding only when the item has attachments, spacing the body text
            // from the attachment controls that follow it in the layout.
            Grid imagePNL = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width = new GridLength (5, GridUnitType.Absolute) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,
            };


            // ShowImage runs only when there is at least one attachment, and it reads NewsDetails,
            // so it must come after NewsDetails is assigned.
            if (NewsDetails.Attachments != null && NewsDetails.Attachments.Count > 0)
            {

                imagePNL.Padding = new Thickness(0, 15, 0, 0);
                ShowImage();
            }

            MyButton PostCommentButton = new MyButton()
            {
                Text = CustomStrings.News_PostButton,
                Style = CustomStyles.PostButtonStyle,
            };
            PostCommentButton.Clicked += PostButton_Clicked;

            Grid postCommentRow = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (CustomStyles.PostButtonWidth, GridUnitType.Absolute) },
                },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 0,
            };





            postCommentRow.Children.Add(PostCommentEntry, 0, 0);
            postCommentRow.Children.Add(PostCommentButton, 1, 0);


            var postComment = new ContentView()
            {
                Content = new StackLayout()
                {
                    Children =
                       {
                            postCommentRow
                       },
                    Spacing = 0,
                    Padding = 5
                },
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex
            };


            var postCommentPNL = new Grid
            {
                ColumnDefinitions =
                 {
                     new ColumnDefinition { Width =  new GridLength (1, GridUnitType.Star) },
                     new ColumnDefinition { Width = new GridLength (10, GridUnitType.Absolute) },
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(12, 0, 0, 10)
            };





            postCommentPNL.Children.Add(postComment, 0, 0);

            // Cleared before filling so the list holds exactly one cell per entry in
            // NewsDetails.Comments.
            ChildCommentList.Children.Clear();

            if (NewsDetails.Comments != null && NewsDetails.Comments.Count > 0)
            {
                foreach (var item in NewsDetails.Comments)
                {
                    ChildCommentList.Children.Add(new ChildCommentCell(item));
                }
            }

            ShowCommentButton.Clicked += ShowCommentLabel_Clicked;

            // Wrapping the button in a padded StackLayout gives it 10 units above and below inside
            // the expander row.
            ShowCommentsButtonView = new StackLayout()
            {
                Spacing = 0,
                Padding = new Thickness(0, 10, 0, 10),
                Children =
                {
                    ShowCommentButton
                }
            };

            // With no comments the expander row stays empty until PostButton_Clicked adds the icon
            // and button; with 3 comments the button reads "Show 3 Comments".
            if (NewsDetails.Comments != null && NewsDetails.Comments.Count > 0)
            {
                ShowCommentView.Children.Add(ShowCommentsIconView, 0, 0); // Expander Image
                ShowCommentView.Children.Add(ShowCommentsButtonView, 2, 0);
                ShowCommentButton.Text = "Show " + NewsDetails.Comments.Count + " Comments";
            }                                   


          
            var PrivateMessageFormNavigationScrollerView = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children =
                        {
                            BodyCharacterCountPNL,
                            dPNL,

                            bodyLabel,             
                            imagePNL,

                            NewsImageView,

                            ShowCommentView,

                            ChildCommentList
                        },
                    Spacing = 0,
                    BackgroundColor = Color.White
                }
            };

            // The whole entry sits in a ScrollView, so long bodies, attachments and expanded
            // comments scroll inside this cell.
            Content = new StackLayout()
            {
                Children =
                {
                    PrivateMessageFormNavigationScrollerView
                },
                Spacing = 0,
            };

                       
        }

        /// <summary>
        /// Rebuilds the attachment area from NewsDetails.Attachments; any exception thrown while
        /// building is caught and ignored, leaving whatever controls were added before it.
        /// </summary>
        void ShowImage()
        {
            try
            {
                // Clearing first means calling ShowImage again replaces the attachment controls
                // instead of appending duplicates.
                NewsImageView.Children.Clear();
                


                if (NewsDetails.Attachments != null)
                {
                    if (NewsDetails.Attachments.Count > 0)
                    {
                        // Each attachment with a non-empty URL gets exactly one control, chosen by
                        // its ContentType; attachments with a null or empty URL are skipped.
                        foreach (NewsAttchment attachement in NewsDetails.Attachments)
                        {
                            if (string.IsNullOrEmpty(attachement.URL) == false)
                            {
                                // string.Contains is ordinal and case-sensitive, so "image" is
                                // tested before "video", and a type such as "Image/PNG" matches
                                // neither and falls through to the download button.
                                if (attachement.ContentType.Contains("image"))
                                {
                                    // FFImageLoading's CachedImage fetches the URL, keeps it
                                    // cached for 30 days, retries up to 3 times 500 ms apart, and
                                    // downsamples to the view size to limit memory.
                                    var FFImage = new CachedImage
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        DownsampleToViewSize = true,
                                        Aspect = Aspect.AspectFit,
                                        CacheDuration = TimeSpan.FromDays(30),
                                        RetryCount = 3,
                                        RetryDelay = 500,
                                        TransformPlaceholders = true,
                                        Source = ImageSource.FromUri(new Uri(attachement.URL))
                                    };

                                    // A spinner is placed after each image and runs while that
                                    // image is loading.
                                    var ExpanderIndicator = new ActivityIndicator
                                    {
                                        Color = new Color(0.5)
                                    };

                                    // The binding path refers to the CachedImage's IsLoading
                                    // property, so the binding context must be the image itself,
                                    // not the page's view model.
                                    ExpanderIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
                                    ExpanderIndicator.BindingContext = FFImage;

                                    NewsImageView.Children.Add(FFImage);
                                    NewsImageView.Children.Add(ExpanderIndicator);
                                }

                                else if (attachement.ContentType.Contains("video"))
                                {
                                    MyButton PlayVideoButton = new MyButton()
                                    {
                                        Style = CustomStyles.CancelButtonStyle,
                                        Margin = new Thickness(10,5,0,5),
                                        WidthRequest = 100,
                                        MinimumWidthRequest = 100,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        Text = "Play Video"
                                    };

                                    // Since C# 5 the foreach variable is fresh per iteration, so
                                    // each button's lambda opens its own attachment's URL; any
                                    // exception from starting navigation is caught and ignored.
                                    PlayVideoButton.Clicked += (sender, e) =>
                                    {
                                        try
                                        {
                                            Application.Current.MainPage.Navigation.PushAsync(new VideoDisplayPage(attachement.URL));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    };
                                    NewsImageView.Children.Add(PlayVideoButton);
                                }
                                else
                                {
                                    // File names longer than 10 characters are cut to 10 plus an
                                    // ellipsis: "quarterly_summary.pdf" becomes "Download
                                    // quarterly_...".
                                    MyButton DownloadLink = new MyButton()
                                    {
                                        Text = "Download " + (attachement.FileName.Length > 10 ? attachement.FileName.Substring(0, 10) +"..." : attachement.FileName),
                                        Style = CustomStyles.DownloadButtonStyle
                                    };

                                    // Device.OpenUri hands the URL to the platform, which opens it
                                    // outside the app rather than downloading it inside this view.
                                    DownloadLink.Clicked += (sender, e) =>
                                    {
                                        Device.OpenUri(new Uri(attachement.URL));
                                    };
                                    NewsImageView.Children.Add(DownloadLink);
                                }
                            }
                        }
                    }
                    else
                        NewsImageView.Children.Add(new NewsMessageView("Dont have Images"));
                }
                else
                    NewsImageView.Children.Add(new NewsMessageView("Dont have Images"));

            }
            catch (Exception)
            {
            }
           
        }

          
          

        /// <summary>
        /// async void because it is an event handler; failures surface only as an alert, never to
        /// the caller.
        /// </summary>
        public async void DeleteNews_Clicked(object sender, EventArgs e)
        {
            try
            {
                RenraRix.Common.DeleteNewsModel delete = new RenraRix.Common.DeleteNewsModel();
                delete.NewsId = NewsDetails.Id;
                delete.RavenId = Settings.CurrentCommunityId;
                delete.UserName = Settings.UserName;

                NewsServices newsService = new NewsServices();

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                // The popup is closed in finally, so it disappears whether DeleteNewsItem returns
                // or throws; a throw then reaches the outer catch and shows the server-busy alert.
                string result;
                try
                {
                    result = await newsService.DeleteNewsItem(delete);
                }
                finally
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }

                // Success is recognized only by the exact, case-sensitive string "Success"; any
                // other result shows the generic error alert and the entry stays in place.
                if (result == "Success")
                {
                    IsUpdated?.Invoke(this, true);
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! something went wrong.", "Cancel");

            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! server is busy.", "Cancel");
            }

        }

        /// <summary>
        /// Toggles the comment list; the count in the "Show" text is read from
        /// ChildCommentList.Children, so it includes comments posted from this view since
        /// construction.
        /// </summary>
        void ShowCommentLabel_Clicked(object sender, EventArgs e)
        {
            ChildCommentList.IsVisible = !ChildCommentList.IsVisible;

            if (ChildCommentList.IsVisible == true)
            {
                ShowCommentButton.Text = "Hide Comments";

            }
            else
            {
                ShowCommentButton.Text = "Show " + ChildCommentList.Children.Count + " Comments";
            }
        }

        /// <summary>
        /// Empty or null entry text never reaches the service and shows a warning instead;
        /// otherwise the comment is saved, and on success a local cell is appended without
        /// reloading the item.
        /// </summary>
        public async void PostButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(PostCommentEntry.Text) == false)
                {
                    SaveCommentInput CommentInput = new SaveCommentInput();
                    CommentInput.Body = PostCommentEntry.Text;
                    CommentInput.CommentNotification = true;
                    // Keeps only what follows the first "/": "communities/42" becomes "42", and a
                    // value with no slash is kept whole because IndexOf returns -1 and the
                    // substring starts at 0.
                    CommentInput.CommunityId = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1); // added because it puts in raven data like posts and this goes to communities so raven Id is wrong
                    CommentInput.NewsItemPostedByUserId = NewsDetails.PostedByUserId;
                    CommentInput.NewsTitle = NewsDetails.Title;
                    CommentInput.UserName = Settings.UserName;
                    CommentInput.NewsItemId = NewsDetails.Id;

                    NewsServices newsService = new NewsServices();

                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    // As with delete, the finally block closes the popup even when SaveCommentNews
                    // throws.
                    bool retValue;
                    try
                    {
                        retValue = await newsService.SaveCommentNews(CommentInput);
                    }
                    finally
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    }

                    if (retValue)
                    {
                        

                        PostCommentEntry.Text = "";

                        // A count of zero means the constructor left the expander row empty, so
                        // the icon and button are added now; this happens only for the first
                        // comment, which prevents adding them twice.
                        if (ChildCommentList.Children.Count == 0)
                        {
                            ShowCommentView.Children.Add(ShowCommentsIconView, 0, 0); // Expander Image
                            ShowCommentView.Children.Add(ShowCommentsButtonView, 2, 0);
                        }

                        // The count is taken before the new cell is added, hence the +1: with 3
                        // existing comments the button reads "Show 4 Comments".
                        int val = ChildCommentList.Children.Count + 1;
                        ShowCommentButton.Text = "Show " + val + " Comments";

                        // The new cell is built from local data, with DateTime.Now as its time and
                        // the user name and first name from Settings, not from a server reply.
                        NewsComment newCommentItem = new NewsComment();
                        newCommentItem.Body = CommentInput.Body;
                        newCommentItem.PostedByUserId = CommentInput.UserName;
                        newCommentItem.PostedByName = Settings.FirstName;
                        newCommentItem.DatePosted = DateTime.Now;

                        ChildCommentList.Children.Add(new ChildCommentCell(newCommentItem));
                    }
                    else
                        await Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! something went wrong.", "Cancel");
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Warning!!", "Please enter comment.", "Cancel");

            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! server is busy.", "Cancel");
            }

        }

        void NewsDetailTGR_Tapped(object sender, EventArgs e)
        {

            // Any exception from the casts or navigation below is caught and ignored, so the tap
            // then does nothing.
            try
            {
                {
                    ((NewsList)((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack[((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count - 1]).reloadList = false;
                    var newsDetailPage = new NewsDetailPage(NewsDetails, isAdmin, CurrentLoggedMemeberId);
                    // When the detail page reports an update, it is popped first and then
                    // IsUpdated is raised, so listeners react only after the feed is visible
                    // again.
                    newsDetailPage.IsUpdated += async (s, updated) =>
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                        IsUpdated?.Invoke(this, true);
                    };
                    Application.Current.MainPage.Navigation.PushAsync(newsDetailPage);
                }
            }
            catch (Exception)
            {
            }

        }
    }

    
}
