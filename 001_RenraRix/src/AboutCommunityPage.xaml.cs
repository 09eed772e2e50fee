/*
 * Shows the about details of one community and lets the user join it, leave it, or see that a join
 * request is pending. The constructor builds a header, a scrolling body and a footer. The body
 * holds an about section, four icon-and-text rows and a grid for the action button. Each time the
 * page appears, getDetails works out the community id, fetches the details behind a loading popup,
 * and then shows each section only when its text is non-empty. It also rebuilds the action grid
 * from the membership flags. About text longer than 500 characters is cut, and the full text is
 * kept on the label so a tap can open it on its own page.
 */
using System;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using RenraRix.ViewModels.Community;

namespace RenraRix
{
    public class AboutCommunityPage : CustomContentPage
    {
        /// <summary>
        /// One loading popup instance, used both while the details load and while a leave request
        /// runs.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// The header title is read from Settings when the page is built, so it does not follow the
        /// id that getDetails resolves later.
        /// </summary>
        private HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, Settings.CurrentCommunityName);
        private readonly FooterView MyFooterView = new FooterView { VerticalOptions=LayoutOptions.EndAndExpand };
        private readonly HeaderWithLableView LabelHeaderView = new HeaderWithLableView();

        /// <summary>
        /// Empty means "resolve on first load". Once getDetails fills it, later appearances and the
        /// join handler reuse the same id.
        /// </summary>
        string communityId;

