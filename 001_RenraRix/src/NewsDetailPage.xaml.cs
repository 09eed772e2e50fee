/*
 * Builds a screen for one news item from the NewsModel handed to the constructor and from shared
 * Settings. The screen shows the title with an optional delete button, the author and date, an
 * HTML body in a web view, the attachments, a comment entry and a comment list that can be shown
 * or hidden. The constructor assembles the whole layout once and then calls UpdateContent. The
 * delete and post handlers both show the same loading popup on the NavigationPage's current page,
 * call NewsServices, and close the popup in a finally block. A successful delete is reported
 * through IsUpdated, and a posted comment is added locally as a new cell without reloading the
 * item.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.WebViewRenderer;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class NewsDetailPage : CustomContentPage
    {
        /// <summary>
        /// One popup instance shared by both handlers; it is shown on and closed from whatever page
        /// is current on the main NavigationPage, not necessarily this one.
        /// </summary>
        ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Raised with true only after DeleteNewsItem returns "Success"; the page does not close
        /// itself, so the subscriber decides what happens next.
        /// </summary>
        public event EventHandler<bool> IsUpdated;
        /// <summary>
        /// Stays fixed above the scroll area because it is placed in PageContent, outside the
        /// ScrollView.
        /// </summary>
        readonly HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
        /// <summary>
        /// Sits first inside the scrolled StackLayout, so this label scrolls away with the body,
        /// unlike MyHeader.
        /// </summary>
        HeaderWithLableView headerview = new HeaderWithLableView();
        public bool isAdmin { get; set; }
        public string CurrentLoggedMemeberId { get; set; }
        readonly FooterView MyFooter = new FooterView();
        /// <summary>
        /// Assigned once in the constructor and read later by ShowImage, DeleteNews_Clicked and
        /// PostButton_Clicked.
        /// </summary>
        NewsModel NewsDetails { get; set; }

        /// <summary>
        /// PostButton_Clicked reads this text and clears it after a successful save.
        /// </summary>
        MyEntry PostCommentEntry = new MyEntry() { Placeholder = "Post a new comment" };
        /// <summary>
        /// Starts hidden. Its child count also serves as the comment count in the button texts of
        /// ShowCommentLabel_Clicked and PostButton_Clicked.
        /// </summary>
        StackLayout ChildCommentList = new StackLayout() { Padding = 0, IsVisible = false, Spacing = 0 };
        /// <summary>
        /// Receives the attachment views built by ShowImage; it sits between the body spacer and
        /// the comment entry.
        /// </summary>
        StackLayout NewsImageView = new StackLayout() { Padding = 0, Spacing = 0 };
        /// <summary>
        /// Its text holds either "Show N Comments" or "Hide Comments"; the click handler is
        /// attached in the constructor.
        /// </summary>
        MyButton ShowCommentButton = new MyButton() { Style = CustomStyles.CancelButtonStyle };
        /// <summary>
        /// Stays empty until at least one comment exists; then the icon goes in column 0 and the
        /// button in column 2, and the 5 and 10 unit columns form the indent.
        /// </summary>
        Grid ShowCommentView = new Grid()
        {
            ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(5,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute)},
                        },
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = 0,
        };
        BoxView ShowCommentsIconView = new BoxView() { Style = CustomStyles.FormsAutoHeightIconViewStyle };
        StackLayout ShowCommentsButtonView = new StackLayout()
        {
            Spacing = 0,
            Padding = new Thickness(0, 10, 0, 10)
        };
        /// <summary>
        /// Shows the news body as HTML; scrolling is allowed inside the web view itself.
        /// </summary>
        ExtendedWebView browser = new ExtendedWebView()
        {
            AllowScrolling = true,

        };
        CustomHtmlWebViewSource htmlSource = new CustomHtmlWebViewSource();

        /// <summary>
        /// Stores the arguments first, because the delete-button check and every later section read
        /// these fields.
        /// </summary>
        public NewsDetailPage(NewsModel _NewsDetails, bool _isAdmin, string _CurrentLoggedMemeberId)
        {
            NewsDetails = _NewsDetails;
            isAdmin = _isAdmin;
            CurrentLoggedMemeberId = _CurrentLoggedMemeberId;
            // Example: community "Parents" and title "Trip" give "Parents - Trip".
            this.headerview.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + NewsDetails.Title;

            #region  NewsTitle View
            MyLabel NewsHeader = new MyLabel() { Text = NewsDetails.Title, Style = CustomStyles.MyHeaderLabelStyle };
            MyButton deleteNewsButton = new MyButton() { Text = "Delete", Style = CustomStyles.DeleteButtonStyle };
            // The delete button works only for the member who posted the item or for an admin;
            // anyone else gets a hidden button with no handler attached.
            if (CurrentLoggedMemeberId == NewsDetails.PostedByUserId || isAdmin == true)
                deleteNewsButton.Clicked += DeleteNews_Clicked;
            else
                deleteNewsButton.IsVisible = false;
            MyLabelWithUnderLine PostedByUser = new MyLabelWithUnderLine() { Text = NewsDetails.PostedByUsername, Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            Grid ViewUserBottomView = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(20,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                        },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 0,
            };
            // Tapping anywhere on the icon-and-name row opens details for the poster's user id.
            var UserTap = new TapGestureRecognizer();
            UserTap.Tapped += (sender, e) =>
            {
                new MemberDetailSubView().LoadDetail(NewsDetails.PostedByUserId);
            };
            ViewUserBottomView.GestureRecognizers.Add(UserTap);

            // The tint comes from the theme colour setting, with the green hex value passed as the
            // second argument.
            MyImage UserImageView = new MyImage() { Source = CustomImages.UserBrownIconImageSource, TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex) };
            ViewUserBottomView.Children.Add(UserImageView, 0, 0);
            ViewUserBottomView.Children.Add(PostedByUser, 1, 0);

            // The format gives a 12-hour time with no year, for example "05 Mar 02:30 PM".
            MyLabel NewsPostedDate = new MyLabel() { Text = NewsDetails.CreatedDate.ToString("dd MMM hh:mm tt"), FontAttributes = FontAttributes.Italic, Style = CustomStyles.MyLabelItalicAndEndStyle };
            Grid ViewNameDateBottomView = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(CustomStyles.PostedByDateTimeLabel,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) },
                        },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 10, 0),
            };
            // The author row takes the star column, and the date takes the fixed width from
            // PostedByDateTimeLabel.
            ViewNameDateBottomView.Children.Add(ViewUserBottomView, 0, 0);
            ViewNameDateBottomView.Children.Add(NewsPostedDate, 1, 0);

            BoxView DeleteSeperator = new BoxView() { Style = CustomStyles.FormsAutoHeightIconViewStyle };
            Grid innerGrid = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(70,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) },
                        },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(10, 10, 10, 0),
            };
            // The title takes the star column, and the delete button gets a fixed 70 units.
            innerGrid.Children.Add(NewsHeader, 0, 0);
            innerGrid.Children.Add(deleteNewsButton, 1, 0);

            #endregion

            #region Message Body
            // Starting size for the web view before it renders its content.
            browser.WidthRequest = 100; //arbitrary size for webview rendering
            browser.HeightRequest = 100;
            // A body containing CRLF is passed through as HTML unchanged. Otherwise each LF
            // becomes a break tag, so "a\nb" renders as "a<br>b". Body must not be null here.
            if (NewsDetails.Body.Contains("\r\n"))
            {
                htmlSource.Html = NewsDetails.Body;
            }
            else
            {
                string test = NewsDetails.Body.Replace("\n", "<br>");
                htmlSource.Html = test;
            }
            browser.Source = htmlSource;
            StackLayout NewsHtmlBody = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Children =
                        {
                            browser
                        }
            };
            // This grid gets no children; it only adds vertical space, which grows when
            // attachments exist.
            Grid NewsBodyField = new Grid
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(5,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute), },
                        },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,
            };
            BoxView TitleSeperator = new BoxView() { Style = CustomStyles.FormsAutoHeightIconViewStyle };
            #endregion
            // Attachments are rendered only when the list has at least one entry; otherwise
            // NewsImageView stays empty.
            if (NewsDetails != null && NewsDetails.Attachments != null && NewsDetails.Attachments.Count > 0)
            {
                // Adds 15 units of top space between the body and the attachment area.
                NewsBodyField.Padding = new Thickness(0, 15, 0, 0);
                ShowImage();
            }

            #region Post Comment Button
            MyButton PostCommentButton = new MyButton() { Text = CustomStrings.News_PostButton, Style = CustomStyles.PostButtonStyle };
            PostCommentButton.Clicked += PostButton_Clicked;

            Grid PostCommentGrid = new Grid()
            {
                ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(CustomStyles.PostButtonWidth,GridUnitType.Absolute) },
                        },
                ColumnSpacing = 5,
                RowSpacing = 0,
                Padding = 0,
            };
            // The entry takes the remaining width, and the Post button gets the fixed width from
            // PostButtonWidth.
            PostCommentGrid.Children.Add(PostCommentEntry, 0, 0);
            PostCommentGrid.Children.Add(PostCommentButton, 1, 0);

            ContentView PostCommentButtonView = new ContentView()
            {
                Content = new StackLayout
                {
                    Children =
                            {
                                    PostCommentGrid
                            },
                    Spacing = 0,
                    Padding = 5,
                },
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex
            };
            #endregion

            #region Child Comments

            // Holds only the comment entry box, indented 12 units on the left with 10 units below.
            Grid viewCommentLine = new Grid()
            {
                Children =
                    {
                             PostCommentButtonView,
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) },
                    },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(12, 0, 0, 10),
            };

            ChildCommentList.Children.Clear();
            if (NewsDetails != null && NewsDetails.Comments != null && NewsDetails.Comments.Count > 0)
            {
                // Adds one ChildCommentCell per comment, in the order of the model's list.
                for (var i = 0; i < NewsDetails.Comments.Count; i++)
                {
                    ChildCommentList.Children.Add(new ChildCommentCell(NewsDetails.Comments[i]));
                }
            }

            // The handler is always attached, but the button is only visible inside
            // ShowCommentView once comments exist, either here or after the first successful post.
            ShowCommentButton.Clicked += ShowCommentLabel_Clicked;
            ShowCommentsButtonView.Children.Add(ShowCommentButton);

            if (NewsDetails != null && NewsDetails.Comments != null && NewsDetails.Comments.Count > 0)
            {
                ShowCommentView.Children.Add(ShowCommentsIconView, 0, 0);
                ShowCommentView.Children.Add(ShowCommentsButtonView, 2, 0);
                // Example: three comments give "Show 3 Comments".
                ShowCommentButton.Text = "Show " + NewsDetails.Comments.Count.ToString() + " Comments";
            }

            #endregion

            // The order of these children sets the top-to-bottom order of the scrolled content.
            ScrollView LoadDetailView = new ScrollView
            {
                Content = new StackLayout()
                {
                    Children = { this.headerview,innerGrid,ViewNameDateBottomView,NewsHtmlBody,NewsBodyField,NewsImageView,viewCommentLine,ShowCommentView,ChildCommentList },
                    BackgroundColor = Color.White,
                    Spacing = 0,
                }
            };
            ContentView scrollContent = new ContentView()
            {
                Content = LoadDetailView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // The header and footer frame the scroll area, so only the middle part scrolls.
            PageContent = new StackLayout()
            {
                Children = { MyHeader,scrollContent, MyFooter },
                Spacing = 0
            };
            // Called after PageContent is assigned, so it works with the finished layout.
            this.UpdateContent();
        }

        /// <summary>
        /// Rebuilds NewsImageView from scratch. Attachments with an empty URL are skipped. A
        /// ContentType containing "image" gives a cached image plus a loading spinner, "video"
        /// gives a button that opens VideoDisplayPage, and anything else gives a download button.
        /// An exception stops the loop and is swallowed, so the views added before it remain.
        /// </summary>
        private void ShowImage()
        {
            try
            {
                NewsImageView.Children.Clear();
                if (NewsDetails.Attachments != null)
                {
                    if (NewsDetails.Attachments.Count > 0)
                    {
                        foreach (var attachement in NewsDetails.Attachments)
                        {
                            if (!string.IsNullOrEmpty(attachement.URL))
                            {                                
                                if (attachement.ContentType.Contains("image"))
                                {
                                    // Images are downsampled to the view size, cached for 30 days,
                                    // and retried up to 3 times with 500 ms between attempts.
                                    FFImageLoading.Forms.CachedImage newImage = new FFImageLoading.Forms.CachedImage
                                    {
                                        HeightRequest = 150,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        DownsampleToViewSize = true,
                                        Aspect = Aspect.AspectFit,

                                        CacheDuration = TimeSpan.FromDays(30),
                                        RetryCount = 3,
                                        RetryDelay = 500,
                                        TransformPlaceholders = true,
                                        Source = ImageSource.FromUri(new Uri(attachement.URL)),
                                    };
                                    Xamarin.Forms.ActivityIndicator activityIndicator = new Xamarin.Forms.ActivityIndicator { Color = new Color(0.5) };
                                    // The spinner's binding context is the image itself, so it
                                    // runs while that image's IsLoading is true.
                                    activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
                                    activityIndicator.BindingContext = newImage;

                                    NewsImageView.Children.Add(newImage);
                                    NewsImageView.Children.Add(activityIndicator);
                                }
                                else if (attachement.ContentType.Contains("video"))
                                {
                                    MyButton VideoButton = new MyButton()
                                    {
                                        Style = CustomStyles.CancelButtonStyle,
                                        Margin = new Thickness(10, 5, 0, 5),
                                        WidthRequest = 100,
                                        MinimumWidthRequest = 100,
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        Text = "Play Video"
                                    };
                                    // Each button's lambda captures its own loop attachment, so
                                    // every button plays its own URL; navigation errors are
                                    // swallowed.
                                    VideoButton.Clicked += (sender, e) =>
                                    {
                                        try
                                        {
                                            Application.Current.MainPage.Navigation.PushAsync(new VideoDisplayPage(attachement.URL));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    };
                                    NewsImageView.Children.Add(VideoButton);
                                }
                                else
                                {
                                    // Names longer than 10 characters are cut, so
                                    // "annual_report.pdf" becomes "Download annual_rep...";
                                    // shorter names appear whole.
                                    MyButton DownloadButton = new MyButton() { Text = "Download " + (attachement.FileName.Length > 10 ? attachement.FileName.Substring(0, 10) + "..." : attachement.FileName), Style = CustomStyles.DownloadButtonStyle };
                                    DownloadButton.Clicked += (sender, e) =>
                                    {
                                        // Hands the URL to the platform to open outside the app.
                                        Device.OpenUri(new Uri(attachement.URL));
                                    };
                                    NewsImageView.Children.Add(DownloadButton);
                                }
                            }
                        }
                    }
                    else
                    {
                        NewsImageView.Children.Add(new NewsMessageView("Dont have Images"));
                    }
                }
                else
                {
                    NewsImageView.Children.Add(new NewsMessageView("Dont have Images"));
                }
            }
            catch (Exception)
            {
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page leaves the screen.
            GC.Collect();
        }
        /// <summary>
        /// Sends the news id, the current community id and the user name to DeleteNewsItem. Only
        /// the exact string "Success" raises IsUpdated. Any other result shows an alert, and any
        /// exception shows a "server is busy" alert that is not awaited.
        /// </summary>
        public async void DeleteNews_Clicked(object sender, EventArgs e)
        {
            try
            {
                DeleteNewsModel deleteNews = new DeleteNewsModel();
                deleteNews.NewsId = NewsDetails.Id;
                deleteNews.RavenId = Settings.CurrentCommunityId;
                deleteNews.UserName = Settings.UserName;
                var obj = new NewsServices();
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
                string result;
                try
                {
                    result = await obj.DeleteNewsItem(deleteNews);
                }
                finally
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                if (result == "Success")
                {
                    IsUpdated?.Invoke(this, true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! something went wrong.", "Cancel");
                }
            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! server is busy.", "Cancel");
            }
        }
        /// <summary>
        /// Flips the list's visibility. When hiding, the text is rebuilt from the current cell
        /// count, which includes comments added locally by PostButton_Clicked.
        /// </summary>
        private void ShowCommentLabel_Clicked(object sender, EventArgs e)
        {
            ChildCommentList.IsVisible = !ChildCommentList.IsVisible;
            if (ChildCommentList.IsVisible)
            {
                ShowCommentButton.Text = "Hide Comments";
            }
            else
            {
                ShowCommentButton.Text = "Show " + ChildCommentList.Children.Count.ToString() + " Comments";
            }
        }
        /// <summary>
        /// Saves a comment through SaveCommentNews and, on a true result, adds it to the list
        /// locally. Null or empty text only shows a warning and makes no call.
        /// </summary>
        public async void PostButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(PostCommentEntry.Text))
                {
                    SaveCommentInput CommentInput = new SaveCommentInput();
                    CommentInput.Body = PostCommentEntry.Text;
                    CommentInput.CommentNotification = true;
                    // Keeps the part after the first "/", so "communities/42" becomes "42". With
                    // no slash, IndexOf returns -1, so the start index is 0 and the whole id is
                    // kept.
                    CommentInput.CommunityId = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                    CommentInput.NewsItemPostedByUserId = NewsDetails.PostedByUserId;
                    CommentInput.NewsTitle = NewsDetails.Title;
                    CommentInput.UserName = Settings.UserName;
                    CommentInput.NewsItemId = NewsDetails.Id;

                    var obj = new NewsServices();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
                    bool result;
                    try
                    {
                        result = await obj.SaveCommentNews(CommentInput);
                    }
                    finally
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    }
                    if (result)
                    {
                        PostCommentEntry.Text = "";
                        // When the list is empty, the show/hide controls were never added in the
                        // constructor, so the first successful post adds them now.
                        if (ChildCommentList.Children.Count == 0)
                        {
                            ShowCommentView.Children.Add(ShowCommentsIconView, 0, 0);
                            ShowCommentView.Children.Add(ShowCommentsButtonView, 2, 0);
                        }
                        // The count is taken before the new cell is added, hence the +1; two
                        // existing comments give "Show 3 Comments".
                        var TotalComments = ChildCommentList.Children.Count + 1;
                        ShowCommentButton.Text = "Show " + TotalComments.ToString() + " Comments";
                        var comment = new NewsComment();
                        comment.Body = CommentInput.Body;
                        // The locally built comment stores the user name in PostedByUserId, uses
                        // the first name for display, and takes its date from the device clock.
                        comment.PostedByUserId = CommentInput.UserName;
                        comment.PostedByName = Settings.FirstName;
                        comment.DatePosted = DateTime.Now;
                        // The list's visibility is left as it is, so while hidden the new cell
                        // appears only after the toggle.
                        ChildCommentList.Children.Add(new ChildCommentCell(comment));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! something went wrong.", "Cancel");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Warning!!", "Please enter comment.", "Cancel");
                }
            }
            catch (Exception)
            {
                // Any exception, including ones from building the input, ends here with an alert
                // that is not awaited.
                Application.Current.MainPage.DisplayAlert("Error!!", "Sorry!! server is busy.", "Cancel");
            }
        }
    }
}
