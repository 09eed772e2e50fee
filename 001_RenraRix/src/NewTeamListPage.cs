/*
 * Shows a searchable, paged list of teams, either the teams of the current community or, when
 * built with the My Teams flag, the user's own teams across communities. The constructor lays out
 * a header, an optional description, a search bar, a scrolling list and a footer, then loads page
 * 1. LoadData fetches a page from TeamServices and adds one row per team, plus a Load more button
 * when more pages may exist. LoadVersion is shared by overlapping loads so only the newest
 * search's results are shown. Tapping a row fetches that team's hub data and opens TeamHubPage,
 * first switching the stored current community when in My Teams mode.
 */
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using Xamarin.Forms;
namespace RenraRix
{
    public class NewTeamListPage : CustomContentPage
    {
        #region  --------------------- Popup ---------------------

        /// <summary>
        /// One loading overlay instance is reused by both the list load and the team tap, each of
        /// which shows it and closes it again in its finally block.
        /// </summary>
        private readonly LoadingView ProgressLoadingView = new LoadingView("Loading");

        #endregion

        #region  --------------------- Header ---------------------

        HeaderView MyHeader;
        FooterView MyFooter = new FooterView();

        #endregion

        #region  --------------------- Search Section View ---------------------

        /// <summary>
        /// Two columns: the entry takes all remaining width and the search or clear icon takes only
        /// its own width on the right.
        /// </summary>
        Grid SearchView = new Grid
        { ColumnDefinitions = { new ColumnDefinition { Width=new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = GridLength.Auto }, },
          Padding = 0, ColumnSpacing = 0, MinimumHeightRequest = CustomStyles.SearchViewHeight, HeightRequest = CustomStyles.SearchViewHeight,
        };
        
        /// <summary>
        /// The left margin is 10 on every platform except iOS, where it is 0; pressing the
        /// keyboard's Search key runs the command wired up in the constructor.
        /// </summary>
        MyEntry teamSearchEntry = new MyEntry { Placeholder = CustomStrings.SearchTextPlaceHolder, Style = CustomStyles.SearchEntryStyle, bgColor = Color.White, TextColor = CustomColors.GrayLabelColor, Radius = 0, Margin = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS ? 0 : new Thickness(10, 0, 0, 0), ReturnType = Xamarin.Forms.ReturnType.Search };

        /// <summary>
        /// Expression-bodied, so each read builds a new Command; the constructor reads it only
        /// once, when it sets the entry's ReturnCommand.
        /// </summary>
        private  ICommand _searchCommand => new Command(Searched);

        /// <summary>
        /// The same image is both the search button and the clear button; its Source records which
        /// mode it is in, and the search handlers test that Source to decide what a tap does.
        /// </summary>
        MyImage searchImage = new MyImage { Style = CustomStyles.NewSearchButtonStyle, Source = CustomImages.NewSearchIconImageSource, TintColor = CustomColors.GrayLabelColor, HeightRequest = CustomStyles.SearchViewHeight - 15, WidthRequest = CustomStyles.SearchViewHeight - 15, Margin = new Thickness(10, 0, 0, 0) };

        /// <summary>
        /// Holds the team rows, then the Load more button or a "No team found" cell at the end.
        /// </summary>
        StackLayout teamListSL = new StackLayout { Padding = 0, Spacing = 0 };
        StackLayout serachSL = new StackLayout { Padding = 0, Spacing = 0, BackgroundColor= CustomColors.IXVODEXLightSkinColor };
        /// <summary>
        /// A single button instance is moved in and out of the list; LoadData removes it before
        /// adding rows so it always stays last.
        /// </summary>
        MyButton loadMoreButton = new MyButton { Text = "Load more", Style = CustomStyles.LoadMoreButtonStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 0, 0, 10) };
        MyLabel lblTeamListDescription = new MyLabel { Margin = new Thickness(10, 5, 10, 5), Style = CustomStyles.TeamDescriptionTextLabelStyle, IsVisible = false };