        /// <summary>
        /// When true, the leave button is built hidden, so members reaching this page from the
        /// community list see no leave action.
        /// </summary>
        bool IsFromCommunityList;
        /// <summary>
        /// Every parameter is optional. An explicit _communityId wins over _sharedItem's host
        /// community, which wins over the id in Settings. communityName is accepted but not read
        /// here.
        /// </summary>
        public AboutCommunityPage(bool IsFromCommunityList = false, SharedActivityListItem _sharedItem = null, string communityName = "", string _communityId = "", bool displayFooter = true)
        {
            this.IsFromCommunityList = IsFromCommunityList;
            this.communityId = _communityId;
            this.SharedItem = _sharedItem;
            // The footer stays in the layout either way; only its visibility changes.
            MyFooterView.IsVisible = displayFooter;

            // The handler is attached once here, and the recognizer is then added to the about
            // label further down.
            tgrReadMore.Tapped += TgrReadMore_Tapped;

            MyLabel aboutLabel = new MyLabel()
            {
                Style = CustomStyles.AppNavBoldLabelStyle,
                Text = CustomStrings.AboutLabelText
            };
            // The label renders its text as HTML and shows at most five lines, whatever getDetails
            // later puts in it.
            lblAboutDetail = new LabelHtml.Forms.Plugin.Abstractions.HtmlLabel()
            {
                Style = CustomStyles.AppNavMyLabelStyle,
                MaxLines = 5,
                
            };

            var stkDetail = new StackLayout
            {
                Children =
                {
                    lblAboutDetail,
                },
            };
            // Tapping the about text goes through TgrReadMore_Tapped, which only navigates when
            // getDetails has stored the full text in ClassId.
            lblAboutDetail.GestureRecognizers.Add(tgrReadMore);
            
            // Starts hidden; getDetails shows it only when the fetched AboutText is non-empty.
            stkAbout = new StackLayout()
            {
                Padding = new Thickness(0, 0, 0, 10),
                Children =
                {
                    aboutLabel,
                    stkDetail,
                },
                VerticalOptions=LayoutOptions.StartAndExpand,
                IsVisible = false
            };


            MyImage locationImage = new MyImage()
            {
                Source = CustomImages.LocationPinBrownIconImageSource,
                TintColor = Color.Black,
                Aspect = Aspect.AspectFit
            };

            MyImage linkedToOrganisationImage = new MyImage()
            {
                Source = CustomImages.linktoorganisationImgSource,
                Aspect = Aspect.AspectFit,
                TintColor = Color.Black
            };
            MyImage privateImage = new MyImage()
            {
                Source = CustomImages.privateImgSource,
                Aspect = Aspect.AspectFit,
                TintColor = Color.Black
            };
            MyImage historyImage = new MyImage()
            {
                Source = CustomImages.historyImgSource,
                Aspect = Aspect.AspectFit,
                TintColor = Color.Black
            };
            // The arrow appears only in the organization row, in its narrow third column, beside
            // the organization name.
            Image arrowImage = new Image() { Source = "right_arrow.png", HeightRequest = 10, WidthRequest = 10 }; ;

            // Each detail grid uses column 0 for the icon, row 0 of column 1 for the bold title,
            // and row 1 of column 1 for the fetched value.
            LinkedToOrganizationView.Children.Add(linkedToOrganisationImage, 0, 0);
            LinkedToOrganizationView.Children.Add(LinkedToOrganization_PlaceholderLabel, 1, 0);
            LinkedToOrganizationView.Children.Add(LinkedToOrganizationLabel, 1, 1);
            LinkedToOrganizationView.Children.Add(arrowImage, 2, 1);

            var orgTapGestureRecognizer = new TapGestureRecognizer();
            // CGPM is read at tap time, so the latest fetch decides the target. A failed fetch can
            // leave it null, hence the check.
            orgTapGestureRecognizer.Tapped += async (s, e) =>
            {
                if (CGPM != null)
                    await MethodExtensions.OpenCommunityDetailPage(CGPM.NetworkId); 
            };
            LinkedToOrganizationView.GestureRecognizers.Add(orgTapGestureRecognizer);

            LocationView.Children.Add(locationImage, 0, 0);
            LocationView.Children.Add(Location_PlaceholderLabel, 1, 0);
            LocationView.Children.Add(LocationLabel, 1, 1);

            PrivateView.Children.Add(privateImage, 0, 0);
            PrivateView.Children.Add(Private_PlaceholderLabel, 1, 0);
            PrivateView.Children.Add(PrivateLabel, 1, 1);

            HistoryView.Children.Add(historyImage, 0, 0);
            HistoryView.Children.Add(History_PlaceholderLabel, 1, 0);
            HistoryView.Children.Add(HistoryLabel, 1, 1);

            // Visibility is fixed here from the Settings follower flag and IsFromCommunityList.
            // getDetails only decides whether the button is placed in the grid, so a hidden button
            // stays hidden even for members.
            LeaveCommunityButton = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                BackgroundColor = CustomColors.LightRedColorHex,
                BorderColor = CustomColors.LightRedColorHex,
                Text = "Leave community",
                IsVisible = !Settings.IsCommunityFollower && !IsFromCommunityList,
                WidthRequest = CustomStyles.SaveButtonWidth,
                MinimumWidthRequest = CustomStyles.SaveButtonWidth
            };
            LeaveCommunityButton.Clicked += LeaveCommunityButton_Clicked;

