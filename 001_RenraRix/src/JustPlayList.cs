/*
 * Builds a page that lists arrangements for the current community in two tabs: one for the
 * signed-in member's own and attended arrangements, and one for the wider set. The constructor
 * builds the layout once and selects the first tab. Each time the page appears, LoadJustPlay
 * clears both lists, fetches data through JustPlayServices using the stored user name and
 * community id, and refills them. Switching tabs only changes which of the two filled stacks is
 * visible, so it never reloads data. The Add new button stays hidden until a response arrives,
 * then opens ManageJustPlay or the subscription upgrade view depending on SubscriptionHelper.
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
    public class JustPlayList : CustomContentPage
    {
        /// <summary>
        /// Shown as a popup around the service call in LoadJustPlay and closed once loading
        /// finishes.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");


        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        FooterView MyFooter = new FooterView();
        HeaderWithLableView HeaderView = new HeaderWithLableView();

        /// <summary>
        /// Horizontal bar holding the community name on the left and the Add new button pushed to
        /// the right by EndAndExpand.
        /// </summary>
        StackLayout AddNewstk;
        MyLabel CommunityNamelbl;
        MyButton AddNewBtn;

        /// <summary>
        /// Both list stacks sit in the same scroll area one after the other; ShowTab keeps exactly
        /// one of them visible.
        /// </summary>
        StackLayout MyArrangementListView;
        StackLayout AllArrangementListView;

        /// <summary>
        /// Each tab's TabName is the string that TabSection_SelectedIndexChanged matches, so a
        /// renamed tab must be renamed in both places.
        /// </summary>
        List<TabBindings> lsttabbinding = new List<TabBindings>();

        TabView TabSection = new TabView(true, false, true);
        /// <summary>
        /// This label is not placed in any layout here; its Text only serves as the suffix appended
        /// to the header text after loading.
        /// </summary>
        public MyLabel ActivitylblText;

        public JustPlayList()
        {
            AddNewstk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 5, 15, 5),
                Spacing = 0,
                HeightRequest = 40,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
            };

            CommunityNamelbl = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = Settings.CurrentCommunityName,
                TextColor = Color.Black
            };

            // Starts hidden and is shown only after LoadJustPlay gets a non-null response.
            AddNewBtn = new MyButton { Text = "Add new", Style = CustomStyles.ThinAdminButtonStyle, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, BackgroundColor = CustomColors.AddNewColorHex, BorderColor = CustomColors.AddNewColorHex, IsVisible = false };

            MyArrangementListView = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false
            };

            AllArrangementListView = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false
            };

            ActivitylblText = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.MyLabelWhiteFontStyle
            };

            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex;
            NavigationPage.SetHasNavigationBar(this, false);
            AddNewBtn.IsVisible = false;
            AddNewstk.Children.Add(CommunityNamelbl);
            AddNewstk.Children.Add(AddNewBtn);

            // The subscription check runs on every click, so a change in subscription state takes
            // effect without rebuilding the page.
            AddNewBtn.Clicked += (sender, e) =>
            {
                if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                    Navigation.PushAsync(new ManageJustPlay());
                else
                    ShowSubscriptionUpgradeView();
            };

            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings { TabName = "My Arrangements" });
            lsttabbinding.Add(new TabBindings { TabName = "All Arrangements" });
            TabSection.Bindings = lsttabbinding;
            // The binding list must be assigned before Bind is called, because Bind works from
            // Bindings.
            TabSection.Bind("");

            // We have a scrollable area inside our page
            var scrollView = new ScrollView
            {
                Padding = 0,
                Content = new StackLayout
                {
                    Children = { 
                        HeaderView,
                        AddNewstk,
                        TabSection,
                        new DoubleSeparatorView(),
                        MyArrangementListView,
                        AllArrangementListView
                    },
                    Spacing = 0,
                }
            };
            var ContentView = new ContentView
            {
                Content = scrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            PageContent = new StackLayout
            {
                Children = {
                    MyHeader,
                    ContentView,
                    MyFooter
                },
                Spacing = 0
            };
            UpdateContent();
            Content.SizeChanged += (sender, e) =>
            {

            };
            // The page opens on My Arrangements, and the visibility flags set here replace the
            // IsVisible = false given to both stacks.
            ShowTab(1);
        }

        /// <summary>
        /// The event passes the tab's name rather than its index. A name that matches neither tab
        /// leaves the current tab showing.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if (e == "My Arrangements")
                ShowTab(1);
            else if (e == "All Arrangements")
                ShowTab(2);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads every time the page comes into view, including when returning from
            // ManageJustPlay, so newly added arrangements appear.
            LoadJustPlay();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
        /// <summary>
        /// Any id other than 1 shows the All Arrangements stack.
        /// </summary>
        private void ShowTab(int id)
        {
            if (id == 1)
            {
                MyArrangementListView.IsVisible = true;
                AllArrangementListView.IsVisible = false;
            }
            else
            {
                MyArrangementListView.IsVisible = false;
                AllArrangementListView.IsVisible = true;
            }
        }

        /// <summary>
        /// Declared async void because it is started from OnAppearing without being awaited. Any
        /// exception is caught inside, and ClosePopup runs after the catch, so the loading popup is
        /// closed whether or not the load succeeds.
        /// </summary>
        private async void LoadJustPlay()
        {
            try
            {
                // Clearing first keeps repeated appearances from stacking duplicate cells.
                MyArrangementListView.Children.Clear();
                AllArrangementListView.Children.Clear();
                JustPlaySearchInputModel userInput = new JustPlaySearchInputModel();
                userInput.UserName = Settings.UserName;
                userInput.CommunityId = Settings.CurrentCommunityId;
                JustPlaySearchInputDetailModel inputDetail = new JustPlaySearchInputDetailModel { JustPlaySearchInputDetail = userInput };
                
                var cs = new JustPlayServices();
                ShowPopup(ProgressLoadingView, true);

                var res = await cs.JustPlayList(inputDetail);
                if (res!=null)
                {
                    AddNewBtn.IsVisible = true;
                    // When QuickPlayString is null, the label keeps whatever text an earlier load
                    // set, and the header reuses it.
                    if (res.QuickPlayString != null)
                    {
                        ActivitylblText.Text = " - " + res.QuickPlayString;
                    }
                    HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + ActivitylblText.Text;
                    // My Arrangements is filled in two passes: arrangements the member arranged
                    // come first, then other arrangements they are taking part in.
                    if (res.Arrangements.Count > 0)
                    {
                        try
                        {
                            // Each cell is followed by a separator. An exception while building
                            // one cell drops only that cell, and the loop continues.
                            foreach (var item in res.Arrangements.FindAll(x => x.Arranger.Id == res.MemberId))
                            {
                                try
                                {
                                    JustPlayCellView ItemCellView = new JustPlayCellView(item, res.MemberId, false, 25);
                                    MyArrangementListView.Children.Add(ItemCellView);
                                    MyArrangementListView.Children.Add(new SeparatorView());
                                }
                                catch (Exception ex)
                                {

                                }

                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        try
                        {
                            // For other people's arrangements, the member's own entry in
                            // PreferenceList decides visibility. If there is no entry, attended is
                            // null, the property access throws, and the inner catch skips that
                            // arrangement.
                            foreach (var item in res.Arrangements.FindAll(x => x.Arranger.Id != res.MemberId))
                            {
                                try
                                {
                                    var attended = item.PreferenceList.Find(m => m.MemberId == res.MemberId);
                                    // Example: with MemberId 7, an arrangement by member 3 whose
                                    // entry for 7 has Attending true and Notified true is listed.
                                    // If Notified is false, the arrangement is left out.
                                    if (attended.Attending != false && attended.Notified)
                                    {
                                        JustPlayCellView ItemCellView = new JustPlayCellView(item, res.MemberId, false, 25);
                                        MyArrangementListView.Children.Add(ItemCellView);
                                        MyArrangementListView.Children.Add(new SeparatorView());
                                    }
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else
                        MyArrangementListView.Children.Add(new MessageInnerCell("No arrangements found"));

                    // All Arrangements makes a single pass over AllArrangements in the order the
                    // service returns them.
                    if (res.AllArrangements.Count > 0)
                    {
                        try
                        {
                            foreach (var item in res.AllArrangements)
                            {
                                try
                                {
                                    // The cell is built before the visibility test. If its
                                    // constructor throws, the item is skipped even when it would
                                    // have been shown.
                                    JustPlayCellView ItemCellView = new JustPlayCellView(item, res.MemberId, false, 25);
                                    // Arrangements the member arranged or can view are shown
                                    // without checking their preference entry. All others go
                                    // through the same attending and notified rule used for My
                                    // Arrangements.
                                    if (item.Arranger.Id == res.MemberId || item.IsViewer)
                                    {
                                        AllArrangementListView.Children.Add(ItemCellView);
                                        AllArrangementListView.Children.Add(new SeparatorView());
                                    }
                                    else
                                    {
                                        var attended = item.PreferenceList.Find(m => m.MemberId == res.MemberId);
                                        if (attended.Attending != false && attended.Notified)
                                        {
                                            AllArrangementListView.Children.Add(ItemCellView);
                                            AllArrangementListView.Children.Add(new SeparatorView());
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else
                        AllArrangementListView.Children.Add(new MessageInnerCell("No arrangements found"));
                }
                else
                {
                    // A null response puts the empty-state message in both tabs and leaves the Add
                    // new button hidden.
                    MyArrangementListView.Children.Add(new MessageInnerCell("No arrangements found"));
                    AllArrangementListView.Children.Add(new MessageInnerCell("No arrangements found"));
                }
            }
            catch (Exception ex)
            {

            }
            ClosePopup();
        }

        private void AddNewBtn_Clicked(object sender, EventArgs e)
        {
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                Navigation.PushAsync(new ManageJustPlay());
            else
                ShowSubscriptionUpgradeView();
        }
    }
}
