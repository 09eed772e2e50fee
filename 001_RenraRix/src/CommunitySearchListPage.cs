/*
 * Shows a community search screen: a text entry with a search button above a scrollable list of
 * matching communities, between a header and a footer. A search, started by tapping the button or
 * pressing the keyboard's search key, asks CommunityServices.FindCommunity for page 1 and stores
 * the result in SearchResultView. LoadData then turns each result into a row. Each row shows a
 * logo and a name and location. The third column holds a Join button or an Awaiting Approval
 * button, and a row for a community the user already belongs to opens it when tapped. The pageNo
 * field ties paging together: page 1 replaces the list, later pages are appended, and a Load more
 * button is kept at the end while pages remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Community;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Helpers;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;

namespace RenraRix
{
    public class CommunitySearchListPage : CustomContentPage
    {
        /// <summary>
        /// One loading overlay is shared by every search, load-more and list rebuild on this page.
        /// </summary>
        private readonly LoadingView ProgressLoadingView = new LoadingView("Loading");
        private HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
        private readonly FooterView footerView = new FooterView();
        private TapGestureRecognizer TGROpenCommunity = new TapGestureRecognizer();
        /// <summary>
        /// Search bar layout: the entry takes all remaining width in column 0 and the search icon
        /// sizes to its content in column 1.
        /// </summary>
        readonly Grid SearchView = new Grid
        {
            ColumnDefinitions = {
                                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                                                },
            Padding = 0,
            ColumnSpacing = 0,
            MinimumHeightRequest = CustomStyles.SearchViewHeightV2,
            HeightRequest = CustomStyles.SearchViewHeightV2
        };

        MyEntry communitySearchEntry = new MyEntry()
        {
            Style = CustomStyles.SearchEntryStyle,
            Placeholder = CustomStrings.SearchForNewCommunity,
            TextColor = CustomColors.GrayLabelColor,
            Radius = 0,
            Margin = DeviceInfo.Platform == DevicePlatform.Android ? new Thickness(10, 0, 0, 0) : 0,
            ReturnType = ReturnType.Search
        };

        MyImage SearchButton = new MyImage()
        {
            Style = CustomStyles.SearchButtonStyle,
            TintColor = CustomColors.GrayLabelColor,
            HeightRequest = CustomStyles.SearchViewHeight - 15,
            WidthRequest = CustomStyles.SearchViewHeight - 15,
            Margin = new Thickness(10, 0, 0, 0)
        };

        /// <summary>
        /// Container for the result rows, the "No community found" message and the Load more
        /// button; LoadData is the only method that changes its children.
        /// </summary>
        StackLayout communitiesListSL = new StackLayout
        {
            Padding = 0,
            Spacing = 0
        };

        /// <summary>
        /// Added to the end of the list by LoadData only while the current page is below
        /// TotalPages, and removed again before each rebuild.
        /// </summary>
        MyButton loadMoreButton = new MyButton
        {
            Text = "Load more",
            Style = CustomStyles.TeamRequestButtonStyle,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Center,
            FontSize = CustomFonts.H7,
            BorderRadius = 5,
            CornerRadius = 5,
            BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            BorderColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            WidthRequest = CustomStyles.GroupPlayTeamPlayStatusButtonHeight + 60,
            MinimumWidthRequest = CustomStyles.GroupPlayTeamPlayStatusButtonHeight + 60,
            Margin = new Thickness(0, 10, 0, 10)
        };
        TapGestureRecognizer communitySearchTGR = new TapGestureRecognizer();
        private UtilityPopup utilityPopup = new UtilityPopup();
        /// <summary>
        /// Expression-bodied, so each read builds a new Command; it is read once, in the
        /// constructor, to wire the entry's return key to Searched.
        /// </summary>
        private ICommand _searchCommand => new Command(Searched);
        /// <summary>
        /// Result of the latest successful FindCommunity call; LoadData renders its Results and
        /// reads TotalPages from it.
        /// </summary>
        private SearchResultView SearchResultView { get; set; }
        private CommunityServices cs = new CommunityServices();
        private Grid communityGrid;
        private string CurrentCommunityId { get; set; }
        /// <summary>
        /// Number of the last page whose results were shown; 1 means the list is rebuilt from
        /// scratch rather than appended to.
        /// </summary>
        private int pageNo = 1;


        /// <summary>
        /// Both arguments are optional. searchKey only prefills the entry and doesn't start a
        /// search. A null SearchResultView leaves the property unset.
        /// </summary>
        public CommunitySearchListPage(SearchResultView SearchResultView = null, string searchKey = null)
        {
            if (SearchResultView != null)
            {
                this.SearchResultView = SearchResultView;
            }
            // The conditions require IsFromMyPlay to be true and false respectively, so at most
            // one of these two tint changes applies, highlighting either the profile icon or the
            // search icon.
            if (!App.HasCommunity && App.IsFromMyPlay)
            {
                footerView.iconProfile.TintColor = CustomColors.FooterTintTextColor;
                footerView.iconSearch.TintColor = Color.Transparent;
            }
            if (!ApplicationConfiguration.ShowSynorexFinderApp && !App.IsFromMyPlay)
            {
                footerView.iconProfile.TintColor = Color.Transparent;
                footerView.iconSearch.TintColor = CustomColors.FooterTintTextColor;
            }
            communitySearchTGR.Tapped += CommunitySearchTGR_Tapped;
            loadMoreButton.Clicked += LoadMoreButton_Clicked;
            communitySearchEntry.Text = searchKey;
            SearchView.Children.Add(communitySearchEntry, 0, 0);
            SearchView.Children.Add(SearchButton, 1, 0);
            SearchButton.GestureRecognizers.Add(this.communitySearchTGR);
            communitySearchEntry.ReturnCommand = _searchCommand;

            CustomFrameBorder communitySearchFrame = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 8,
                BorderColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                Margin = 10,
                IsClippedToBounds = true
            };
            StackLayout searchSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = {
                                    communitySearchFrame
                                }
            };

            ScrollView svCommunitiesList = new ScrollView()
            {
                Content = new StackLayout
                {
                    Children = {communitiesListSL },
                    Spacing = 0,
                    BackgroundColor = Color.White
                },
                Padding = new Thickness(5, 0, 5, 0)
            };

            ContentView listContent = new ContentView
            {
                Content = svCommunitiesList,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The header, search bar, list and footer are stacked vertically; only the list area
            // expands, so the header, search bar and footer keep their natural heights.
            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    searchSL,
                    listContent,
                    footerView
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection every time the page leaves the screen.
            GC.Collect();
        }

        /// <summary>
        /// Renders SearchResultView into communitiesListSL. The method is async void and is called
        /// without being awaited, so its caller continues while rows are built. Any exception is
        /// swallowed, and the loading overlay is closed in the finally block either way.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                this.ShowPopup(ProgressLoadingView);

                // For page 1 the old rows are cleared; for later pages new rows are added after
                // the existing ones.
                if (pageNo == 1)
                {
                    communitiesListSL.Children.Clear();
                }
                // Removing the button before adding rows keeps it at the very end once it is
                // re-added below.
                if (communitiesListSL.Children.Contains(loadMoreButton))
                {
                    communitiesListSL.Children.Remove(loadMoreButton);
                }

                if (SearchResultView.IsNotNull() && SearchResultView.Results.IsNotNullAndEmpty())
                {
                    foreach (var item in SearchResultView.Results)
                    {
                        MyLabel lblCommunityName = new MyLabel
                        {
                            Style = CustomStyles.LableStyleBoldBlackH4,
                            Text = item.Name
                        };

                        Label lblcountry = new Label
                        {
                            Style = CustomStyles.MyLabelStyle
                        };
                        // The location text joins county and country; for example County "Kent"
                        // and Country "UK" give "Kent , UK", while a county alone leaves a
                        // trailing " , ".
                        if (item.County.IsNotNullOrEmpty())
                        {
                            lblcountry.Text = item.County + " , ";
                        }
                        if (item.Country.IsNotNullOrEmpty())
                        {
                            lblcountry.Text += item.Country;
                        }

                        // ClassId packs Id, Slug and CommunityCode as "Id|Slug|CommunityCode";
                        // JoinButton_Clicked reads back only the part before the first '|'.
                        MyButton join = new MyButton
                        {
                            Text = "Join",
                            Style = CustomStyles.TeamRequestButtonStyle,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H7,
                            BorderRadius = 15,
                            CornerRadius = 15,
                            WidthRequest = CustomStyles.GroupPlayTeamPlayStatusButtonHeight + 30,
                            MinimumWidthRequest = CustomStyles.GroupPlayTeamPlayStatusButtonHeight,
                            ClassId = item.Id + "|" + item.Slug + "|" + item.CommunityCode,
                            StyleId = item.Name,
                            BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                            BorderColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex)
                        };

                        MyButton btnAwaitingResponse = new MyButton
                        {
                            Text = "Awaiting Approval",
                            Style = CustomStyles.TeamRequestButtonStyle,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H7,
                            BorderRadius = 5,
                            CornerRadius = 5,
                            BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                            BorderColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                            WidthRequest = CustomStyles.GroupPlayTeamPlayStatusButtonHeight * 4,
                            MinimumWidthRequest = CustomStyles.GroupPlayTeamPlayStatusButtonHeight * 4
                        };
                        join.Clicked += JoinButton_Clicked;
                        btnAwaitingResponse.Clicked += BtnAwaitingResponse_Clicked;
                        StackLayout communityNameSL = new StackLayout()
                        {
                            Spacing = 0,
                            Padding = 0,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children = {
                                        lblCommunityName,
                                        lblcountry
                                    }
                        };

                        CircleImage img = new CircleImage()
                        {
                            Style = CustomStyles.SliderUserImageStyle,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            BorderColor = CustomColors.LightGrayColor,
                            BorderThickness = 1,
                            HeightRequest = 60,
                            WidthRequest = 60,
                            Margin = 0,
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFit
                        };
                        AbsoluteLayout CommunityLogoAbsoluteLayout = new AbsoluteLayout()
                        {
                            Padding = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                        };

                        ActivityIndicator Indicator = new ActivityIndicator
                        {
                            Color = Color.FromRgb(.5, .5, .5)
                        };
                        // The spinner's IsRunning is bound to the image's IsLoading property
                        // through the BindingContext set below, so it spins while the logo
                        // downloads.
                        Indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

                        var stackLayout = new StackLayout
                        {
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = 0
                        };

                        Indicator.BindingContext = img;

                        stackLayout.Children.Add(img);
                        // The image's stack fills the whole absolute layout (proportional bounds
                        // 0,0,1,1), while the indicator is centred at 0.5,0.5 at its own size on
                        // top of it.
                        AbsoluteLayout.SetLayoutFlags(stackLayout,
                                      AbsoluteLayoutFlags.All);
                        AbsoluteLayout.SetLayoutBounds(stackLayout,
                                       new Rectangle(0f, 0f, 1, 1));
                        CommunityLogoAbsoluteLayout.Children.Add(stackLayout);

                        AbsoluteLayout.SetLayoutFlags(Indicator,
                                     AbsoluteLayoutFlags.PositionProportional);

                        AbsoluteLayout.SetLayoutBounds(Indicator,
                                        new Rectangle(0.5f, 0.5f, AbsoluteLayout.AutoSize,
                                            AbsoluteLayout.AutoSize));
                        CommunityLogoAbsoluteLayout.Children.Add(Indicator);

                        // The community's own avatar URL is used first. Otherwise the source is
                        // built from BannerUrl, the stripped SportId and SmallAvtarName. If
                        // neither is available, the image gets no source.
                        if (item.IsNotNull() && item.ThemeSetting.IsNotNull() && item.ThemeSetting.AvtarImage.IsNotNull()
                                && item.ThemeSetting.AvtarImage.Url.IsNotNullOrEmpty())
                        {
                            img.Source = ImageSource.FromUri(new Uri(item.ThemeSetting.AvtarImage.Url));
                        }
                        else if (item.SportId.StripCollectionName().IsNotNullOrEmpty())
                        {
                            img.Source = String.Format("{0}{1}{2}", ServiceHelper.BannerUrl, item.SportId.StripCollectionName(), ServiceHelper.SmallAvtarName);
                        }

                        // Each row's grid carries the community Id in ClassId and the
                        // CommunityCode in StyleId; TGROpenCommunity_Tapped reads both back from
                        // the tapped grid. The field is overwritten on every pass, so after the
                        // loop it refers to the last row.
                        communityGrid = new Grid
                        {
                            Padding = new Thickness(10, 5, 10, 5),
                            ColumnSpacing = 20,
                            ColumnDefinitions =
                            {
                                    new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                                },
                            RowDefinitions = {
                                     new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                },
                            BackgroundColor = Color.White,
                            ClassId = item.Id,
                            StyleId = item.CommunityCode
                        };

                        communityGrid.Children.Add(CommunityLogoAbsoluteLayout, 0, 0);
                        communityGrid.Children.Add(communityNameSL, 1, 0);

                        // Only one right-hand state is shown. A pending request wins over the join
                        // button, and a member row gets no button but becomes tappable.
                        if (item.IsRequester)
                        {
                            communityGrid.Children.Add(btnAwaitingResponse, 2, 0);
                        }
                        else if (!item.AlreadyMember)
                        {
                            communityGrid.Children.Add(join, 2, 0);
                        }
                        else
                        {
                            // One recognizer instance is shared by all member rows; removing the
                            // handler before adding it keeps a single subscription, so each tap
                            // runs the handler once rather than once per row.
                            TGROpenCommunity.Tapped -= TGROpenCommunity_Tapped;
                            TGROpenCommunity.Tapped += TGROpenCommunity_Tapped;
                            communityGrid.GestureRecognizers.Add(TGROpenCommunity);
                        }

                        communitiesListSL.Children.Add(communityGrid);
                    }
                }

                // Also reached when the search returned no results, or when SearchResultView is
                // null on page 1.
                if (communitiesListSL.Children.Count == 0)
                {
                    communitiesListSL.Children.Add(new MessageInnerCell("No community found"));
                }

                // For example, with TotalPages 3, pageNo 2 still shows the button, while pageNo 3
                // leaves it off.
                if (SearchResultView.IsNotNull() && pageNo < SearchResultView.TotalPages)
                {
                    communitiesListSL.Children.Add(loadMoreButton);
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                this.ClosePopup();
            }
        }

        private void BtnAwaitingResponse_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The alert is not awaited, so the handler returns while it is still showing.
                DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Starts a new search from page 1 with the entry text. A result is treated as success only
        /// when it is non-null and carries no Message. Otherwise the Message, or null, is passed to
        /// ErrorMessage.
        /// </summary>
        private async void CommunitySearchTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // pageNo is reset before validation, so a rejected short query still leaves the
                // page counter at 1.
                pageNo = 1;
                // Queries shorter than 3 characters are rejected before any service call is made.
                if (communitySearchEntry.Text.IsNullOrEmpty() || communitySearchEntry.Text.Length < 3)
                {
                    await DisplayAlert("Warning", "Please enter at least 3 characters", "OK");
                    return;
                }
                BaseCommunityInput baseCommunityInput = new BaseCommunityInput();
                baseCommunityInput.PageNumber = pageNo;
                baseCommunityInput.NameFilter = communitySearchEntry.Text;
                baseCommunityInput.Username = Settings.UserName;
                baseCommunityInput.AppName = ServiceHelper.AppName;
                ShowPopup(ProgressLoadingView);
                SearchResultView result = await CommunityServices.FindCommunity(baseCommunityInput);
                // The overlay is closed here so an error dialog below isn't covered; the finally
                // block closes it again for the paths that skip this line.
                ClosePopup();
                if (result.IsNotNull() && result.Message.IsNullOrEmpty())
                {
                    this.SearchResultView = result;
                    // pageNo is 1 at this point, so LoadData replaces the list instead of
                    // appending.
                    this.LoadData();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result?.Message);
                }
            }
            catch (Exception exception)
            {
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Target of the entry's ReturnCommand, so pressing the keyboard's search key runs the same
        /// path as tapping the search icon, with null sender and args.
        /// </summary>
        public void Searched()
        {
            CommunitySearchTGR_Tapped(null, null);
        }

        /// <summary>
        /// Requests the page after pageNo using the current entry text, which may have changed
        /// since the first search. On success it advances pageNo and appends the new rows through
        /// LoadData.
        /// </summary>
        private async void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The next page number is stored in pageNo only once its results arrive, so pageNo
                // matches the page shown and compared with TotalPages.
                int nextPage = pageNo + 1;
                if (communitySearchEntry.Text.Length < 3)
                {
                    await DisplayAlert("Warning", "Please enter at least 3 characters", "OK");
                    return;
                }
                BaseCommunityInput baseCommunityInput = new BaseCommunityInput();
                baseCommunityInput.PageNumber = nextPage;
                baseCommunityInput.NameFilter = communitySearchEntry.Text;
                baseCommunityInput.Username = Settings.UserName;
                ShowPopup(ProgressLoadingView);
                SearchResultView result = await CommunityServices.FindCommunity(baseCommunityInput);
                ClosePopup();
                if (result.IsNotNull() && result.Message.IsNullOrEmpty())
                {
                    // Because pageNo is no longer 1, LoadData appends the new rows after the
                    // existing ones instead of clearing them.
                    pageNo = nextPage;
                    this.SearchResultView = result;
                    this.LoadData();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, result?.Message);
                }
            }
            catch (Exception exception)
            {
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Joins the community whose Id is the first '|' segment of the button's ClassId. The
        /// button is hidden only after JoinCommunity completes. If that step throws, ErrorMessage
        /// is called with no message and the button stays visible.
        /// </summary>
        private async void JoinButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                MyButton joinButton = sender as MyButton;
                await CommunityDetailPageViewModel.JoinCommunity(joinButton.ClassId.Split('|')[0].StripCollectionName());
                joinButton.IsVisible = false;
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// The sender is the row grid the shared recognizer is attached to. Its ClassId and
        /// StyleId, set in LoadData, give the Id and CommunityCode passed to GoToLinkedDataSetPage.
        /// </summary>
        private void TGROpenCommunity_Tapped(object sender, EventArgs e)
        {
            try
            {
                Grid grdSender = sender as Grid;
                string communityId = grdSender.ClassId;
                string communityCode = grdSender.StyleId;
                CommunityDetailPageViewModel.GoToLinkedDataSetPage(new MyCommunityDetailForApp() { Id = communityId, CommunityCode = communityCode });
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
