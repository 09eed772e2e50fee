/*
 * Shows the current community's ladders on a page with two tabs, Current and Finished. Each tab is
 * a StackLayout, and ShowTab makes exactly one of them visible. The constructor builds the header,
 * the tab strip and both lists inside a scroll view, shows the Current tab and starts LoadLadders.
 * LoadLadders clears both lists and fetches ladder data for the user and community behind a
 * loading popup. It then fills each list with one cell per ladder, or with a placeholder message.
 * Two static flags on MethodExtensions are cleared by each load, and OnAppearing checks them to
 * decide whether to fetch again.
 */
using System;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using RenraRix.Controls;
using RenraRix.Helpers;

namespace RenraRix
{
    public class LadderList : CustomContentPage
    {
        LoadingView ProgressLoadingView;

        HeaderView MyHeader;
        FooterView MyFooter;

        HeaderWithLableView HeaderView;
        StackLayout RunningLadderView;
        StackLayout FinishedLadderView;

        /// <summary>
        /// Tab names given to TabSection; the selection handler compares against these same
        /// strings, so renaming a tab means renaming it in the handler too.
        /// </summary>
        List<TabBindings> lsttabbinding;
        TabView TabSection;

        public LadderList()
        {
            ProgressLoadingView = new LoadingView("Loading");
            NavigationPage.SetHasNavigationBar(this, false);

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, string.Empty);
            MyFooter = new FooterView();

            HeaderView = new HeaderWithLableView();
			HeaderView.HeaderlblText.Text = string.Concat(Settings.CurrentCommunityName, " - Ladders");

			RunningLadderView = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                IsVisible = false
            };

            FinishedLadderView = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                IsVisible = false
            };

            lsttabbinding = new List<TabBindings>();
            TabSection = new TabView(true, false, true);

            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;

            lsttabbinding.Clear();
			lsttabbinding.Add(new TabBindings { TabName = "Current" });
			lsttabbinding.Add(new TabBindings { TabName = "Finished" });
            TabSection.Bindings = lsttabbinding;
			TabSection.Bind(string.Empty);

			ContentView ScrollView = new ContentView
			{
				Content = new ScrollView
				{
					Content = new StackLayout
					{
                        Children = {HeaderView, TabSection, RunningLadderView, FinishedLadderView },
						Spacing = 0
					},
					Padding = 0
				},
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			PageContent = new StackLayout
			{
                Children = { MyHeader, ScrollView, MyFooter },
                BackgroundColor = Color.White,
				Spacing = 0
			};

            UpdateContent();

			Content.SizeChanged += (sender, e) =>
            {
            };
            // Both lists are created hidden, so without this call nothing would show below the
            // tabs until a tab is chosen.
            ShowTab(1);
            LoadLadders();
        }

        /// <summary>
        /// Receives the tab name rather than an index; any name other than the two handled leaves
        /// the visible list unchanged.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if(e == "Current")
            {
                ShowTab(1);
            }
            else if (e == "Finished")
            {
                ShowTab(2);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadLadders clears both flags before its first await, so the first appearance after
            // the constructor's load does not fetch again; a reload happens only after code
            // elsewhere sets a flag.
            if (MethodExtensions.RefreshLadderList || MethodExtensions.FavouriteActivityChanged)
            {
                LoadLadders();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Id 1 shows the running list and any other id shows the finished list.
        /// </summary>
        void ShowTab(int id)
        {
            if (id == 1)
            {
                RunningLadderView.IsVisible = true;
                FinishedLadderView.IsVisible = false;
            }
            else
            {
                RunningLadderView.IsVisible = false;
                FinishedLadderView.IsVisible = true;
            }
        }

        async void LoadLadders()
        {
            // The flags are reset before anything else, so a reappearance during this load does
            // not start a second fetch.
            MethodExtensions.FavouriteActivityChanged = MethodExtensions.RefreshLadderList = false;
            // Clearing first keeps a reload from appending a second copy of every cell.
            RunningLadderView.Children.Clear();
            FinishedLadderView.Children.Clear();
            LadderServices ladderServices = new LadderServices();
            ShowPopup(ProgressLoadingView, true);

            // Keeps only the part after the first slash, e.g. "communities/42" gives "42"; with no
            // slash IndexOf returns -1, so the whole id is used.
            var communityid = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);

            var ListView = await ladderServices.GetLadderList(Settings.UserName, communityid);

            if (ListView != null)
            {
                if (ListView.CurrentLadders.Count > 0)
                {
                    foreach (var item in ListView.CurrentLadders)
                    {
                        // A ladder becomes openable when the account has the upgraded feature or
                        // its stripped id is in the free list; otherwise CanOpenItem keeps the
                        // value it arrived with.
                        if (ListView.HasUpgradedFeature || ListView.FreeInstanceIds.Contains(item.LadderId.StripCollectionName()))
                        {
                            item.CanOpenItem = true;
                        }
                        AllActivityLadderCell RunningLadderCell = new AllActivityLadderCell(item);
                        RunningLadderView.Children.Add(RunningLadderCell);
                    }
                }
                else
                {
                    RunningLadderView.Children.Add(new MessageInnerCell("No ladders found"));
                    RunningLadderView.Children.Add(new DoubleSeparatorView());
                }

                if (ListView.PastLadders.Count > 0)
                {
                    foreach (var item in ListView.PastLadders)
                    {
						if (ListView.HasUpgradedFeature || ListView.FreeInstanceIds.Contains(item.LadderId.StripCollectionName()))
						{
							item.CanOpenItem = true;
						}
						AllActivityLadderCell PastLadderCell = new AllActivityLadderCell(item);	
						FinishedLadderView.Children.Add(PastLadderCell);
                    }
                }
				else
				{
                    FinishedLadderView.Children.Add(new MessageInnerCell("No ladders found"));
					FinishedLadderView.Children.Add(new DoubleSeparatorView());
				}
            }
            else
            {
                // A null result gives both tabs the message, without the separator added in the
                // empty-list case.
                RunningLadderView.Children.Add(new MessageInnerCell("No ladders found"));
                FinishedLadderView.Children.Add(new MessageInnerCell("No ladders found"));
            }
            // Closes the popup shown before the fetch, once both lists have been filled.
            ClosePopup();
        }
    }
}
