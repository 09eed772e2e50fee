/*
 * Shows a community's members as a paged, searchable list, and opens a member's detail when a row
 * is tapped. The constructor builds the header, the search bar, a scrolling list and the footer
 * once, and the first OnAppearing then loads page 1. LoadData sends the trimmed search text, sort
 * flag, page number and page size to MemberServices. It appends one tappable row per returned
 * member, and puts the single shared Load more button back at the end when a full page came back.
 * The search icon switches between search and clear modes, and PageNo is the one counter that load
 * more, search and failure rollback all adjust.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;

using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;

namespace RenraRix
{
    /// <summary>
    /// Every member row and the Load more button go into memberListSL, in the order the pages
    /// arrive.
    /// </summary>
    public class MemberListPage : CustomContentPage
    {
        /// <summary>
        /// Overlay shown through ShowPopup while a member request is running, and closed once it
        /// ends.
        /// </summary>
        LoadingView ProgressLoadingView;

        HeaderView MyHeader;
        FooterView MyFooter;

        /// <summary>
        /// Set by the constructor and cleared on the first OnAppearing, so coming back to this page
        /// keeps the rows already loaded instead of fetching again.
        /// </summary>
        bool isFirstTime;

        Grid SearchView;
        MyEntry memberSearchEntry;
        MyImage searchImage;
        StackLayout memberListSL;
        /// <summary>
        /// Outer padded white strip holding the bordered search frame.
        /// </summary>
        StackLayout serachSL;

        /// <summary>
        /// One instance reused for every page: LoadData removes it before a request and adds it
        /// again at the end, so it always sits below the newest rows.
        /// </summary>
        MyButton loadMoreButton;
        /// <summary>
        /// One recognizer shared by all rows; the handler tells rows apart by the Grid passed as
        /// sender.
        /// </summary>
        TapGestureRecognizer memberTGR;
        TapGestureRecognizer searchTGR;

        /// <summary>
        /// Builds a new Command on each read; it is read once, when it is assigned as the entry's
        /// ReturnCommand.
        /// </summary>
        ICommand _searchCommand => new Command(Searched);

        CommunityServices cs;

        /// <summary>
        /// 1-based number of the last page requested.
        /// </summary>
        int PageNo;
        /// <summary>
        /// Sent as AscOrder; nothing on this page changes it from true.
        /// </summary>
        bool AToZ;
        /// <summary>
        /// Rows asked for per request, and also the count a page must reach for Load more to
        /// appear.
        /// </summary>
        int pagesize;

        bool isAdmin;

        int remainingTotalMember;

        public string MemberId;
        public string MemberName;

        /// <summary>
        /// The three merchant fields are overwritten from every successful response.
        /// </summary>
        public List<SelectListItem> MerchantList;
        public bool IsMerchant;
        public string MerchantId;
        public MemberListPage()
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "Members");

            MyFooter = new FooterView();

            isFirstTime = true;

            SearchView = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                       // The star column lets the entry take all the width the auto-sized icon
                       // column leaves.
                       Width = new GridLength(1,GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                       Width = new GridLength(1,GridUnitType.Auto)
                    },
                },
                Padding = 0,
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeightV2,
                HeightRequest = CustomStyles.SearchViewHeightV2,

            };
            memberSearchEntry = new MyEntry()
            {
                Placeholder = CustomStrings.SearchMembers,
                Style = CustomStyles.SearchEntryStyle,
                bgColor = CustomColors.IXVODEXLightSkinColor,
                TextColor = CustomColors.GrayLabelColor,
                Radius = 0,
                Margin = DeviceInfo.Platform==DevicePlatform.iOS? 0: new Thickness(10,0,0,0),
                ReturnType = ReturnType.Search
            };

            searchImage = new MyImage()
            {
                Style = CustomStyles.NewSearchButtonStyle,
                Source = CustomImages.NewSearchIconImageSource,
                TintColor = CustomColors.GrayLabelColor,
                HeightRequest = CustomStyles.SearchViewHeight - 15,
                WidthRequest = CustomStyles.SearchViewHeight - 15,
                Margin = new Thickness(10, 0, 0, 0)
            };

            memberListSL = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
            };

            serachSL = new StackLayout()
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                BackgroundColor = Color.White
            };

            loadMoreButton = new MyButton()
            {
                Text = "Load more",
                Style = CustomStyles.LoadMoreButtonStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 10)
            };

            memberTGR = new TapGestureRecognizer();
            searchTGR = new TapGestureRecognizer();

            cs = new CommunityServices();

            PageNo = 1;
            AToZ = true;
            pagesize = 10;

            memberTGR.Tapped += MemberTGR_Tapped;
            searchTGR.Tapped += SearchTGR_Tapped;
            loadMoreButton.Clicked += LoadMoreButton_Clicked;
            memberSearchEntry.TextChanged += MemberSearchEntry_TextChanged;

            // Entry goes in column 0 and the icon in column 1 of the single row.
            SearchView.Children.Add(memberSearchEntry, 0, 0);
            SearchView.Children.Add(searchImage, 1, 0);
            searchImage.GestureRecognizers.Add(searchTGR);

            // Pressing the keyboard's search key runs Searched, the same path as tapping the icon.
            memberSearchEntry.ReturnCommand = _searchCommand;

            CustomFrameBorder memberSearchView = new CustomFrameBorder()
            {
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                Margin = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = CustomColors.IXVODEXLightSkinColor,
            };

            serachSL.Children.Add(memberSearchView);

            ContentView scvConentview = new ContentView();
            scvConentview.VerticalOptions = LayoutOptions.FillAndExpand;
            scvConentview.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Only the list scrolls; the header, search strip and footer stay in place.
            ScrollView MemberListSV = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children =
                    {
                        memberListSL
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White
                },
                Padding = new Thickness(20, 0, 20, 0),
            };

            scvConentview.Content = MemberListSV;

            PageContent = new StackLayout()
            {
                Children =
                {
                    MyHeader,
                    serachSL,
                    scvConentview,
                    MyFooter
                },
                Spacing = 0,
                BackgroundColor = Color.White,
            };

            // Called after PageContent is set so the built layout is put on the page.
            UpdateContent();

            // Keeps the Load more button as wide as the page content whenever the page is resized.
            base.Content.SizeChanged += (sender, e) =>
            {
                loadMoreButton.WidthRequest = base.Content.Width;
                loadMoreButton.MinimumWidthRequest = base.Content.Width;
            };
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only on the first appearance.
            if (isFirstTime)
            {
                isFirstTime = false;
                LoadData(PageNo);
            }
        }
        async void LoadData(int pageNo, bool isSearch = false)
        {
            try
            {
                // A search always restarts the counter at page 1.
                if (isSearch)
                {
                    PageNo = 1;
                }

                // Page 1 replaces the list; any higher page appends to it.
                if (pageNo == 1)
                {
                    PageNo = 1;
                    memberListSL.Children.Clear();
                }
                if (memberListSL.Children.Contains(loadMoreButton))
                {
                    memberListSL.Children.Remove(loadMoreButton);
                }

                MemberServices ms = new MemberServices();

                EditMembersView getSearchResults = new EditMembersView();
                // Empty entry text is sent as an empty key; otherwise it is trimmed, so "  ann "
                // is sent as "ann".
                string SearchKey = "";
                if (!string.IsNullOrEmpty(memberSearchEntry.Text))
                {
                    SearchKey = memberSearchEntry.Text.Trim();
                }

                SearchMemberInput search = new SearchMemberInput()
                {
                    AscOrder = AToZ,
                    PageNumber = pageNo,
                    PageSize = pagesize,
                    RavenId = Settings.CurrentCommunityId,
                    SearchKey = SearchKey,
                    Username = Settings.UserName
                };

                // The overlay is shown only after the list is cleared and the request is built,
                // just before the awaited call.
                ShowPopup(ProgressLoadingView, true);

                getSearchResults = await ms.GetCommuinityMembers(search);

                ClosePopup();
                // Success means a response with no errors; only then are rows added and the
                // merchant and admin fields updated.
                if (getSearchResults != null && getSearchResults.Errors.Count < 1)
                {
                    MerchantId = getSearchResults.MerchantId;
                    IsMerchant = getSearchResults.IsMerchant;
                    MerchantList = getSearchResults.MerchantList;
                    this.isAdmin = getSearchResults.IsUserAdministrator;
                    remainingTotalMember = getSearchResults.RemainingMemberCount;
                    foreach (var member in getSearchResults.PagedMembers)
                    {
                        MyLabel MemberNameLbl = new MyLabel()
                        {
                            Text = member.Name,
                            Style = CustomStyles.LableStyleBlackH4,

                        };

                        MyImage RightImg = new MyImage()
                        {
                            Style = CustomStyles.NewSearchButtonStyle,
                            TintColor = Color.Black,
                            Source = "right_arrow.png",
                            HeightRequest = 10,
                            WidthRequest = 10,
                            Margin = new Thickness(10, 0, 0, 0)
                        };

                        CircleImage MemberImg = new CircleImage()
                        {
                            Source = member.ProfilePhotoUrl,
                            Style = CustomStyles.SliderUserImageStyle,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFill,
                            BorderColor = CustomColors.LightGrayColor,
                            BorderThickness = 1,
                            HeightRequest = 60,
                            WidthRequest = 60,
                            Margin = 0

                        };

                        AbsoluteLayout absolute = new AbsoluteLayout()
                        {
                            Padding = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                        // Spinner drawn over the photo while it loads.
                        ActivityIndicator activity = new ActivityIndicator
                        {
                            Color = new Color(.5),
                        };

                        // IsRunning follows the IsLoading property of its binding context, which
                        // is set to the row's CircleImage below.
                        activity.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

                        StackLayout st = new StackLayout()
                        {
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = 0,
                        };
                        activity.BindingContext = MemberImg;
                        st.Children.Add(MemberImg);
                        // The photo's stack fills the whole absolute layout, from proportional
                        // bounds 0,0 to 1,1.
                        AbsoluteLayout.SetLayoutFlags(st, AbsoluteLayoutFlags.All);
                        AbsoluteLayout.SetLayoutBounds(st, new Rectangle(0, 0, 1, 1));
                        absolute.Children.Add(st);

                        AbsoluteLayout.SetLayoutFlags(activity, AbsoluteLayoutFlags.PositionProportional);
                        // Centered at half width and half height, and -1 sizes keep the spinner at
                        // its natural size.
                        AbsoluteLayout.SetLayoutBounds(activity, new Rectangle(0.5, 0.5, -1, -1));
                        absolute.Children.Add(activity);

                        Grid MemberItemGrid = new Grid()
                        {
                            Padding = new Thickness(10, 5, 10, 5),
                            ColumnSpacing = 20,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition
                                {
                                    // 60 units wide, to match the 60 by 60 photo.
                                    Width=new GridLength(60,GridUnitType.Absolute)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1,GridUnitType.Star)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1, GridUnitType.Auto),
                                }
                            },
                            RowDefinitions =
                            {
                                new RowDefinition
                                {
                                    Height = new GridLength(1, GridUnitType.Auto),
                                },
                            },
                            BackgroundColor = Color.White,
                            ClassId = member.MemberId
                        };
                        MemberItemGrid.Children.Add(absolute, 0, 0);
                        MemberItemGrid.Children.Add(MemberNameLbl, 1, 0);
                        MemberItemGrid.Children.Add(RightImg, 2, 0);
                        // ClassId carries the member id and StyleId the display name;
                        // MemberTGR_Tapped reads both from the tapped Grid.
                        MemberItemGrid.ClassId = member.MemberId;
                        MemberItemGrid.StyleId = member.Name;
                        MemberItemGrid.GestureRecognizers.Add(memberTGR);

                        memberListSL.Children.Add(MemberItemGrid);
                    }
                    // Load more appears only for a full page outside a search, so 10 returned
                    // members add the button and 7 do not; search results therefore stop at their
                    // first page.
                    if (getSearchResults.PagedMembers.Count >= pagesize && !isSearch)
                    {
                        memberListSL.Children.Add(loadMoreButton);
                    }
                }
                else if (getSearchResults == null || memberListSL.Children.Count == 0)
                {
                    memberListSL.Children.Add(new MessageInnerCell("No member found"));
                }
            }
            catch (Exception e)
            {
                // For a later page, the counter goes back one (page 3 failing leaves PageNo at 2)
                // and the button is restored, so the next click asks for page 3 again.
                if (pageNo > 1)
                {
                    PageNo = pageNo - 1;
                    if (!memberListSL.Children.Contains(loadMoreButton))
                    {
                        memberListSL.Children.Add(loadMoreButton);
                    }
                }
                ClosePopup();
                await Application.Current.MainPage.DisplayAlert("Information", "Unable to load members. Please try again.", "OK");
            }
            finally
            {
                // Runs on every path, so the overlay is closed even after the alert.
                ClosePopup();
            }
        }

        void SearchTGR_Tapped(object sender, EventArgs e)
        {
            // The icon acts as the mode flag: the search icon runs a search and switches to the
            // cross, and the cross clears the text and reloads the unfiltered list.
            if (searchImage.Source == CustomImages.NewSearchIconImageSource || sender.IsNull())
            {
                // With empty text in search mode, the tap does nothing.
                if (!string.IsNullOrEmpty(memberSearchEntry.Text))
                {
                    // LoadData is async void, so the icon changes as soon as the request starts,
                    // not when it ends.
                    LoadData(1, true);
                    searchImage.Source = CustomImages.CrossImageSource;
                }
            }
            else
            {
                // The icon is reset before the text is cleared, so the TextChanged handler that
                // the clearing fires finds the search icon and changes nothing.
                searchImage.Source = CustomImages.NewSearchIconImageSource;
                memberSearchEntry.Text = string.Empty;
                // Called without the search flag, so Load more can appear again for the full list.
                LoadData(1);
            }
        }
        /// <summary>
        /// Reached from the entry's return key; it passes a null sender and null args into the tap
        /// handler.
        /// </summary>
        public void Searched()
        {
            SearchTGR_Tapped(null, null);
        }
        void MemberSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Editing the text after a search turns the cross back into the search icon, so the
            // next tap searches the new text instead of clearing it.
            if (searchImage.Source == CustomImages.CrossImageSource)
            {
                searchImage.Source = CustomImages.NewSearchIconImageSource;
            }
        }
        /// <summary>
        /// The page counter advances before the request, so page 2 is the first page asked for
        /// here. LoadData rolls the counter back if the request fails.
        /// </summary>
        void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            PageNo++;
            LoadData(PageNo);
        }

        async void MemberTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Each row Grid carries the shared recognizer, so sender is the row that was
                // tapped.
                var item = sender as Grid;
                string memberid = item.ClassId;

                // Names are compared in lower case, so a row named "Anonymous" is blocked too.
                if (item.StyleId.ToLower().Equals("anonymous"))
                {
                    // The alert is not awaited; the handler returns while it is showing.
                    Application.Current.MainPage.DisplayAlert("Information", "Sorry you cannot view this member as they are anonymous", "Cancel");
                    return;
                }
                // A new detail view is created for each tap and given the row's member id.
                new MemberDetailSubView().LoadDetail(memberid);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Closes the overlay after every tap, including the anonymous case.
                ClosePopup();
            }
        }

        /// <summary>
        /// Does the same width sync as the SizeChanged lambda in the constructor.
        /// </summary>
        void HandleSizeChanged(object sender, EventArgs e)
        {
            loadMoreButton.WidthRequest = base.Content.Width;
            loadMoreButton.MinimumWidthRequest = base.Content.Width;
        }
    }
}
