/*
 * Shows one leaderboard as a Xamarin.Forms page. It loads the leaderboard from LeaderboardServices
 * ten rows at a time, draws each participant as a tappable row with a hidden panel of extra data
 * and input fields, and sends the edited values back through LeaderboardSave. The constructor
 * builds the fixed layout, and OnAppearing calls LoadPlayerDetail. That method resets paging,
 * fetches page 1, fills the header and hands the rows to SingleRowUI, while LoadMoreButton_Clicked
 * appends each later page. SingleRowUI and the edit handlers write typed values into the shared
 * PlayerScore dictionary and time controls into lstResultGrid, and getPlayerWithScore reads both
 * when the Result button saves. Result_Clicked decides between starting and saving from the button
 * caption that LoadPlayerDetail last set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common;
using static RenraRix.Common.DisplayLeaderboard;
using static RenraRix.Common.ListLeaderboardItem;
using RenraRix.Common.Models.Users;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.Views.Community.SubView;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Silences three analyser rules about private members that are assigned but not read, which
    /// covers several of the control fields below.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Warning", "IDE0051:Remove unused private member", Justification = "<Pending>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Warning", "IDE0052:Remove unread private members", Justification = "<Pending>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S4487:Unread \"private\" fields should be removed", Justification = "<Pending>")]
    public class LeaderboardSingleRowResult : CustomContentPage
    {
        #region Properties
        /// <summary>
        /// One loading popup shared by every service call on the page; each call shows it with
        /// ShowPopup and hides it with ClosePopup.
        /// </summary>
        private PopupLayoutModel.LoadingView ProgressLoadingView;
        private HeaderView MyHeader;
        private StackLayout MainView;
        private StackLayout AllPlayerDetailView;
        private StackLayout HeaderDetailView;
        /// <summary>
        /// The leaderboard's key. It is sent as InnerId when fetching rows, as ActivityId for the
        /// favourite button, to the follow call and as LeaderboardId when saving.
        /// </summary>
        private string LeaderboardId { get; set; }
        /// <summary>
        /// Starts as the name passed to the constructor and is replaced by the server's name after
        /// each successful load; the follow call sends whichever value is current.
        /// </summary>
        private string LeaderboardName { get; set; }
        private StackLayout HeatsNoteView;
        private MyLabel HeatsNotesLabel;
        private Grid HeaderDetailGrid;
        private MyLabel NoteLabel;
        private MyButton loadMoreButton;
        private Grid NoteLabelCell;
        /// <summary>
        /// Typed result values keyed by participant name, a slash and the input index, for example
        /// "Ana/2" for Ana's third input. Time inputs also store a key with a "time" prefix.
        /// SingleRowUI seeds it with the loaded values, and getPlayerWithScore reads it when
        /// building the save list.
        /// </summary>
        private Dictionary<string, string> PlayerScore;
        private LeaderboardDisplay LeaderboardDetail;
        private MyButton Result; 
        private MyImage ExpandCollapseImage;
        public bool IsTopExpandIcon { get; set; }
        private SeparatorView separatorView1;
        private SeparatorView separatorView2;
        private HeaderWithLableView LabelHeaderView;
        /// <summary>
        /// Replaced with a fresh instance at the start of every LoadPlayerDetail; Load More appends
        /// later pages into its LeaderboardRowsForDisplay list.
        /// </summary>
        private LeaderboardDisplay model;
        /// <summary>
        /// Six input captions copied from the model's InputLabel1 to InputLabel6, indexed by input
        /// number in SingleRowUI, so NumInputs must not exceed six.
        /// </summary>
        private string[] inputLabel;
        /// <summary>
        /// One-based number of the page last requested: LoadPlayerDetail resets it to 1 and
        /// LoadMoreButton_Clicked pre-increments it before each fetch.
        /// </summary>
        private int pageNumber;
        /// <summary>
        /// Fixed at 10 in the constructor and used only to decide whether a rendered page was full
        /// enough to offer Load More.
        /// </summary>
        readonly int pageSize;
        /// <summary>
        /// Reassigned for every input cell SingleRowUI builds, so after rendering it refers only to
        /// the last cell created.
        /// </summary>
        private Grid Result1Grid;
        /// <summary>
        /// Every CustomTimeEntry created by SingleRowUI, one per row and input. getPlayerWithScore
        /// finds entries here by ClassId and removes each one it reads.
        /// </summary>
        private List<CustomTimeEntry> lstResultGrid;
        /// <summary>
        /// Floating favourite toggle drawn over the scrolling content near the lower right corner.
        /// </summary>
        private RenraRix.Views.Community.SubView.FavoriteSubView favoriteSubView;
        #endregion

        /// <summary>
        /// When isFav is null the favourite toggle starts hidden, and it only becomes visible once
        /// a load succeeds and supplies the server's favourite flag.
        /// </summary>
        public LeaderboardSingleRowResult(string leaderboardId, string leaderboardName, bool? isFav = null)
        {
            LeaderboardId = leaderboardId;
            LeaderboardName = leaderboardName;
            pageNumber = 1;
            pageSize = 10;
            // Six slots, one per InputLabel property on the model.
            inputLabel = new string[6];
            PlayerScore = new Dictionary<string, string>();
            lstResultGrid = new List<CustomTimeEntry>();
            // True while the player panels are collapsed; ExpandCollapse_Tapped flips it and
            // reloads the rows in the matching state.
            IsTopExpandIcon = true;
            // The custom HeaderView below supplies the back control, so the platform navigation
            // bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);

            ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            FooterView MyFooter = new FooterView();

            LabelHeaderView = new HeaderWithLableView();
            // Temporary title; after a load it becomes the community name, a dash and the server's
            // leaderboard name.
            LabelHeaderView.HeaderlblText.Text = leaderboardName;
            LabelHeaderView.FollowButtonClicked += LabelHeaderView_FollowButtonClicked;
            LabelHeaderView.FromLeaderboard(MethodExtensions.CommunityFollowEnable);

            // Its caption is set later to "Save results" or " Start Leaderboard ". Result_Clicked
            // lower-cases and trims the caption to choose an action, so any new caption must still
            // match those comparisons.
            Result = new MyButton { Style = CustomStyles.SaveButtonStyle, HorizontalOptions = LayoutOptions.Start };
            Result.Clicked += Result_Clicked;
            // Hidden until a load finds an editable row or linked leaderboards to start from.
            HeaderDetailView = new StackLayout { Padding = new Thickness(10, 5), Children = { Result }, IsVisible = false };

            // Top arrow that opens or closes every player panel at once; it stays hidden until a
            // load returns rows.
            ExpandCollapseImage = new MyImage
            {
                Source = CustomImages.UpArrowImageSource,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 10, 0),
                IsVisible = false
            };
            var expandCollapseTapGestureRecognizer = new TapGestureRecognizer();
            expandCollapseTapGestureRecognizer.Tapped += ExpandCollapse_Tapped;
            ExpandCollapseImage.GestureRecognizers.Add(expandCollapseTapGestureRecognizer);

            // The star column gives the Result button the spare width and the auto column fits the
            // arrow.
            HeaderDetailGrid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                }
            };
            HeaderDetailGrid.Children.Add(HeaderDetailView, 0, 0);
            HeaderDetailGrid.Children.Add(ExpandCollapseImage, 1, 0);

            HeatsNotesLabel = new MyLabel { Style = CustomStyles.MyLabelStyle };
            // Hidden until a load reports parallel heat leaderboards, when it shows the qualifying
            // note.
            HeatsNoteView = new StackLayout { Padding = new Thickness(10, 5), Children = { HeatsNotesLabel }, IsVisible = false };
            separatorView1 = new SeparatorView();
            separatorView2 = new SeparatorView();

            // Not part of MainView at first: LoadPlayerDetail adds it when there are no rows and
            // removes it when rows arrive.
            NoteLabel = new MyLabel { Text = "No participants yet.", Style = CustomStyles.MyCenterHeaderLabelStyle };
            NoteLabelCell = new Grid { Padding = new Thickness(10, 20) };
            NoteLabelCell.Children.Add(NoteLabel, 0, 0);

            // Created once and reused. SingleRowUI appends it under a full page, and
            // LoadMoreButton_Clicked removes it before rendering the next page.
            loadMoreButton = new MyButton { Text = "Load More", Style = CustomStyles.SaveButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
            loadMoreButton.Clicked += LoadMoreButton_Clicked;

            AllPlayerDetailView = new StackLayout { Padding = new Thickness(5, 0), Spacing = 0 };
            // Order is header grid, separator, heats note, separator, then the player list. When
            // there are no heats, LoadPlayerDetail removes the note and both separators; removing
            // a view that is already absent does nothing.
            MainView = new StackLayout
            {
                Spacing = 0,
                Children = { HeaderDetailGrid, separatorView1, HeatsNoteView, separatorView2, AllPlayerDetailView }
            };

            favoriteSubView = new RenraRix.Views.Community.SubView.FavoriteSubView();
            // A null flag hides the toggle; otherwise it starts in the given favourite state.
            if (isFav.IsNull())
            {
                favoriteSubView.IsVisible = false;
            }
            else
            {
                favoriteSubView.IsFav = isFav.Value;
            }
            // Refreshes the toggle's image to match the state chosen above.
            favoriteSubView.UpdateImageWithFrame();

            // The title and the whole leaderboard scroll together vertically.
            ContentView contentView = new ContentView
            {
                Content = new ScrollView { Content = new StackLayout { Spacing = 0, Children = { LabelHeaderView, MainView } } },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Both children share one AbsoluteLayout so the favourite toggle floats above the
            // scrolling content.
            AbsoluteLayout absoluteLayoutParentLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The All flags with bounds (0, 0, 1, 1) make the content fill the full width and
            // height of the layout.
            AbsoluteLayout.SetLayoutFlags(contentView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(contentView, new Rectangle(0, 0, 1, 1));
            absoluteLayoutParentLayout.Children.Add(contentView);
            // Only the position is proportional; at 0.98, 0.98 with automatic size, the toggle
            // sits near the bottom-right corner at its natural size.
            AbsoluteLayout.SetLayoutFlags(favoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(favoriteSubView, new Rectangle(0.98, 0.98, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayoutParentLayout.Children.Add(favoriteSubView);

            // Stacks the fixed header, the layered body and the footer into the page content held
            // by the base page.
            PageContent = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { MyHeader, absoluteLayoutParentLayout, MyFooter },
                BackgroundColor = Color.White
            };
            UpdateContent();
        }
        #region Page Life Cycle

        /// <summary>
        /// Reloads every time the page appears, with panels collapsed, so returning to the page
        /// resets paging and rebuilds all rows from page 1.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPlayerDetail(false);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection each time the page leaves the screen.
            GC.Collect();
        }
        #endregion

        #region Show Player Detail

        /// <summary>
        /// Loads the displayed players with score.
        /// </summary>
        private async void LoadPlayerDetail(bool FromTopExpand)
        {
            // A fresh model and page 1 mean every call, whether from appearing, saving or the
            // expand toggle, rebuilds the list from the first page.
            model = new LeaderboardDisplay();
            pageNumber = 1;
            try
            {
                // The utility icons in the title view are shown only when its popup has at least
                // one data binding.
                LabelHeaderView.UtilityImageStack.IsVisible = LabelHeaderView.Popup.DataBindings.Any();
                LeaderboardServices leaderboardServices = new LeaderboardServices();

                // Page-1 request for this leaderboard in the current community, with the
                // collection name stripped from the community id.
                BaseCommunityInputData baseCommunityInput = new BaseCommunityInputData
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    Slug = Settings.CurrentCommunitySlug,
                    InnerId=LeaderboardId,
                    IsApplyPagination = true,
                    PageNumber = pageNumber
                };
                var displayLeaderboardInput = new DispalyLeaderboardInput
                {
                    BaseCommunityInput = baseCommunityInput
                };
                
                // The inner catch only hides the popup. If the call throws, model keeps the empty
                // instance created above and the code below runs against it.
                try
                {
                    ShowPopup(ProgressLoadingView);
                    model = await leaderboardServices.LeaderboardDispaly(displayLeaderboardInput);
                    ClosePopup();
                }
                catch (Exception)
                {
                    ClosePopup();
                }

 
                
                // A null result gets the generic error message and leaves the page as it was.
                if (model != null)
                {
                    LeaderboardDetail = model;
                    // The first server error is shown and the method returns before any view is
                    // cleared or rebuilt.
                    if (model.Errors.Count > 0)
                    {
                        await MethodExtensions.ErrorMessage(null, model.Errors[0]);
                        return;
                    }
                    // Clears the rows from earlier loads, including any added by Load More.
                    AllPlayerDetailView.Children.Clear();
                    LeaderboardName = model.LeaderboardName;
                    LabelHeaderView.HeaderlblText.Text = Settings.CurrentCommunityName +  " - " + model.LeaderboardName;
                    // The favourite toggle takes its state from the server's IsFavourite flag and
                    // is shown from this point on, even when it started hidden.
                    var favInput = new ManuallyFavoriteInput
                    {
                        CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                        ActivityId = LeaderboardId,
                        UserName = Settings.UserName,
                        ActivityType = ActivityType.Leaderboard,
                        IsFav = model.IsFavourite
                    };
                    favoriteSubView.LoadData(favInput);
                    favoriteSubView.IsVisible = true;

                    
                    // Three outcomes. A null row list shows the no-participants note. An empty
                    // list also shows the note and offers Start Leaderboard when linked
                    // leaderboards exist. A non-empty list is rendered.
                    if (model.LeaderboardRowsForDisplay != null)
                    {
                        if(model.LeaderboardRowsForDisplay.IsNotNullAndEmpty())
                        {
                            // The save button appears only when at least one row allows editing
                            // results.
                            if(model.LeaderboardRowsForDisplay.Any(x=>x.CanEditResult))
                            {
                                HeaderDetailView.IsVisible = true;
                            }
                            ExpandCollapseImage.IsVisible = true;
                            Result.Text = "Save results";
                            Result.WidthRequest = CustomStyles.AdminButtonWidth;
                            // Removes the no-participants note in case an earlier load added it.
                            MainView.Children.Remove(NoteLabelCell);
                            AllPlayerDetailView.IsVisible = true;
                            AllPlayerDetailView.Children.Clear();
                            // The time controls are rebuilt below, so the old ones are dropped to
                            // keep getPlayerWithScore from matching stale entries.
                            lstResultGrid?.Clear();
                            // Builds the qualifying note. With 3 toppers, 2 losers and heats named
                            // A and B, it reads "Note : Top 3 Qulify + next 2 best from A,B", with
                            // commas only between heat names.
                            if (model.ParallelHeatLeaderboards !=null && model.ParallelHeatLeaderboards.Count > 0)
                            {
                                var notestring = "Note : Top " + model.QulifyingToppers.Count.ToString() + " Qulify + next " + model.QulifyingLosers.Count.ToString() + " best from ";
                                for (var i = 0; i < model.ParallelHeatLeaderboards.Count; i++)
                                {
                                    notestring += model.ParallelHeatLeaderboards[i];
                                    if (i != model.ParallelHeatLeaderboards.Count - 1)
                                    {
                                        notestring += ",";
                                    }
                                }
                                HeatsNotesLabel.Text = notestring;
                                HeatsNoteView.IsVisible = true;
                            }
                            else
                            {
                                MainView.Children.Remove(HeatsNoteView);
                                MainView.Children.Remove(separatorView1);
                                MainView.Children.Remove(separatorView2);
                            }


                            // Column titles for the list. dataHeader uses the same five column
                            // widths as each rowGrid in SingleRowUI: position, name (star), score
                            // (65), arrow (20) and a 5-unit edge, so the titles line up with the
                            // rows.
                            var rowLbl = new MyLabelWithUnderLine
                            {
                                Text = "Pos",
                                Style = CustomStyles.MyLabelStyle,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };
                            var nameLbl = new MyLabelWithUnderLine
                            {
                                Text = "Name",
                                Style = CustomStyles.MyLabelStyle
                            };
                            
                            var scoreLbl = new MyLabelWithUnderLine
                            {
                                Text = model.ScoreLabel ?? "",
                                Style = CustomStyles.MyLabelStyle,
                                HorizontalOptions = LayoutOptions.Center
                            };
 
                            var dataHeader = new Grid
                            {
                                ColumnDefinitions = {
                                    new ColumnDefinition {Width = new GridLength(CustomStyles.RoundButtonHeight + 5, GridUnitType.Absolute)},
                                    new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                                    new ColumnDefinition {Width = new GridLength(65, GridUnitType.Absolute)},
                                    new ColumnDefinition {Width = new GridLength(20, GridUnitType.Absolute)},
                                    new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)}
                                },
                                Padding = new Thickness(0, 5, 0, 5)
                            };
                            dataHeader.Children.Add(rowLbl, 0, 0);
                            dataHeader.Children.Add(nameLbl, 1, 0);
                            dataHeader.Children.Add(scoreLbl, 2, 0);


                            AllPlayerDetailView.Children.Add(dataHeader);                            
                            AllPlayerDetailView.Children.Add(new SeparatorView());
                            // Copies the captions into an array so SingleRowUI can look them up by
                            // input number.
                            inputLabel[0] = model.InputLabel1;
                            inputLabel[1] = model.InputLabel2;
                            inputLabel[2] = model.InputLabel3;
                            inputLabel[3] = model.InputLabel4;
                            inputLabel[4] = model.InputLabel5;
                            inputLabel[5] = model.InputLabel6;
                                
                            // Renders page 1. The flag decides whether each player panel starts
                            // open or closed.
                            SingleRowUI(model.LeaderboardRowsForDisplay, FromTopExpand);

                        }
                        else
                        {
                            // Without rows, a leaderboard fed by linked leaderboards offers Start
                            // Leaderboard instead of saving. The caption's padding spaces are
                            // trimmed away by Result_Clicked, and the button is 30 units wider to
                            // fit the longer text.
                            if(model.LinkedLeaderboards !=null && model.LinkedLeaderboards.Count>0)
                            {
                                Result.Text = " Start Leaderboard ";
                                Result.WidthRequest = CustomStyles.AdminButtonWidth+30;
                                HeaderDetailView.IsVisible = true;
                                ExpandCollapseImage.IsVisible = false;
                            }
                        
                            MainView.Children.Add(NoteLabelCell);
                        }  
                    }
                    else
                    {
                        MainView.Children.Add(NoteLabelCell);
                    }
                }
                else
                {
                    // Reached when the service returned null.
                    await MethodExtensions.ErrorMessage(null, null);
                }

            }
            catch (Exception)
            {
                // Any exception while building the page shows the generic error and makes sure the
                // popup is closed.
                await MethodExtensions.ErrorMessage(null, null);
                ClosePopup();
            }
        }

        /// <summary>
        /// Stores the entry's current text in PlayerScore under its ClassId, the participant name,
        /// a slash and the input index.
        /// </summary>
        private void ResultEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry) sender;
            var identifier = entry.ClassId.Split('/');
            PlayerScore[entry.ClassId] = entry.Text;
        }
        #endregion
        #region Actions

        /// <summary>
        /// Click event of the Result button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Result_Clicked(object sender, EventArgs e)
        {
            // The button's caption picks the action: " Start Leaderboard " asks for confirmation
            // first, and "Save results" checks that participants exist. Both then send the same
            // save request.
            try
            {
                var btn = (Button)sender;
                bool OkPress = true;
                DisplayLeaderboardView input = new DisplayLeaderboardView();

                // Joins the linked leaderboard names with commas, for example two names Heat 1 and
                // Heat 2 give "Heat 1,Heat 2", and asks the user to confirm the overwrite.
                // Choosing No sets OkPress to false, so nothing is sent.
                if (btn.Text.ToLower().Trim().Equals("start leaderboard"))
                {
                    string leaderBoardname = "";
                    for(int i=0;i< LeaderboardDetail.LinkedLeaderboards.Count; i++)
                    {
                        leaderBoardname +=  LeaderboardDetail.LinkedLeaderboards[i];
                        if(i != LeaderboardDetail.LinkedLeaderboards.Count-1)
                        {
                            leaderBoardname += ",";
                        }
                    }
                    OkPress = await DisplayAlert("", "This leaderboard will be populated with qualifying participants from the following leaderboards: \n" + leaderBoardname + " \nBy clicking Continue you will overwrite any existing participants or results in this leaderboard", "Continue", "No");
                    input.IsStartLeaderboard = true;
                }

                // When the loaded row list passes IsNotNullOrEmpty but every row has a null Id,
                // saving is refused with a warning.
                if (btn.Text.ToLower().Trim().Equals("save results"))
                {
                    if (model.LeaderboardRowsForDisplay.IsNotNullOrEmpty())
                    {
                        if (model.LeaderboardRowsForDisplay.All(x => x.Id == null))
                        {
                            await DisplayAlert("Warning", "You will need to add and load participants before saving leaderboard", "OK");
                            return;
                        }
                    }
                }
                // Always true for saving; for starting it holds only when the user chose Continue.
                if (OkPress)
                {

                    input.LeaderboardId = LeaderboardId;
                    // Gathers the loaded rows with the values currently in the input controls.
                    input.LeaderboardRowsForDisplay = getPlayerWithScore();
                    input.IsNewTarget = false;
                    input.LeaderboardDate = "/Date(1530297000000)/";
                    input.Id = Settings.CurrentCommunityIdWithoutCollection;
                    input.Username = Settings.UserName;
                    // True when any loaded row, including those appended by Load More, allows
                    // editing results.
                    input.CanEditResult = model.LeaderboardRowsForDisplay.IsNotNullAndEmpty() && model.LeaderboardRowsForDisplay.Any(x => x.CanEditResult);


                    try
                    {
                        LeaderboardServices leaderboardServices = new LeaderboardServices();

                        ShowPopup(ProgressLoadingView);
                        var result = await leaderboardServices.LeaderboardSave(input);
                        ClosePopup();


                        // The service answers with a string, and only "success" in any letter case
                        // counts. On success the list is reloaded from page 1 with panels
                        // collapsed.
                        if (result.ToLower().Equals("success"))
                        {

                            await DisplayAlert("Information", "Your Leaderboard has been saved", "OK");
                            AllPlayerDetailView.Children.Clear();
                            LoadPlayerDetail(false);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, null);
                        }

                    }
                    catch (Exception)
                    {
                        // After an exception the error is shown first and the popup is closed
                        // afterwards.
                        await MethodExtensions.ErrorMessage(null, null);
                        ClosePopup();
                    }
                }
                
            }
            catch (Exception)
            {
                // Catches failures before the request is sent, such as a null caption or a missing
                // row list.
                await MethodExtensions.ErrorMessage(null, null);
            }

        }

        /// <summary>
        /// Records the entry's final text when it loses focus, storing a typed X as N. The Fault
        /// checkbox handler writes its own X into PlayerScore without passing through here.
        /// </summary>
        private void ResultEntry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            if (entry.Text == "X")
            {
                entry.Text = "N";
            }
            PlayerScore[entry.ClassId] = entry.Text;
        }
        #endregion
        #region Functions
        /// <summary>
        /// Builds the save list from the row objects themselves, so the values are written onto the
        /// loaded rows rather than copies. It covers Load More rows too, because LeaderboardDetail
        /// and model share one list.
        /// </summary>
        private List<LeaderboardRow> getPlayerWithScore()
        {
            var PlayerScoreLst = new List<LeaderboardRow>();
            // For time input the values come from the CustomTimeEntry controls; PlayerScore only
            // tells whether a slot was rendered for that participant.
            if (model.InputType.ToLower().Equals("time"))
            {
                if (LeaderboardDetail.LeaderboardRowsForDisplay != null)
                {
                    foreach (var player in LeaderboardDetail.LeaderboardRowsForDisplay)
                    {

                        // Finds the time control for slot 0 by its ClassId and removes it once
                        // read, so a second row with the same name gets the next matching control.
                        // For example, two rows named Sam take the first and second "timeSam/0" in
                        // render order.
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/0"))
                        {
                            var entry = lstResultGrid.IsNotNullAndEmpty() ? lstResultGrid.FirstOrDefault(x => x.ClassId == "time" + player.ParticipantName + "/0") : null;
                            if(entry.IsNotNull())
                            {
                                string value = entry.GetTime();
                                player.InputValue1 = value;
                                // Because read controls are removed, calling this again without a
                                // reload leaves the values from the first call on the row objects.
                                lstResultGrid.Remove(entry);
                            }
                            
                            
                        }
                        // Same lookup for slot 1. In this branch a slot without a matching control
                        // keeps whatever value the row already had.
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/1"))
                        {
                            var entry = lstResultGrid.IsNotNullAndEmpty() ? lstResultGrid.FirstOrDefault(x => x.ClassId == "time" + player.ParticipantName + "/1") : null;
                            if (entry.IsNotNull())
                            {
                                string value = entry.GetTime();
                                player.InputValue2 = value;
                                lstResultGrid.Remove(entry);
                            }
                               
                        }
                           
                        // Same lookup for slot 2, written to InputValue3.
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/2"))
                        {
                            var entry = lstResultGrid.IsNotNullAndEmpty() ? lstResultGrid.FirstOrDefault(x => x.ClassId == "time" + player.ParticipantName + "/2") : null;
                            if (entry.IsNotNull())
                            {
                                string value = entry.GetTime();
                                player.InputValue3 = value;
                                lstResultGrid.Remove(entry);
                            }
                             
                        }
                          
                        // Same lookup for slot 3, written to InputValue4.
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/3"))
                        {
                            var entry = lstResultGrid.IsNotNullAndEmpty() ? lstResultGrid.FirstOrDefault(x => x.ClassId == "time" + player.ParticipantName + "/3") : null;
                            if (entry.IsNotNull())
                            {
                                string value = entry.GetTime();
                                player.InputValue4 = value;
                                lstResultGrid.Remove(entry);
                            }
                             
                        } 
                        // Same lookup for slot 4, written to InputValue5.
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/4"))
                        {
                            var entry = lstResultGrid.IsNotNullAndEmpty() ? lstResultGrid.FirstOrDefault(x => x.ClassId == "time" + player.ParticipantName + "/4") : null;
                            if (entry.IsNotNull())
                            {
                                string value = entry.GetTime();
                                player.InputValue5 = value;
                                lstResultGrid.Remove(entry);
                            }
                             
                        }
                        // Same lookup for slot 5, written to InputValue6.
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/5"))
                        {
                            var entry = lstResultGrid.IsNotNullAndEmpty() ? lstResultGrid.FirstOrDefault(x => x.ClassId == "time" + player.ParticipantName + "/5") : null;
                            if (entry.IsNotNull())
                            {
                                string value = entry.GetTime();
                                player.InputValue6 = value;
                                lstResultGrid.Remove(entry);
                            }
                          
                        }
                        

                        // The displayed result is cleared before sending, in both input branches.
                        player.ResultValue = "";
                        PlayerScoreLst.Add(player);
                    }
                }
            }
            else
            {
                // For other input types the text comes straight from PlayerScore. Rows are matched
                // only by participant name, and a slot with no key is sent as an empty string.
                if (LeaderboardDetail.LeaderboardRowsForDisplay != null)
                {

                    foreach (var player in LeaderboardDetail.LeaderboardRowsForDisplay)
                    {
                        // Slot 0 is read from key "name/0", for example "Ana/0".
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/0"))
                        {
                            player.InputValue1 = PlayerScore[player.ParticipantName + "/0"];
                        }
                        else
                        {
                            player.InputValue1 = "";
                        }
                        // Slot 1 from "name/1".
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/1"))
                        {
                            player.InputValue2 = PlayerScore[player.ParticipantName + "/1"];
                        }
                        else
                        {
                            player.InputValue2 = "";
                        }
                        
                        // Slot 2 from "name/2".
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/2"))
                        {
                            player.InputValue3 = PlayerScore[player.ParticipantName + "/2"];
                        }
                        else
                        {
                            player.InputValue3 = "";
                        }
                        // Slot 3 from "name/3".
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/3"))
                        {
                            player.InputValue4 = PlayerScore[player.ParticipantName + "/3"];
                        }
                        else
                        {
                            player.InputValue4 = "";
                        }
                        // Slot 4 from "name/4".
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/4"))
                        {
                            player.InputValue5 = PlayerScore[player.ParticipantName + "/4"];
                        }
                        else
                        {
                            player.InputValue5 = "";
                        }
                        // Slot 5 from "name/5".
                        if (PlayerScore.ContainsKey(player.ParticipantName + "/5"))
                        {
                            player.InputValue6 = PlayerScore[player.ParticipantName + "/5"];
                        }
                        else
                        {
                            player.InputValue6 = "";
                        }
                        
                        player.ResultValue = "";
                        PlayerScoreLst.Add(player);
                    }
                }
            }
            
            // One entry per loaded row in display order, or an empty list when no rows are loaded.
            return PlayerScoreLst;
        }

        /// <summary>
        /// Sends a follow request for this leaderboard with the current name. Any text the service
        /// returns is shown as the message, and an empty reply gets the generic error.
        /// </summary>
        private async void LabelHeaderView_FollowButtonClicked(object sender, bool e)
        {
            try
            {
                var userServices = new UserServices();

                ShowPopup(ProgressLoadingView);
                var result = await userServices.FollowActivity(ActivityTypeForCRM.Leaderboard, LeaderboardId, Settings.CurrentCommunityIdWithoutCollection, LeaderboardName, Settings.UserName);
                ClosePopup();
                if (result.IsNotNullOrEmpty())
                {
                    await DisplayAlert("Information", result, "OK");
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }

            }
            catch (Exception)
            {
                // On an exception the popup is closed and no message is shown.
                ClosePopup();
            }
        }
        #endregion
        /// <summary>
        /// Appends the given rows to AllPlayerDetailView without clearing it, so Load More pages
        /// appear below the earlier ones. For each row it adds a header row, a panel that can be
        /// opened or closed, and a separator. Caption lookups use the whole model, while the rows
        /// drawn are only the ones passed in.
        /// </summary>
        private void SingleRowUI(List<LeaderboardRow> leaderboardRowsForDisplay, bool fromTopExpand)
        {
            try
            {
                // Checks every row loaded so far, not only this page, to decide whether the save
                // button should be shown.
                if (model.LeaderboardRowsForDisplay.IsNotNullAndEmpty())
                {
                    if (model.LeaderboardRowsForDisplay.Any(x => x.CanEditResult))
                    {
                        HeaderDetailView.IsVisible = true;
                    }
                }
                foreach (var tmpPlayer in leaderboardRowsForDisplay)
                {
                    // Row colour: a position among the qualifying toppers gets the topper colour,
                    // and one among the qualifying losers gets the loser colour. The loser check
                    // runs second, so it wins when a position is in both lists.
                    string buttonBackGroundColor = "#ededed"; // Normal Text Input Color
                    if (model.QulifyingToppers != null && model.QulifyingToppers.Contains(tmpPlayer.ParticipantPosition))
                    {
                        buttonBackGroundColor = "#40e02c";
                    }
                    if (model.QulifyingLosers != null && model.QulifyingLosers.Contains(tmpPlayer.ParticipantPosition))
                    {
                        buttonBackGroundColor = "#FFB300";
                    }
                    
                    
                    // Input columns start after the extra-data columns in infoGrid. With 2 extra
                    // fields and 3 inputs, the extra data fills columns 0 and 1 and the inputs
                    // fill columns 2, 3 and 4.
                    int Counter = model.NumExtraFields; // current number of columns

                    // Same five column widths as the dataHeader titles, and a fixed height equal
                    // to the round button plus 5.
                    var rowGrid = new Grid // This contains the position row element and the display area
                    {
                        ColumnDefinitions = {
                                    new ColumnDefinition { Width = new GridLength( CustomStyles.RoundButtonHeight + 5, GridUnitType.Absolute) },
                                    new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                                    new ColumnDefinition {Width = new GridLength(65, GridUnitType.Absolute)},
                                    new ColumnDefinition {Width = new GridLength(20, GridUnitType.Absolute)},
                                    new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)}
                                },
                        RowDefinitions ={ 
                                    new RowDefinition { Height = new GridLength( CustomStyles.RoundButtonHeight + 5, GridUnitType.Absolute) }
                        },
                        BackgroundColor = Color.FromHex(buttonBackGroundColor)
                    };

                    // The panel background is white for ordinary rows and takes the row colour for
                    // qualifying rows.
                    var infoGrid = new Grid
                    {
                        ColumnSpacing = 10,
                        RowSpacing = 3,
                        ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(100, GridUnitType.Auto) } },
                        BackgroundColor = buttonBackGroundColor == "#ededed" ? Color.White : Color.FromHex(buttonBackGroundColor)
                    };
                    // The extra-data and input columns scroll sideways, so any number of them fit
                    // inside the panel.
                    var stackMain = new ScrollView()
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        BackgroundColor = buttonBackGroundColor == "#ededed" ? Color.White : Color.FromHex(buttonBackGroundColor),
                        Content = new StackLayout
                        {
                            Padding = 0,
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children = { infoGrid }// Insert the detail display area grid here.
                        }
                    };

                    // A rounded black border around the panel contents.
                    var frmPlayerScore = new CustomFrameBorder
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = stackMain,
                        BorderWidth = 1,
                        Radius = 10,
                        BorderColor = Color.Black,
                        BackgroundColor = buttonBackGroundColor == "#ededed" ? Color.White : Color.FromHex(buttonBackGroundColor)
                    };

                    // Outer holder whose visibility, together with the frame's, decides whether
                    // the panel shows.
                    var frmPlayerScoreSL = new StackLayout
                    {
                        Padding = 0,
                        Spacing = 0,
                        Children = { frmPlayerScore },
                        BackgroundColor = Color.FromHex(buttonBackGroundColor)
                    };

                    // ************* Row Number ***********
                    var rowLabel = new MyLabel
                    {
                        Text = tmpPlayer.ParticipantPosition.ToString(),
                        TextColor = Color.White,
                        Style = CustomStyles.MyLabelStyle,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    // Shows the position in white on the custom blue background.
                    var rowFront = new StackLayout()
                    {
                        Children = { rowLabel },
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = CustomColors.CustomBlueHex
                    };
                    // Three-digit positions get a 5-unit margin instead of 10, leaving more room
                    // for the text in the fixed-width position column; position 100 gets 5 and
                    // position 99 gets 10.
                    if (tmpPlayer.ParticipantPosition > 99)
                    {
                        rowFront.Margin = 5;
                    }
                    else
                    {
                        rowFront.Margin = 10;
                    }
                    var playerNameLbl = new MyLabel
                    {
                        Text = tmpPlayer.ParticipantName == null ? "" : tmpPlayer.ParticipantName,
                        Style = CustomStyles.MyLabelStyle
                    };

                    // A long participant name scrolls sideways instead of widening the name
                    // column.
                    var playerNameCell = new ScrollView()
                    {
                        Orientation = ScrollOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Fill,
                        Content = new StackLayout
                        {
                            Padding = 0,
                            VerticalOptions = LayoutOptions.Fill,
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children = { playerNameLbl }
                        }
                    };

                    // ************* Player Score Label ***********
                    var playerScoreCell = new MyLabel
                    {
                        Text = tmpPlayer.ResultValue ?? "",
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    var PlayerExpandCollapseImage = new MyImage
                    {
                        TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                        Source = CustomImages.UpArrowImageSource,
                        HorizontalOptions = LayoutOptions.End
                    };
                    // After the top arrow is used to expand, panels start open with a down arrow;
                    // on other loads they start closed with an up arrow.
                    if (fromTopExpand)
                    {
                        frmPlayerScoreSL.IsVisible = true;
                        frmPlayerScore.IsVisible = true;
                        PlayerExpandCollapseImage.Source = CustomImages.DownArrowImageSource;
                    }
                    else
                    {
                        frmPlayerScoreSL.IsVisible = false;
                        frmPlayerScore.IsVisible = false;
                        PlayerExpandCollapseImage.Source = CustomImages.UpArrowImageSource;
                    }
                    var tapGestureRecognizerPlayerFrame = new TapGestureRecognizer();
                    // Toggles this row's panel and arrow. The same recognizer is attached to the
                    // arrow and to the whole row, so tapping anywhere on the row toggles it.
                    tapGestureRecognizerPlayerFrame.Tapped += (sender, e) =>
                    {
                        if (frmPlayerScoreSL.IsVisible)
                        {
                            frmPlayerScoreSL.IsVisible = false;
                            frmPlayerScore.IsVisible = false;
                            PlayerExpandCollapseImage.Source = CustomImages.UpArrowImageSource;
                        }
                        else
                        {
                            frmPlayerScoreSL.IsVisible = true;
                            frmPlayerScore.IsVisible = true;
                            PlayerExpandCollapseImage.Source = CustomImages.DownArrowImageSource;
                        }
                    };
                    // This local shadows the Result button field inside the loop.
                    var Result = new StackLayout
                    {
                        Padding = 0,
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { playerScoreCell }
                    };
                    PlayerExpandCollapseImage.GestureRecognizers.Add(tapGestureRecognizerPlayerFrame);
                    rowGrid.GestureRecognizers.Add(tapGestureRecognizerPlayerFrame);
                    // Fills the row's columns: position, name, score, then arrow; the fifth column
                    // stays empty as an edge.
                    rowGrid.Children.Add(rowFront, 0, 0);
                    rowGrid.Children.Add(playerNameCell, 1, 0);
                    rowGrid.Children.Add(playerScoreCell, 2, 0);
                    rowGrid.Children.Add(PlayerExpandCollapseImage, 3, 0);
                    // ********* Extra Data Fields
                    var extraDatafields = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 10,
                        Padding = 0,
                        Orientation = StackOrientation.Horizontal
                    };

                    
                    // Captions come from the model and values from the row. Each array has three
                    // items, so NumExtraFields must be at most 3.
                    string[] extraLabels = { model.ExtraData1Label, model.ExtraData2Label, model.ExtraData3Label };
                    string[] extraValue = { tmpPlayer.ExtraField1Value, tmpPlayer.ExtraField2Value, tmpPlayer.ExtraField3Value  };


                    // Each extra field becomes a small grid with its caption above its value,
                    // placed in column i of infoGrid.
                    if (model.NumExtraFields > 0)
                    {
                        for (int i = 0; i < model.NumExtraFields; i++)
                        {
                            var extraData = new Grid
                            {
                                RowDefinitions = { 
                                            new RowDefinition { Height = new GridLength( 1, GridUnitType.Auto) },
                                            new RowDefinition { Height = new GridLength( 1, GridUnitType.Auto) },
                                            new RowDefinition { Height = new GridLength( 1, GridUnitType.Auto) }
                                        },
                                RowSpacing = 5,
                                Padding = 0
                            };
                            // A null caption is shown as empty text.
                            var extraLabel = new MyLabel
                            {
                                Text = extraLabels[i] == null ? "" : extraLabels[i],
                                Style = CustomStyles.MyLabelStyle,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            };

                            var extraLabelCell = new ScrollView()
                            {
                                Orientation = ScrollOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                Content = new StackLayout
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Children = { extraLabel }
                                }
                            };

                            // A null value is shown as empty text.
                            var extraDataLbl = new MyLabel
                            {
                                Text = extraValue[i] == null ? "" : extraValue[i],
                                Style = CustomStyles.MyLabelStyle,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };

                            var extraDataCell = new ScrollView()
                            {
                                Orientation = ScrollOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Content = new StackLayout
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Children = { extraDataLbl }
                                }
                            };
                            extraData.Children.Add(extraLabel, 0, 0);
                            extraData.Children.Add(extraDataCell, 0, 1);
                            // Extra-data cells take columns 0 up to NumExtraFields minus 1 in the
                            // first row of infoGrid.
                            infoGrid.Children.Add(extraData, i, 0);
                        }

                    }


                    // ********* Input Fields
                    string[] playerValue = { tmpPlayer.InputValue1, tmpPlayer.InputValue2, tmpPlayer.InputValue3, tmpPlayer.InputValue4, tmpPlayer.InputValue5, tmpPlayer.InputValue6 };

                    // Builds one cell per input: caption, numeric entry, time entry and an
                    // optional Fault checkbox. NumInputs must not exceed six, the size of
                    // inputLabel and playerValue; an out-of-range index ends the method through
                    // the catch below, leaving the rows drawn so far.
                    for (int i = 0; i < model.NumInputs; i++)
                    {
                        var playerLabel = new MyLabel
                        {
                            Text = inputLabel[i] ?? "",
                            Style = CustomStyles.MyLabelStyle,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Fill
                        };

                        var playerLabelCell = new ScrollView()
                        {
                            Orientation = ScrollOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Fill,
                            Content = new StackLayout
                            {
                                Padding = 0,
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.Fill,
                                Children = { playerLabel }
                            }
                        };

                        // A missing value becomes an empty string so the editing rule and the time
                        // control get a non-null value.
                        string currentValue = "";
                        if (!string.IsNullOrEmpty(playerValue[i]))
                        {
                            currentValue = playerValue[i];
                        }
                        // Editable only when the row allows editing and no value has been stored
                        // yet, so a saved result shows as read-only. Its ClassId, for example
                        // "Ana/2", is the PlayerScore key.
                        var ResultEntry = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            VerticalOptions = LayoutOptions.Fill,
                            HorizontalOptions = LayoutOptions.Center,
                            WidthRequest = 60,
                            MinimumWidthRequest = 60,
                            Keyboard = Keyboard.Numeric,
                            Text = currentValue,
                            ClassId = tmpPlayer.ParticipantName + "/" + i, // Entry ClassId is playername/inputNum
                            IsEnabled = tmpPlayer.CanEditResult && currentValue.IsNullOrEmpty()
                        };

                        ResultEntry.Unfocused += ResultEntry_Unfocused;
                        // Seeds PlayerScore with the loaded value, so an untouched cell is saved
                        // with its existing value instead of an empty one.
                        PlayerScore[ResultEntry.ClassId] = currentValue;

                        // The time control for the same input, with the same editing rule. Its
                        // ClassId adds a "time" prefix, for example "timeAna/2", which
                        // getPlayerWithScore searches for.
                        var timeEntry = new CustomTimeEntry(true)
                        {
                            Style = CustomStyles.MyEntryStyle,
                            VerticalOptions = LayoutOptions.Fill,
                            HorizontalOptions = LayoutOptions.Center,
                            ClassId = "time"+ tmpPlayer.ParticipantName + "/" + i, // Entry ClassId is "time" + playername/inputNum
                            IsEnabled = tmpPlayer.CanEditResult && currentValue.IsNullOrEmpty()
                        };
                        // Pre-fills the time control from the loaded value, but only for time
                        // inputs.
                        if (model.InputType.ToLower().Equals("time"))
                        { 
                            timeEntry.SetTime(currentValue);
                        }

                        // Lets the user mark this input as a fault.
                        var VoidBox = new RenraRix.Controls.CheckBox
                        {
                            Style = CustomStyles.MyCheckBoxStyle,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Fill,
                            DefaultText = "Fault",
                            MinimumWidthRequest = 80,
                            WidthRequest = 80
                        };
                        // For time inputs a tick fills the time control with the "xx:xx:xx:xx"
                        // pattern and locks it, and clearing the tick resets and unlocks it;
                        // getPlayerWithScore later reads the control directly. For other inputs a
                        // tick writes X into the entry and PlayerScore and locks the entry, and
                        // clearing it empties both and unlocks the entry.
                        VoidBox.CheckedChanged += delegate (object sender, EventArgs<bool> e)
                        {
                            var checkbox = (RenraRix.Controls.CheckBox)sender;

                            if (model.InputType.ToLower().Equals("time"))
                            {
                                if (checkbox.Checked)
                                {
                                    timeEntry.SetTime("xx:xx:xx:xx");
                                    timeEntry.IsEnabled = false;
                                }
                                else
                                {
                                    timeEntry.ResetTime();
                                    timeEntry.IsEnabled = true;
                                }
                            }
                            else
                            {
                                if (checkbox.Checked)
                                {
                                    ResultEntry.Text = "X";
                                    ResultEntry.IsEnabled = false;
                                    PlayerScore[ResultEntry.ClassId] = ResultEntry.Text;
                                }
                                else
                                {
                                    ResultEntry.Text = "";
                                    ResultEntry.IsEnabled = true;
                                    PlayerScore[ResultEntry.ClassId] = ResultEntry.Text;
                                }
                            }
                        };

                        // A stored x or X shows as a ticked Fault box. Any other stored value
                        // gives the box the same enabled state as the entry, which is locked
                        // because a value exists. An empty value leaves the box enabled.
                        if (!String.IsNullOrEmpty(playerValue[i]))
                        {
                            if (playerValue[i].ToLower().Equals("x"))
                            {
                                VoidBox.Checked = true;
                            }
                            else
                            {
                                VoidBox.IsEnabled = ResultEntry.IsEnabled;
                            }
                        }

                        // Time cells are 10 units wider, so the first column is 80 instead of 70.
                        var extraWidth = 0;
                        if (model.InputType.ToLower().Equals("time"))
                        {
                            extraWidth = 10;
                        }
                        Result1Grid = new Grid
                        {
                            ColumnDefinitions = {
                                            new ColumnDefinition { Width = new GridLength( 70 + extraWidth, GridUnitType.Absolute) },
                                            new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Auto) }
                                        },
                            RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } },
                            RowSpacing = 5,
                            Padding = 0
                        };
                        // Caption in row 0 and entry in row 1 of the first column.
                        Result1Grid.Children.Add(playerLabelCell, 0, 0);
                        Result1Grid.Children.Add(ResultEntry, 0, 1);
                        
                        
                        // For time inputs the time control goes into the same cell as the numeric
                        // entry and spans both columns, as does the caption. Its "time"-prefixed
                        // key is also seeded in PlayerScore.
                        if (model.InputType.ToLower().Equals("time"))
                        {
                            if (currentValue != null)
                            {
                                timeEntry.SetTime(currentValue);
                            }
                             
                            Result1Grid.Children.Add(timeEntry, 0, 1);
                            Grid.SetColumnSpan(timeEntry, 2);
                            Grid.SetColumnSpan(playerLabelCell, 2);
                            PlayerScore[timeEntry.ClassId] = currentValue;
                        }

                        
                        // The Fault box appears only when the leaderboard allows voids and this
                        // row is editable. Time cells centre it across both columns at width 85.
                        if (model.InputsHaveVoid && tmpPlayer.CanEditResult)
                        {
                            Result1Grid.Children.Add(VoidBox, 0, 2);
                           if (model.InputType.ToLower().Equals("time"))
                            {
                                Grid.SetColumnSpan(VoidBox, 2);
                                VoidBox.HorizontalOptions = LayoutOptions.CenterAndExpand;
                                VoidBox.WidthRequest = 85;
                                VoidBox.MinimumWidthRequest = 85;
                            }
                        }
                        else
                        {
                            stackMain.Padding = new Thickness(0, 0, 0, 5); // Slightly increase grid size so there is enough room for scroll bar.
                        }

                        // Places the cell in the next free infoGrid column, then moves Counter on
                        // by one.
                        infoGrid.Children.Add(Result1Grid, Counter++, 0);

                        // Every time control is kept, whatever the input type; getPlayerWithScore
                        // only consults this list for time inputs.
                        lstResultGrid.Add(timeEntry);
                    }

                    // Each participant adds three children in this order: the tappable row, its
                    // panel, then a white separator.
                    AllPlayerDetailView.Children.Add(rowGrid);
                    AllPlayerDetailView.Children.Add(frmPlayerScoreSL);
                    AllPlayerDetailView.Children.Add(new SeparatorView { BackgroundColor = Color.White });
                }
                

                // A page with exactly pageSize rows may have more after it: 10 rows show Load More
                // and 7 do not. If the last page has exactly 10 rows, the next press returns no
                // rows and only removes the button.
                if (leaderboardRowsForDisplay.Count == pageSize)
                {
                    AllPlayerDetailView.Children.Add(loadMoreButton);
                }

            }
            catch (Exception ex)
            {
                // Rendering errors go to the helper, and the rows added before the failure stay on
                // screen.
                ExceptionHelper.CommanException(ex);
            }


        }
        #region Actions

        /// <summary>
        /// Fetches the next page and appends it below the current rows with panels closed, whatever
        /// the top arrow's state.
        /// </summary>
        private async void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                LeaderboardServices leaderboardServices = new LeaderboardServices();

                BaseCommunityInputData baseCommunityInput = new BaseCommunityInputData
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    Slug = Settings.CurrentCommunitySlug,
                    InnerId = LeaderboardId,
                    IsApplyPagination = true
                };
                var displayLeaderboardInput = new DispalyLeaderboardInput
                {
                    BaseCommunityInput = baseCommunityInput
                };
                // Pre-increments, so the first press asks for page 2, the next for page 3, and so
                // on.
                baseCommunityInput.PageNumber = ++pageNumber;
                ShowPopup(ProgressLoadingView);
                var returnModel = await leaderboardServices.LeaderboardDispaly(displayLeaderboardInput);
                // A non-null reply removes the button before rendering, and SingleRowUI adds it
                // back if this page is also full.
                if (returnModel.IsNotNull())
                {
                    AllPlayerDetailView.Children.Remove(loadMoreButton);
                    if (returnModel.LeaderboardRowsForDisplay.IsNotNullAndEmpty())
                    {
                        // Appending to model's list also extends LeaderboardDetail's rows, since
                        // both refer to the same list, so saving includes these rows.
                        model.LeaderboardRowsForDisplay.AddRange(returnModel.LeaderboardRowsForDisplay);
                        SingleRowUI(returnModel.LeaderboardRowsForDisplay, false);

                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // Closes the popup on every path, including after an exception.
                ClosePopup();
            }
        }

        #endregion

        #region NoteLabelClick Event
        /// <summary>
        /// Toggles the expanded state of all player rows.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        void ExpandCollapse_Tapped(object sender, EventArgs e)
        {
            // Opening or closing reloads from the server at page 1. Rows from Load More pages are
            // dropped, and values typed but not saved are replaced by the loaded ones when
            // SingleRowUI seeds PlayerScore again.
            if (IsTopExpandIcon)
            {
                ExpandCollapseImage.Source = CustomImages.DownArrowImageSource;
                IsTopExpandIcon = false;
                // The heats note is hidden while the panels are open and shown again when they
                // close.
                HeatsNoteView.IsVisible = false;
                LoadPlayerDetail(true);
            }
            else
            {
                ExpandCollapseImage.Source = CustomImages.UpArrowImageSource;
                IsTopExpandIcon = true;
                HeatsNoteView.IsVisible = true;
                LoadPlayerDetail(false);
            }
        }
        #endregion
    }
}