        /// <summary>
        /// The most recent page response; each call to LoadData overwrites it, including loads for
        /// later pages.
        /// </summary>
        private TeamListWithShortDetails Model;
        private TapGestureRecognizer teamTGR;
        private TapGestureRecognizer searchTGR;
        /// <summary>
        /// Current page number, starting at 1; Load more increments it and a page-1 load resets it.
        /// </summary>
        private int PageNo;
        private bool IsMyTeam;
        /// <summary>
        /// Incremented only by page-1 loads, meaning a new search or a refresh. Each load keeps the
        /// value it started with and drops its response if a newer page-1 load has begun meanwhile.
        /// </summary>
        private int LoadVersion;

        #endregion

        #region  --------------------- Constructor and Methods ---------------------

        /// <summary>
        /// Pass true to list the user's own teams; the header title, the request sent, the row
        /// layout and the Load more rule all depend on this flag.
        /// </summary>
        public NewTeamListPage(bool _isMyTeam = false)
        {
            PageNo = 1;
            IsMyTeam = _isMyTeam;

            if (IsMyTeam)
            {
                MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "My Teams");
            }
            else
            {
                MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            }

            // One recognizer is shared by every row; the tap handler tells rows apart by the
            // sender, which is the row's Grid.
            teamSearchEntry.ReturnCommand = _searchCommand;
            teamTGR = new TapGestureRecognizer();
            searchTGR = new TapGestureRecognizer();
            teamTGR.Tapped += TeamTGR_Tapped;
            searchTGR.Tapped += SearchTGR_Tapped;
            loadMoreButton.Clicked += LoadMoreButton_Clicked;
            teamSearchEntry.TextChanged += TeamSearchEntry_TextChanged;

            SearchView.Children.Add(teamSearchEntry, 0, 0);
            SearchView.Children.Add(searchImage, 1, 0);
            searchImage.GestureRecognizers.Add(searchTGR);

