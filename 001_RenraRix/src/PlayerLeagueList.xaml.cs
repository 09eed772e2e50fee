/*
 * Shows the leagues of the current community in two tabs, Current and Completed, each backed by
 * its own stack of cells. The constructor builds the layout and wires the tab events, then opens
 * the Current tab and starts the first fetch. LoadPlayerLeagues fetches the leagues, rebuilds both
 * stacks and marks which items can be opened. Changing tabs only toggles which stack is visible.
 * Appearing again refetches only while the shared FavouriteActivityChanged flag is set, and each
 * load clears that flag.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    public class PlayerLeagueList : CustomContentPage
    {
        #region Controls
        readonly LoadingView ProgressLoadingView;

        readonly HeaderView MyHeader;

        readonly StackLayout LeagueListView = new StackLayout
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Padding = 0
        };

        readonly FooterView MyFooter;
        readonly HeaderWithLableView HeaderView;

        public static double PageWidth = 0;

        /// <summary>
        /// Starts hidden, like the completed stack below; ShowTab decides which one is visible, so
        /// at most one shows once it has run.
        /// </summary>
        StackLayout CurrentPlayerLeagueListView = new StackLayout
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Padding = 0,
            IsVisible = false,
        };

        StackLayout CompletedPlayerLeagueListView = new StackLayout
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Padding = 0,
            IsVisible = false,
        };

        /// <summary>
        /// The TabName strings added to this list must match the strings compared in
        /// TabSection_SelectedIndexChanged, or selecting that tab does nothing.
        /// </summary>
        List<TabBindings> lsttabbinding = new List<TabBindings>();
        TabView TabSection;
        #endregion

        #region Constructor
        public PlayerLeagueList()
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            HeaderView = new HeaderWithLableView();
            MyFooter = new FooterView();

            // The header reads as the community name, then " - ", then the league title string.
            this.HeaderView.HeaderlblText.Text = Helpers.Settings.CurrentCommunityName + " - " + MethodExtensions.LeagueTitleString;

            TabSection = new TabView(upperCase: true, showSeprator: false, showBelowUnderline: true);
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;

            NavigationPage.SetHasNavigationBar(this, false);
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings { TabName = "Current" });
            lsttabbinding.Add(new TabBindings { TabName = "Completed" });
            TabSection.Bindings = lsttabbinding;
            TabSection.Bind(string.Empty);


            ContentView CommonEventListView = new ContentView
            {
                Content = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children = {
                            HeaderView,
                            TabSection,
                            CurrentPlayerLeagueListView,
                            CompletedPlayerLeagueListView
                            },
                        Spacing = 0,
                    },
                    Padding = 0
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Stacks the page header, the scrolling body with both league lists, and the footer
            // from top to bottom.
            PageContent = new StackLayout
            {
                Children = { MyHeader, CommonEventListView, MyFooter },
                BackgroundColor = Color.White,
                Spacing = 0,
            };

            UpdateContent();

            // PageWidth is static, so the last nonzero width measured on any instance is shared by
            // every user of it. A zero width is skipped so it never overwrites a real measurement,
            // and any exception is swallowed.
            Content.SizeChanged += (object sender, EventArgs e) =>
            {
                try
                {
                    if (Content.Width != 0)
                    {
                        PageWidth = Content.Width;
                    }
                }
                catch (Exception)
                {

                }
            };

            // Both stacks start hidden, so this call makes Current the visible tab before any data
            // arrives.
            ShowTab(1);
            LoadPlayerLeagues();
        }
        #endregion

        #region Events

        /// <summary>
        /// The tab view reports the selected tab by its name, not by its index; a name other than
        /// these two leaves the visible stack unchanged.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if (e == "Current")
            {
                ShowTab(1);
            }
            else if (e == "Completed")
            {
                ShowTab(2);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Refetches only when the shared flag is set, so returning to the page without that
            // change keeps the lists already built.
            if (MethodExtensions.FavouriteActivityChanged)
            {
                LoadPlayerLeagues();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection each time the page is hidden.
            GC.Collect();
        }
        #endregion

        /// <summary>
        /// Id 1 shows Current; any other value shows Completed.
        /// </summary>
        private void ShowTab(int id)
        {
            if (id == 1)
            {
                CurrentPlayerLeagueListView.IsVisible = true;
                CompletedPlayerLeagueListView.IsVisible = false;
            }
            else
            {
                CurrentPlayerLeagueListView.IsVisible = false;
                CompletedPlayerLeagueListView.IsVisible = true;
            }
        }

        /// <summary>
        /// This is async void, so callers can't await it, and its errors stay inside its own catch
        /// block.
        /// </summary>
        private async void LoadPlayerLeagues()
        {
            try
            {
                PlayerLeagueServices MyPlayerLeagueService = new PlayerLeagueServices();

                ShowPopup(ProgressLoadingView, true);

                // Keeps the text after the first "/", so "abc/123" becomes "123". With no "/",
                // IndexOf returns -1, the start becomes 0 and the whole id is used.
                var strCommunityInstanceids = Helpers.Settings.CurrentCommunityId.Substring(Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1);
                var ListView = await MyPlayerLeagueService.GetLeagueList(Helpers.Settings.UserName, strCommunityInstanceids);
                // Clears both stacks after the await and before refilling them, so a reload from
                // OnAppearing replaces the old cells instead of appending to them.
                CurrentPlayerLeagueListView.Children.Clear();
                CompletedPlayerLeagueListView.Children.Clear();
                if (ListView != null)
                {
                    if (ListView.ActiveLeagues.Count > 0)
                    {
                        foreach (var view in ListView.ActiveLeagues)
                        {
                            // An item can be opened when the account has the upgraded feature, or
                            // when its league id, with the collection name stripped, is in the
                            // free id list. Otherwise CanOpenItem keeps the value the service
                            // returned.
                            if ((ListView.HasUpgradedFeature) ||
                            (MethodExtensions.IsNotNull(ListView.FreeInstanceIds) && ListView.FreeInstanceIds.Contains(view.LeagueId.StripCollectionName())))
                            {
                                view.CanOpenItem = true;
                            }
                            var PlayerLeagueCell = new AllActivityPlayerLeagueCell(view);
                            CurrentPlayerLeagueListView.Children.Add(PlayerLeagueCell);
                            // Each cell is followed by a separator, so a list of n leagues holds
                            // 2n children, ending with a separator.
                            CurrentPlayerLeagueListView.Children.Add(new SeparatorView());
                        }
                    }
                    else
                        CurrentPlayerLeagueListView.Children.Add(new MessageInnerCell("No leagues found"));

                    // Finished leagues go through the same open check and cell building as active
                    // ones, but into the Completed stack.
                    if (ListView.FinishedLeagues.Count > 0)
                    {
                        foreach (var view in ListView.FinishedLeagues)
                        {
                            if (ListView.HasUpgradedFeature ||
                            (MethodExtensions.IsNotNull(ListView.FreeInstanceIds) && ListView.FreeInstanceIds.Contains(view.LeagueId.StripCollectionName())))
                            {
                                view.CanOpenItem = true;
                            }
                            var PlayerLeagueCell = new AllActivityPlayerLeagueCell(view);
                            CompletedPlayerLeagueListView.Children.Add(PlayerLeagueCell);
                            CompletedPlayerLeagueListView.Children.Add(new SeparatorView());
                        }
                    }
                    else
                        CompletedPlayerLeagueListView.Children.Add(new MessageInnerCell("No leagues found"));
                }
                else
                {
                    // A null result shows the empty message on both tabs, the same as when both
                    // lists come back empty.
                    CurrentPlayerLeagueListView.Children.Add(new MessageInnerCell("No leagues found"));
                    CompletedPlayerLeagueListView.Children.Add(new MessageInnerCell("No leagues found"));
                }
                // Only reached on success; if the call or cell building throws, the catch below
                // closes the loading popup.
                ClosePopup();
            }
            catch (Exception ex)
            {
                ClosePopup();
                // Hands the exception to the shared handler after closing the popup, so a failed
                // load never leaves the loading view on screen.
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // Clears the flag on success and on failure alike, so OnAppearing won't refetch
                // again until something sets it.
                MethodExtensions.FavouriteActivityChanged = false;
            }
        }

        /// <summary>
        /// Does the same as the SizeChanged lambda in the constructor: it stores the content width
        /// in PageWidth when that width is nonzero.
        /// </summary>
        private void Content_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (Content.Width != 0)
                {
                    PageWidth = Content.Width;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