            JoinCommunityButton = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                BackgroundColor = CustomColors.LightRedColorHex,
                BorderColor = CustomColors.LightRedColorHex,
                Text = "Join",
                WidthRequest = CustomStyles.SaveButtonWidth,
                MinimumWidthRequest = CustomStyles.SaveButtonWidth,
                FontSize = CustomFonts.H2
            };
            // Shown instead of Join when the fetched details mark the user as a pending requester.
            // Tapping it only shows an information alert.
            btnAwaitingResponse = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                BackgroundColor = CustomColors.LightRedColorHex,
                BorderColor = CustomColors.LightRedColorHex,
                Text = "Awaiting Approval",
                WidthRequest = CustomStyles.SaveButtonWidth,
                MinimumWidthRequest = CustomStyles.SaveButtonWidth,
            };

            JoinCommunityButton.Clicked += JoinCommunityButton_Clicked;
            btnAwaitingResponse.Clicked += BtnAwaitingResponse_Clicked;
            // Only the middle scroll area scrolls; the header and footer stay fixed above and
            // below it. The scroll body order sets the order of the sections on screen.
            PageContent = new StackLayout()
            {
                Children =
                {
                    MyHeader,
                    new ScrollView()
                    {
                        Content = new StackLayout()
                        {
                            Children = {stkAbout, LinkedToOrganizationView, LocationView, PrivateView, HistoryView, CommunityActionButtonGridView },
                            Spacing = 7,
                            Padding = 20,
                            HorizontalOptions = LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand
                        },
                        BackgroundColor = Color.Transparent,
                    },
                    MyFooterView
                },
                Spacing = 0,
                Padding = 0,
                BackgroundColor=Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand
            };
            UpdateContent();
        }


        /// <summary>
        /// The details are fetched again on every appearance, so coming back from another page
        /// refreshes the text and the membership state.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            getDetails();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
        /// <summary>
        /// The sender is the about HtmlLabel. ClassId is set only when getDetails truncated the
        /// text, so taps on short text do nothing.
        /// </summary>
        private void TgrReadMore_Tapped(object sender, EventArgs e)
        {
            try
            {
                var lblDescription = sender as Label;
                if (!string.IsNullOrEmpty(lblDescription.ClassId))
                {
                    // The full, untruncated text goes to the HTML page. The push is not awaited.
                    Application.Current.MainPage.Navigation.PushAsync(new AboutCommunityHTMLPage(lblDescription.ClassId));
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        /// <summary>
        /// Runs as async void from OnAppearing. Every exception is caught here and replaced by a
        /// generic error message, so nothing escapes to the caller.
        /// </summary>
        public async void getDetails()
        {
            try
            {
                string communityID = "";
                if (communityId.IsNotNullOrEmpty())
                {
                    communityID = communityId;
                }
                else
                {
                    // The Settings id is cut after its first "/"; for example "coll/42" gives
                    // IndexOf 4 and Substring(5) = "42". With no "/", IndexOf is -1, so the whole
                    // id is kept.
                    communityID = SharedItem == null ? Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1) : SharedItem.HostCommunityId;
                    // Caching the resolved id means later appearances skip this branch, and Join
                    // uses the same id.
                    communityId = communityID;
                }

                var input = new BaseCommunityInput()
                {
                    Username = Settings.UserName,
                    Id = communityID
                };
                // The popup is closed in finally, so it disappears even when the service throws;
                // the exception then reaches the outer catch.
                ShowPopup(ProgressLoadingView);
                try
                {
                    CGPM = await CS.GetNewCommunityAboutDetails(input);
                }
                finally
                {
                    ClosePopup();
                }
                // A null result leaves every section and the action grid as the previous load left
                // them, and only the error message is shown.
                if (CGPM != null)
                {
                    
                    // Both collections are cleared first because this runs on every appearance;
                    // otherwise columns and buttons from earlier loads would pile up.
                    CommunityActionButtonGridView.ColumnDefinitions.Clear();
                    CommunityActionButtonGridView.Children.Clear();
                    // Membership is checked before the pending request, so a user flagged as both
                    // sees the leave button.
                    if(CGPM.IsUserMember)
                    {
                        CommunityActionButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        CommunityActionButtonGridView.Children.Add(LeaveCommunityButton, 0, 0);
                    }
                    else if(CGPM.IsUserRequester)
                    {
                        CommunityActionButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        CommunityActionButtonGridView.Children.Add(btnAwaitingResponse, 0, 0);

                    }
                    else
                    {
                        // Three equal star columns with Join in column 1 put the button in the
                        // middle third of the row.
                        CommunityActionButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        CommunityActionButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        CommunityActionButtonGridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        CommunityActionButtonGridView.Children.Add(JoinCommunityButton, 1, 0);

                    }
                    // Each section follows the same rule: hidden when the fetched text is null or
                    // empty, otherwise shown with that text.
                    if (string.IsNullOrEmpty(CGPM.AboutText))
                    {
                        stkAbout.IsVisible = false;
                    }
                    else
                    {
                        stkAbout.IsVisible = true;
                        lblAboutDetail.Text = CGPM.AboutText;

                        string add = string.Empty;
                        add = lblAboutDetail.Text;
                        string actionString = "";
                        // The length counts raw characters, HTML markup included. For example, a
                        // 620-character text keeps its first 500 characters plus " ...Read More",
                        // and ClassId holds all 620 for the full page. Text of 500 characters or
                        // fewer is shown whole.
                        if (add.Length > 500)
                        {
                            add = add.Substring(0, 500);
                            actionString = "...Read More";
                            lblAboutDetail.ClassId = lblAboutDetail.Text;
                            lblAboutDetail.Text = add + " " + actionString;
                        }
                    }
                    // Hiding the whole grid also hides its tap recognizer, so the organization
                    // link cannot be tapped when there is no organization text.
                    if (string.IsNullOrEmpty(CGPM.LinkedToOrganisationText))
                    {
                        LinkedToOrganizationView.IsVisible = false;
                    }
                    else
                    {
                        LinkedToOrganizationView.IsVisible = true;
                        LinkedToOrganizationLabel.Text = CGPM.LinkedToOrganisationText;
                    }

                    if (string.IsNullOrEmpty(CGPM.LocationText))
                    {
                        LocationView.IsVisible = false;
                    }
                    else
                    {
                        LocationView.IsVisible = true;
                        LocationLabel.Text = CGPM.LocationText;
                    }
                    
                    
                    if (string.IsNullOrEmpty(CGPM.PrivateText))
                    {
                        PrivateView.IsVisible = false;
                    }
                    else
                    {
                        PrivateView.IsVisible = true;
                        PrivateLabel.Text = CGPM.PrivateText;
                    }
                    
                    if (string.IsNullOrEmpty(CGPM.HistoryText))
                    {
                        HistoryView.IsVisible = false;
                    }
                    else
                    {
                        HistoryView.IsVisible = true;
                        HistoryLabel.Text = CGPM.HistoryText;
                    }
                }
                else
                {
                    // The arguments are passed as null, so the message shown is whatever
                    // ErrorMessage uses by default.
                    await MethodExtensions.ErrorMessage(null, null);

                }
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }


        private StackLayout stkAbout;

        /// <summary>
        /// Three columns: 20-unit icon, star-sized text, and a 10-unit column for the arrow. Both
        /// rows size to their content.
        /// </summary>
        private readonly Grid LinkedToOrganizationView = new Grid
        {
            ColumnDefinitions =
                            {
                             new ColumnDefinition { Width = new GridLength(20,GridUnitType.Absolute) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(10,GridUnitType.Absolute) },
                            },
            RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
            ColumnSpacing = 10,
            RowSpacing = 0,
            IsVisible = false
        };

        private readonly MyLabel LinkedToOrganization_PlaceholderLabel = new MyLabel()
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = CustomStrings.LinkedToOrganisationTxt
        };


        private readonly MyLabel LinkedToOrganizationLabel = new MyLabel
        {
            Style = CustomStyles.AppNavMyLabelStyle
        };

        /// <summary>
        /// Same icon-and-text layout as the organization row, with an 18-unit icon column and no
        /// arrow column.
        /// </summary>
        private readonly Grid LocationView = new Grid
        {
            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(18, GridUnitType.Absolute) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            },
            RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
            ColumnSpacing = 10,
            RowSpacing = 0,
            IsVisible = false
        };

        private readonly MyLabel Location_PlaceholderLabel = new MyLabel()
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = CustomStrings.Location_Placeholder
        };


        private readonly MyLabel LocationLabel = new MyLabel
        {
            Style = CustomStyles.AppNavMyLabelStyle
        };

        /// <summary>
        /// Same two-row layout, with a 15-unit icon column.
        /// </summary>
        private readonly Grid PrivateView = new Grid
        {
            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(15,GridUnitType.Absolute) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            },
            RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
            ColumnSpacing = 10,
            RowSpacing = 0,
            IsVisible = false
        };

        private readonly MyLabel Private_PlaceholderLabel = new MyLabel()
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = CustomStrings.PrivateTxt
        };


        private readonly MyLabel PrivateLabel = new MyLabel
        {
            Style = CustomStyles.AppNavMyLabelStyle,
        };

        /// <summary>
        /// Same two-row layout, with a 20-unit icon column.
        /// </summary>
        private readonly Grid HistoryView = new Grid
        {
            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(20,GridUnitType.Absolute) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                            },
            RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
            ColumnSpacing = 10,
            RowSpacing = 0,
            IsVisible = false
        };

        private readonly MyLabel History_PlaceholderLabel = new MyLabel()
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = CustomStrings.HistoryTxt
        };


        private readonly MyLabel HistoryLabel = new MyLabel
        {
            Style = CustomStyles.AppNavMyLabelStyle
        };

        /// <summary>
        /// Assigned once in the constructor, where its style, line limit and tap recognizer are
        /// set. getDetails changes its Text and ClassId.
        /// </summary>
        private readonly LabelHtml.Forms.Plugin.Abstractions.HtmlLabel lblAboutDetail;
        private readonly TapGestureRecognizer tgrReadMore = new TapGestureRecognizer();
        /// <summary>
        /// Starts as an empty instance and is replaced by each fetch result, which may be null. The
        /// organization tap reads it at tap time.
        /// </summary>
        CommunityAboutDetails CGPM = new CommunityAboutDetails();
        CommunityServices CS = new CommunityServices();
        SharedActivityListItem SharedItem;
        /// <summary>
        /// Its columns and children are rebuilt by getDetails on every load, so no columns are
        /// declared here.
        /// </summary>
        private readonly Grid CommunityActionButtonGridView = new Grid
        {
            Padding = 10,
            ColumnSpacing = 10
        };
        private MyButton LeaveCommunityButton;
        private MyButton JoinCommunityButton;
        private MyButton btnAwaitingResponse;

        private async void JoinCommunityButton_Clicked(object sender, EventArgs e)
        {
            // Joining uses the displayed community's id, falling back to the Settings community id.
            await CommunityDetailPageViewModel.JoinCommunity(communityId.IsNotNullOrEmpty() ? communityId : Settings.CurrentCommunityIdWithoutCollection);
        }
        /// <summary>
        /// The alert is not awaited. It has only an OK button, so its result is not needed.
        /// </summary>
        void BtnAwaitingResponse_Clicked(object sender, EventArgs e)
        {
            try
            {
                this.DisplayAlert("Information", LinkedAccountPage.AwaitingApprovalMessage, "OK");
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        private async void LeaveCommunityButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The dialogs and popup are shown on the page currently on top of the navigation
                // stack. That requires MainPage to be a NavigationPage whose current page is a
                // CustomContentPage. Any exception here, including one from these casts, ends in
                // the catch with a generic error message.
                if (await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Alert", "Are you sure you want to leave this community?", "YES", "NO"))
                {
                    // Stays empty unless the service returns; if the service throws, the finally
                    // closes the popup and the outer catch shows the error.
                    string successStr = "";
                    CommunityServices _communityService = new CommunityServices();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
                    try
                    {
                        // Unlike Join, leaving always uses the current community id and slug from
                        // Settings, not the communityId field.
                        successStr = await _communityService.LeaveCommunity(Settings.CurrentCommunityIdWithoutCollection, Settings.CurrentCommunitySlug, Settings.UserName);
                    }
                    finally
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    }

                    // The comparison ignores case, so "Success" also counts. Any other returned
                    // string is shown to the user as the message. A null result throws here and
                    // ends in the catch.
                    if (successStr.ToLower().Equals("success"))
                    {
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", CustomStrings.CommunityLeaveMessage, "OK");

                        // This runs only after the user has dismissed the confirmation alert.
                        MethodExtensions.OpenNetworkCommunityHome(true, "");
                    }
                    else
                    {
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", successStr, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        private async void OrganizationView_Tapped(object sender, EventArgs e)
        {
            await MethodExtensions.OpenCommunityDetailPage(CGPM.NetworkId);
        }
    }
}