            var teamSL = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                Margin = 10,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = Color.White
            };
            teamSL.IsClippedToBounds = true;
            // The horizontal padding of 10 is set on the ScrollView, so it applies around all of
            // the rows.
            var teamScrollView = new ScrollView { Content = new StackLayout { Children = { teamListSL }, Spacing = 0, BackgroundColor = Color.White },Padding=new Thickness(10,0,10,0) };
            serachSL.Children.Add(teamSL);

            var ScView = new ContentView
            {
                Content = teamScrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader, lblTeamListDescription,serachSL, ScView, MyFooter
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // The layout is assigned before the first load, so rows and the loading overlay go
            // into a page that is already built.
            UpdateContent();
            LoadData(PageNo);

            // Keeps the Load more button as wide as the page content every time the page is
            // resized.
            Content.SizeChanged += (sender, e) =>
            {
                loadMoreButton.WidthRequest = Content.Width;
                loadMoreButton.MinimumWidthRequest = Content.Width;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A shared flag; when it is set the list reloads from page 1. LoadData clears it again
            // in its finally block, even if the load fails.
            if (MethodExtensions.FavouriteActivityChanged)
            {
                LoadData(1);
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            System.GC.Collect();
        }
        
        /// <summary>
        /// Async void, so callers never wait for it and several loads can overlap. Page 1 clears
        /// the list and starts a new version; any other page adds rows below the existing ones. The
        /// search text is read when the request is built, so a later page uses whatever text is in
        /// the entry at that time.
        /// </summary>
        private async void LoadData(int pageNo)
        {
            try
            {
                ShowPopup(ProgressLoadingView, true);

                // Example: a refresh starts as version 1, then a search starts as version 2 before
                // the first reply comes back. The reply for version 1 then fails the check below
                // and is dropped. A Load more call keeps the current version, so a newer search
                // still cancels it.
                int version = pageNo == 1 ? ++LoadVersion : LoadVersion;
                if (pageNo == 1)
                {
                    PageNo = 1;
                    teamListSL.Children.Clear();
                }
                // The button is removed before new rows are added, so after a Load more it ends up
                // below the added rows again.
                if (teamListSL.Children.Contains(loadMoreButton))
                {
                    teamListSL.Children.Remove(loadMoreButton);
                }
                if (IsMyTeam)
                {
                    // My Teams sends the user name, page, search term and app name, but no
                    // community id.
                    Model = await TeamServices.GetMyTeamList(new BaseCommunityInput { PageNumber = pageNo, Username = Settings.UserName ,SearchTerm = teamSearchEntry.Text , AppName= ServiceHelper.AppName });
                }
                else
                {
                    Model = await TeamServices.GetTeamListwithShortDetail( new TeamListWithShortDetailsInput { CommunityId = Settings.CurrentCommunityIdWithoutCollection, PageNo = pageNo, SearchKeyword = teamSearchEntry.Text, UserName = Settings.UserName });
                }

                // Stale results are dropped here; the finally block still closes the overlay and
                // clears the favourite flag.
                if (version != LoadVersion)
                {
                    return;
                }

                if (MethodExtensions.IsNotNull(Model) && MethodExtensions.IsNotNullAndEmpty(Model.Teams))
                {
                    // The description label is only ever made visible here and is never hidden
                    // again, so it keeps the last non-empty description it received.
                    if (MethodExtensions.IsNotNullOrEmpty(Model.TeamListDescription))
                    {
                        lblTeamListDescription.IsVisible = true;
                        lblTeamListDescription.Text = Model.TeamListDescription;
                    }
                    foreach (var item in Model.Teams)
                    {

                            // Two name labels are created and exactly one is visible: this styled
                            // label for a community's teams, and lblTeamName2 for My Teams, which
                            // also shows the community name.
                            MyHelveticaLabel lblTeamName = new MyHelveticaLabel
                            {
                                Style = CustomStyles.CreateCommunityLabelStyle,
                                TextColor = Color.Black,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                HorizontalTextAlignment = TextAlignment.Start,
                                FontSize = CustomFonts.H4,
                                Text = item.Name,
                                IsVisible = !IsMyTeam
                            };
                            MyLabel lblTeamName2 = new MyLabel
                            {
                                Style = CustomStyles.LableStyleBoldBlackH4,
                                Text = item.Name,
                                IsVisible = IsMyTeam
                            };
                            Label lblCommunityName = new Label
                            {
                                Style = CustomStyles.MyLabelStyle,
                                Text = item.CommunityName,
                                VerticalTextAlignment = TextAlignment.Start,
                                IsVisible = IsMyTeam
                            };

                        StackLayout labelSL = new StackLayout
                        {
                            Padding = new Thickness(5, 0, 0, 0),
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                lblTeamName,
                                lblTeamName2,
                                lblCommunityName

                            }
                        };

                        var arrow = new MyImage { Style = CustomStyles.NewSearchButtonStyle, TintColor = Color.Black, Source = "right_arrow.png", HeightRequest = 10, WidthRequest = 10, Margin = new Thickness(5, 0, 0, 0), IsVisible = IsMyTeam };
                        CircleImage teamIv = new CircleImage{ Style = CustomStyles.SliderUserImageStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BorderColor= CustomColors.LightGrayColor, BorderThickness=1,BackgroundColor= Color.Transparent, Aspect= Aspect.AspectFit, HeightRequest=60,WidthRequest=60, Margin=0 };

                        AbsoluteLayout teamView = new AbsoluteLayout() { Padding=0, VerticalOptions = LayoutOptions.FillAndExpand };

                        ActivityIndicator activityIndicator = new ActivityIndicator
                        {
                            Color = new Color(.5),
                        };
                        // The binding context is set to the logo image further down, so the
                        // spinner runs while that image reports IsLoading.
                        activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

                        MyImage checkImage = new MyImage{ Style = CustomStyles.SliderUserImageStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent, Aspect = Aspect.AspectFit, TintColor=Color.White, HeightRequest=15,WidthRequest=15, Source="greencheck.png" };

                        Xamarin.Forms.PancakeView.PancakeView teamVerifiedView = new Xamarin.Forms.PancakeView.PancakeView
                        {
                            HeightRequest=30,
                            WidthRequest=30,
                            CornerRadius=15,
                            Content= checkImage,
                            BackgroundColor = CustomColors.LightBlue,
                            IsVisible=item.IsTeamVerified,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            Margin= new Thickness(5, 0, 0, 0),
                        };
                        
                        StackLayout stackLayout = new StackLayout { 
                            Spacing=0,
                            VerticalOptions=LayoutOptions.FillAndExpand,
                            HorizontalOptions=LayoutOptions.FillAndExpand,
                            Padding=0 
                        };

                        activityIndicator.BindingContext = teamIv;
                        stackLayout.Children.Add(teamIv);
                        teamView.Children.Add(stackLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
                        // The spinner is centred over the logo. Its width and height of -1 let it
                        // keep its own size, and only its position is proportional.
                        teamView.Children.Add(activityIndicator, new Rectangle(0.5, 0.5, -1, -1), AbsoluteLayoutFlags.PositionProportional);


                        if (MethodExtensions.IsNotNullOrEmpty(item.LogoUrl))
                        {
                            // The logo is only requested when the URL is not empty; otherwise the
                            // circle stays blank.
                            teamIv.Source = ImageSource.FromUri(new System.Uri(item.LogoUrl));
                        }

                        // Columns from left to right: favourite toggle, 60-unit logo, stretching
                        // labels, verified badge and arrow. ClassId carries the team id that the
                        // tap handler reads.
                        var view = new Grid
                        {
                            Padding = new Thickness(0, 5, 0, 5),
                            ColumnSpacing = 10,

                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                                new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                            },
                            RowDefinitions =
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
                            BackgroundColor = Color.White,
                            ClassId = item.Id
                        };

                        var favView = new RenraRix.Views.Community.SubView.FavoriteSubView();
                        // The favourite view gets the current community id with its collection
                        // name stripped, together with this team's id, activity type and current
                        // favourite state.
                        var favObj = new ManuallyFavoriteInput { CommunityId = Settings.CurrentCommunityId.StripCollectionName() , ActivityId = item.Id, UserName = Settings.UserName, ActivityType= item.ActivityType,IsFav=item.IsFavourite };
                        favView.LoadData(favObj);
                        
                        view.Children.Add(favView, 0, 0);
                        view.Children.Add(teamView, 1, 0);
                        view.Children.Add(labelSL, 2, 0);
                        view.Children.Add(teamVerifiedView, 3, 0);
                        view.Children.Add(arrow, 4, 0);
                        view.GestureRecognizers.Add(teamTGR);

                        teamListSL.Children.Add(view);
                    }

                    // For a community's teams the button is added whenever TeamsCount is not equal
                    // to the current PageNo. For example, with TeamsCount 3 it is shown on pages 1
                    // and 2 but not on page 3.
                    if (Model.TeamsCount != PageNo && !IsMyTeam)
                    {
                        teamListSL.Children.Add(loadMoreButton);
                    }

                    // For My Teams the button appears only when a full page came back (count at
                    // least PageSize) and the search box is empty, so a filtered My Teams list is
                    // never paged.
                    if (Model.Teams.Count >= Model.PageSize && MethodExtensions.IsNullOrEmpty(teamSearchEntry.Text) && IsMyTeam)
                    {
                        teamListSL.Children.Add(loadMoreButton);
                    }
                }
                else if (MethodExtensions.IsNull(Model) || teamListSL.Children.Count == 0)
                {
                    teamListSL.Children.Add(new MessageInnerCell("No team found"));
                }
                ClosePopup();
            }
            catch (System.Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                ClosePopup();
                MethodExtensions.FavouriteActivityChanged = false;
            }
        }
        /// <summary>
        /// Two-state toggle driven by the icon. While the search icon shows, a tap runs a page-1
        /// search and swaps to the cross. While the cross shows, a tap clears the text, restores
        /// the search icon and reloads page 1 unfiltered. Searched passes a null sender into the
        /// first test.
        /// </summary>
        private void SearchTGR_Tapped(object sender, System.EventArgs e)
        {
            if (searchImage.Source == CustomImages.NewSearchIconImageSource || sender.IsNull())
            {
                LoadData(1);
                searchImage.Source = CustomImages.CrossImageSource;
            }
            else
            {
                searchImage.Source = CustomImages.NewSearchIconImageSource;
                teamSearchEntry.Text = string.Empty;                
                LoadData(1);
            }

        }
        /// <summary>
        /// Bound to the entry's Search return key. It goes through the same toggle handler, passing
        /// null for the sender.
        /// </summary>
        public void Searched()
        {
            SearchTGR_Tapped(null,null);
        }
        /// <summary>
        /// Editing the text after a search turns the cross back into the search icon, so the next
        /// tap searches with the new text instead of clearing it.
        /// </summary>
        private void TeamSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (searchImage.Source == CustomImages.CrossImageSource)
            {
                searchImage.Source = CustomImages.NewSearchIconImageSource;
            }
        }

        /// <summary>
        /// The counter is advanced before the call, so LoadData receives the next page number and
        /// keeps adding rows under the current ones.
        /// </summary>
        private void LoadMoreButton_Clicked(object sender, System.EventArgs e)
        {
            PageNo++;
            LoadData(PageNo);
        }

        /// <summary>
        /// Reads the tapped row's team id from the Grid's ClassId, fetches the team hub data and
        /// opens TeamHubPage. If the result is null it returns without navigating, and the finally
        /// block still closes the overlay.
        /// </summary>
        private async void TeamTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var stackLayout = sender as Grid;
                FilterTeamListInputForSingleTeam _input = new FilterTeamListInputForSingleTeam()
                {
                    Id = IsMyTeam ? null : Settings.CurrentCommunityId.StripCollectionName(),
                    TeamId = stackLayout.ClassId,
                    Username = Settings.UserName
                };
                ShowPopup(ProgressLoadingView, true);

                TeamHubView Model = await TeamServices.GetTeamDetailWithFixtureDates(_input);

                if (MethodExtensions.IsNull(Model))
                {
                    return;
                }


                // Opening a team from My Teams makes that team's community the current one, by
                // overwriting the stored name, id, slug, code, admin flag and member id before
                // navigation.
                if (IsMyTeam)
                {
                    Settings.CurrentCommunityName = Model.Name;
                    Settings.CurrentCommunityId = Model.Id.AddCollectionName("CommunityDocuments");
                    Settings.CurrentCommunitySlug = Model.Slug;
                    // Takes the text after the first '/', so "CommunityDocuments/x1" gives "x1".
                    // If there is no '/', IndexOf returns -1 and the whole id is kept.
                    Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                    Settings.IsAdministrator = Model.IsUserAdministrator;
                    Settings.CurrentCommunityCode = Model.CommunityCode;//Community Code
                    Settings.CurrentCommunityCurrentMemberId = Model.MemberId;
                    if (MethodExtensions.IsNotNull(Model.Settings))
                    {
                        MethodExtensions.HelpguideTitleString = Model.Settings.HelpguidTitleString;
                        MethodExtensions.TeamSupportString = Model.Settings.TeamSupportTitleString;
                        MethodExtensions.TeamCategorySingleString = Model.Settings.TeamCategorySingleString;
                        MethodExtensions.TeamCategoryPluralString = Model.Settings.TeamCategoryPluralString;
                        MethodExtensions.LicenseCardsString = Model.Settings.LicenseCardsString;
                        MethodExtensions.TeamCaptainSingleString = Model.Settings.TeamCaptainSingleString;
                        MethodExtensions.TeamCaptainPluralString = Model.Settings.TeamCaptainPluralString;
                        MethodExtensions.FixtureTitleString = Model.Settings.FixtureTitleString;

                        // Titles longer than 14 characters are cut to their first 12 plus "..". A
                        // 20-character title becomes 14 characters, and a 14-character title is
                        // kept unchanged.
                        if (Model.Settings.FixtureTitleString.Length > 14)
                        {
                            MethodExtensions.FixtureTitleModifyString = Model.Settings.FixtureTitleString.Substring(0, 12) + "..";
                        }
                        else
                        {
                            MethodExtensions.FixtureTitleModifyString = Model.Settings.FixtureTitleString;
                        }
                    }
                }
                // The push is not awaited, so the finally block can close the overlay while the
                // new page is still being shown.
                Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(Model, false));

            }
            catch (System.Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                ClosePopup();
            }
        }
        #endregion
    }
}
