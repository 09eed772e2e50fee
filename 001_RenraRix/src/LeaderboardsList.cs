/*
 * Shows the current community's leaderboards in two lists, current and finished, under a two-tab
 * selector. The first time the page appears, and later only when
 * MethodExtensions.FavouriteActivityChanged is set, it clears both lists and shows a loading
 * popup. It then requests the community's leaderboards and fills each list with cells or a "not
 * found" message. Switching tabs only toggles which prebuilt list is visible and never fetches
 * again. Administrators also get an Add new button, which opens the comingsoonPopupContent popup.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class LeaderboardsList : CustomContentPage
    {
        /// <summary>
        /// Shown at the start of LoadPlayerLeaderboards and closed by ClosePopup at its end, so it
        /// covers the whole request.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Makes the first OnAppearing always load; after that, a reload happens only when the
        /// shared changed flag is set.
        /// </summary>
        bool FirstTime = true;
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        FooterView MyFooter = new FooterView();
        HeaderWithLableView HeaderView = new HeaderWithLableView();
        /// <summary>
        /// Row above the tabs that holds the community name on the left and the Add new button
        /// pushed to the right.
        /// </summary>
        StackLayout AddNewstk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(15, 5, 15, 5),
            Spacing = 0,
            HeightRequest = 40,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
        };
        MyLabel CommunityNamelbl = new MyLabel
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Text = Settings.CurrentCommunityName,
            TextColor = Color.Black
        };
        /// <summary>
        /// Starts hidden and becomes visible only after a non-null response, and then only when
        /// Settings.IsAdministrator is true.
        /// </summary>
        MyButton AddNewBtn = new MyButton
        {
            Text = "Add new",
            Style = CustomStyles.ThinAdminButtonStyle,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = CustomColors.AddNewColorHex,
            BorderColor = CustomColors.AddNewColorHex,
            IsVisible = false
        };
        AvailableOnWebsitePopupContent comingsoonPopupContent = new AvailableOnWebsitePopupContent
        {
            PageTitle = "Leaderboards"
        };
        StackLayout LeaderboardList = new StackLayout
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Padding = 0
        };
        /// <summary>
        /// Starts hidden so that only the current list shows until the "Finished leaderboards" tab
        /// is picked.
        /// </summary>
        StackLayout FinishedLeaderboardList = new StackLayout
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Padding = 0,
            IsVisible=false
        };        
        /// <summary>
        /// The TabName strings added below must match, character for character, the strings
        /// compared in TabSection_SelectedIndexChanged, or selecting that tab changes nothing.
        /// </summary>
        List<TabBindings> lsttabbinding;
        TabView TabSection = new TabView(true, false, true);
        public LeaderboardsList()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - Leaderboards";
            AddNewBtn.IsVisible = false;

            AddNewstk.Children.Add(CommunityNamelbl);
            AddNewstk.Children.Add(AddNewBtn);
            AddNewBtn.Clicked += (sender, e) =>
            {
                // The popup is shown first and then refreshed with UpdateView.
                ShowPopup(comingsoonPopupContent, 0, 0, true);
                comingsoonPopupContent.UpdateView();
            };
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;
            lsttabbinding = new List<TabBindings>();
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings { TabName = "Current leaderboards" });
            lsttabbinding.Add(new TabBindings { TabName = "Finished leaderboards" });
            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");
            ScrollView scrollViewContent = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                        HeaderView,AddNewstk,
                        TabSection,LeaderboardList,FinishedLeaderboardList
                    },
                    Spacing = 0
                },
                Padding = 0
            };

            // ScrollView that holds the title, the name row, the tabs and both lists, so they
            // scroll together between the fixed header and footer.
            ScrollView scrollView = scrollViewContent;
            ContentView ct = new ContentView
            {
                Content = scrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            ContentView ContentSection = ct;
            this.PageContent = new StackLayout
            {
                Children = {
                    MyHeader, ContentSection, MyFooter
                },
                BackgroundColor = Color.White,
                Spacing = 0
            };
            this.UpdateContent();
            this.Content.SizeChanged += (sender, e) =>
            {
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading also clears both lists, so appearing again without the flag set keeps what
            // was loaded before.
            if (FirstTime || MethodExtensions.FavouriteActivityChanged)
            {
                FirstTime = false;
                // LoadPlayerLeaderboards is async void and is not awaited, so OnAppearing returns
                // before any data arrives.
                LoadPlayerLeaderboards();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
        /// <summary>
        /// e is the selected tab's name. A string that matches neither name leaves both lists'
        /// visibility unchanged.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if (e == "Current leaderboards")
            {
                LeaderboardList.IsVisible = true;
                FinishedLeaderboardList.IsVisible = false;
            }
            else if (e == "Finished leaderboards")
            {
                FinishedLeaderboardList.IsVisible = true;
                LeaderboardList.IsVisible = false;
            }
        }
        private async void LoadPlayerLeaderboards()
        {
            // Both lists are emptied first so that a reload replaces the cells instead of adding a
            // second copy.
            LeaderboardList.Children.Clear();
            FinishedLeaderboardList.Children.Clear();
            LeaderboardServices service = new LeaderboardServices();
            ShowPopup(ProgressLoadingView, true);
            // Keeps the text after the first slash, so "communities/42" gives "42". With no slash,
            // IndexOf returns -1, the start index becomes 0 and the whole id is kept.
            var id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
            DisplayLeaderboard.BaseCommunityInputData inputbasecommunityInput = new DisplayLeaderboard.BaseCommunityInputData();
            inputbasecommunityInput.Id = id;
            inputbasecommunityInput.Username = Settings.UserName;
            inputbasecommunityInput.Slug = Settings.CurrentCommunitySlug;
            ListLeaderboardItem.ListLeaderboardInput leaderboardInput = new ListLeaderboardItem.ListLeaderboardInput();
            leaderboardInput.BaseCommunityInput = inputbasecommunityInput;
            // The community id, user name and slug go into the request wrapper, and the call's
            // result feeds both lists.
            var response = await service.GetLeaderboardList(leaderboardInput);
            if (response != null)
            {
                AddNewBtn.IsVisible = Settings.IsAdministrator;

                if (response != null && response.Leaderboards != null && response.Leaderboards.Count > 0)
                {
                    foreach (var item in response.Leaderboards)
                    {
                        // An item becomes openable when the community has the upgraded feature or
                        // when its id, with the collection name stripped, is in FreeInstanceIds.
                        // Otherwise CanOpenItem keeps whatever value the item already had.
                        if (response.HasUpgradedFeature || (response.FreeInstanceIds.IsNotNull() && response.FreeInstanceIds.Contains(item.LeaderboardId.StripCollectionName())))
                        {
                            item.CanOpenItem = true;
                        }
                        LeaderboardList.Children.Add(new AllActivityLeaderboardCellView(item));
                    }
                }
                else
                {
                    // Also reached when Leaderboards is null or empty, so the current tab is never
                    // left blank.
                    LeaderboardList.Children.Add(new MessageInnerCell("No Leaderboard found"));
                }
                if (response != null && response.FinishedLeaderboards != null && response.FinishedLeaderboards.Count > 0)
                {
                    foreach (var item in response.FinishedLeaderboards)
                    {
                        // Finished items follow the same openable rule as the current ones.
                        if (response.HasUpgradedFeature || (response.FreeInstanceIds.IsNotNull() && response.FreeInstanceIds.Contains(item.LeaderboardId.StripCollectionName())))
                        {
                            item.CanOpenItem = true;
                        }

                        FinishedLeaderboardList.Children.Add(new AllActivityLeaderboardCellView(item));
                    }
                }
                else
                {
                    FinishedLeaderboardList.Children.Add(new MessageInnerCell("No Finished leaderboard found"));
                }
            }
            else
            {
                // A null response puts the message in both lists, and the Add new button stays
                // hidden.
                LeaderboardList.Children.Add(new MessageInnerCell("No Leaderboard found"));
                FinishedLeaderboardList.Children.Add(new MessageInnerCell("No Finished leaderboard found"));
            }
            ClosePopup();
            // Clearing the shared flag stops the next OnAppearing from reloading until other code
            // sets it again.
            MethodExtensions.FavouriteActivityChanged = false;
        }
    }
}
