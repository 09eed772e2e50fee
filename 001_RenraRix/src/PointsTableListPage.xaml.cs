/*
 * Shows the current community's points tables on a page with two tabs, current and completed. The
 * constructor builds a header and two stacked lists inside one ScrollView, then wires a TabView
 * whose tab names decide which list is visible. It then starts an asynchronous load that it does
 * not wait for. The load fetches both table lists through PointsTableService, fills each list with
 * rows and separators, and falls back to a "No points tables found" message when there is no data,
 * the service reports errors, or an exception is thrown.
 */
using System;
using RenraRix.Common;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;

using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;

namespace RenraRix
{
	public class PointsTableListPage : CustomContentPage
	{
		/// <summary>
		/// Popup shown for the length of the service call.
		/// </summary>
		private LoadingView ProgressLoadingView;

        HeaderView MyHeader;

        /// <summary>
        /// Both lists share one ScrollView, and only their IsVisible flags decide which one is
        /// shown.
        /// </summary>
        StackLayout CurrentPointTablesListView, CompletedPointTablesListView;
        /// <summary>
        /// These tab names are matched as exact strings in TabSection_SelectedIndexChanged.
        /// </summary>
        List<TabBindings> lsttabbinding = new List<TabBindings>();

        private TabView TabSection;

        public PointsTableListPage()
		{
            ProgressLoadingView = new LoadingView("Loading");
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex;
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");

            NavigationPage.SetHasNavigationBar(this, false);


            CurrentPointTablesListView = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false,
            };

            CompletedPointTablesListView = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false,
            };

            TabSection = new TabView(true, false, true);
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;
            // Clearing first keeps the list to exactly two tabs.
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings() { TabName = "Current point tables" });
            lsttabbinding.Add(new TabBindings() { TabName = "Completed point tables" });

            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");

            PageContent = new StackLayout
            {
                Children = {
                    MyHeader,
                    new ScrollView
                    {
                        BackgroundColor = Color.White,
                        Padding=0,
                        Content = new StackLayout
                        {
                            Children = {
                                CurrentPointTablesListView,
                                CompletedPointTablesListView
                            },
                            BackgroundColor =  Color.White,
                            Spacing = 0,
                        },

                    }
                },
                BackgroundColor = Color.White,
                Spacing = 0,
            };




            UpdateContent();


            Content.SizeChanged += (sender, e) =>
            {

            };

            // Both lists start hidden, so the current tab is shown before the data arrives.
            ShowTab(1);
            // This is async void, so the constructor returns while the load is still running;
            // exceptions are handled inside the method itself.
            LoadPointsTableList();
		}

        /// <summary>
        /// Compares the tab's text, not its index. Any string other than the two names leaves
        /// visibility unchanged, so renaming a tab needs a matching change here.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if (e == "Current point tables")
            {
                ShowTab(1);
            }
            else if (e == "Completed point tables")
            {
                ShowTab(2);
            }
        }

        /// <summary>
        /// An id of 1 shows the current list, and any other value shows the completed list.
        /// </summary>
        void ShowTab(int id)
        {
            if (id == 1)
            {
                CurrentPointTablesListView.IsVisible = true;
                CompletedPointTablesListView.IsVisible = false;
            }
            else
            {
                CurrentPointTablesListView.IsVisible = false;
                CompletedPointTablesListView.IsVisible = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Rebuilds both lists from one service call, keyed by the stored community id and user
        /// name.
        /// </summary>
        async void LoadPointsTableList()
        {
            try
            {
                // The lists are cleared first so that loading again does not duplicate rows.
                CurrentPointTablesListView.Children.Clear();
                CompletedPointTablesListView.Children.Clear();
                PointsTableService service = new PointsTableService();
                ShowPopup(ProgressLoadingView, true);
                PointsTableListView data = await service.GetPointsTableList(Settings.CurrentCommunityIdWithoutCollection, Settings.UserName);
                // The popup is closed before the result is examined, so any error dialog below is
                // awaited with it already closed.
                ClosePopup();

                if (data != null)
                {
                    // Only the first reported error is shown, and both tabs then get the empty
                    // message even if some tables came back.
                    if (data.Errors != null && data.Errors.Count > 0)
                    {
                        await MethodExtensions.ErrorMessage(null, data.Errors[0]);

                        CurrentPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                        CurrentPointTablesListView.Children.Add(new DoubleSeparatorView());
                        CompletedPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                        CompletedPointTablesListView.Children.Add(new DoubleSeparatorView());
                    }
                    else
                    {
                        // Each table adds two children, its row and a SeparatorView, so n tables
                        // produce 2n children.
                        if (data.PointTables != null && data.PointTables.Count > 0)
                        {
                            foreach (var item in data.PointTables)
                            {
                                // Copies the favourite flag from the TableResults entry whose Id
                                // matches this table's Value. When no entry matches, or
                                // TableResults is missing, the table keeps its own flag.
                                item.IsFavourite = data.TableResults?.Where(x => x.Id == item.Value).FirstOrDefault()?.IsFavourite ?? item.IsFavourite;
                                var descrow = new AllActivityPointsTablesCellView(item);
                                CurrentPointTablesListView.Children.Add(descrow);
                                CurrentPointTablesListView.Children.Add(new SeparatorView());
                            }
                        }
                        else
                        {
                            CurrentPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                            CurrentPointTablesListView.Children.Add(new DoubleSeparatorView());
                        }

                        if (data.FinishedPointTables != null && data.FinishedPointTables.Count > 0)
                        {
                            foreach (var item in data.FinishedPointTables)
                            {
                                // Same lookup for finished tables. If TableResults holds Id 7 with
                                // IsFavourite true, a table with Value 7 becomes a favourite,
                                // while Value 8 finds no match and keeps its own flag; with
                                // duplicate Ids the first match wins.
                                item.IsFavourite = data.TableResults?.Where(x => x.Id == item.Value).FirstOrDefault()?.IsFavourite ?? item.IsFavourite;
                                var descrow = new AllActivityPointsTablesCellView(item);
                                CompletedPointTablesListView.Children.Add(descrow);
                                CompletedPointTablesListView.Children.Add(new SeparatorView());
                            }
                        }
                        else
                        {
                            CompletedPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                            CompletedPointTablesListView.Children.Add(new DoubleSeparatorView());
                        }
                    }
                }
                else
                {
                    // A null response is treated the same as an empty one on both tabs.
                    CurrentPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                    CurrentPointTablesListView.Children.Add(new DoubleSeparatorView());
                    CompletedPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                    CompletedPointTablesListView.Children.Add(new DoubleSeparatorView());
                }

				ClosePopup();
            }
            catch (Exception ex)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
                // Rows added before the exception are removed so that a half-filled list is not
                // left under the message.
                CurrentPointTablesListView.Children.Clear();
                CompletedPointTablesListView.Children.Clear();

                CurrentPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                CurrentPointTablesListView.Children.Add(new DoubleSeparatorView());
                CompletedPointTablesListView.Children.Add(new MessageInnerCell("No points tables found"));
                CompletedPointTablesListView.Children.Add(new DoubleSeparatorView());

			}
			finally
			{
				// Runs on every path, so the popup is closed even if an error dialog throws.
				ClosePopup();
			}
        }
    }
}
