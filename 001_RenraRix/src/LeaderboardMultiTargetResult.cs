/*
 * Shows one community leaderboard as a list of participants, where each participant row can be
 * tapped open to reveal a score grid of targets and per-attempt results. Editors can record pass,
 * fail or cancel for each attempt and then save those results or a new target. Every time the page
 * appears, LoadPlayerDetail fetches the first page from LeaderboardServices, draws the column
 * header and passes the rows to MultiRowUI. MultiRowUI draws one collapsible block per distinct
 * participant and creates the pickers. Picker choices are kept in PlayerScore under "row,column"
 * keys, and Result_Clicked turns them into Y, N and - values through GetPlayerWithScore, posts
 * them and then reloads. The field i numbers picker rows across pages and has to advance in the
 * same participant order that GetPlayerWithScore walks; LoadMoreButton_Clicked appends later pages
 * to the shared model.
 */
using RenraRix.Common;
using static RenraRix.Common.DisplayLeaderboard;
using static RenraRix.Common.ListLeaderboardItem;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Community.SubView;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Page built entirely in code: it sets PageContent, calls UpdateContent and wraps every
    /// service call in ShowPopup and ClosePopup, all of which come from its base page.
    /// </summary>
    public class LeaderboardMultiTargetResult : CustomContentPage
    {
        /// <summary>
        /// A single loading view reused by each service call on the page: the follow button, the
        /// initial load, load more and save.
        /// </summary>
        LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        public bool IsTopExpandIcon { get; set; }
        /// <summary>
        /// Item list shared by every score picker, built once in the constructor so that each
        /// picker offers the same three choices in the same order.
        /// </summary>
        private List<ListData> ImageData;
        StackLayout MainView;
        StackLayout AllPlayerDetailView;
        StackLayout HeaderDetailView;
        MyLabel NoteLabel;
        Grid NoteLabelCell;
        Grid HeaderDetailGrig;
        MyButton loadMoreButton;
        MyEntry NewTargetEntry;
        MyLabel NewTargetValueLabel;
        /// <summary>
        /// Holds the value parsed from NewTargetEntry when "Set new target" is pressed;
        /// Result_Clicked compares it with PreviousTargetValue.
        /// </summary>
        private float NewTarget { get; set; }
        /// <summary>
        /// Keys have the form "row,column": row is the picker row index taken from i, and column is
        /// the input index. Values are "pass", "fail" or "CANCEL". The dictionary is recreated on
        /// each full load, so keys from an earlier draw never reach a save.
        /// </summary>
        private Dictionary<string, string> PlayerScore;
        /// <summary>
        /// Holds one picker per participant row and input. It is reallocated as MembersCountForApp
        /// by NumInputs on each full load, and only participants whose first row is Played,
        /// Played_Winner or Next get a row filled in.
        /// </summary>
        private CustomImageListPicker[,] Picker;
        /// <summary>
        /// Count of distinct participants on the page most recently drawn by MultiRowUI.
        /// </summary>
        int NumberOfPlayer;
        private string LeaderboardId { get; set; }
        private string LeaderboardName { get; set; }
        /// <summary>
        /// Last loaded leaderboard. Load more appends its rows here, so saving and the
        /// edit-controls check cover every page shown.
        /// </summary>
        LeaderboardDisplay model;
        /// <summary>
        /// Six input headings copied from the model on each load; MultiRowUI reads only the first
        /// NumInputs of them.
        /// </summary>
        string[] inputLabel;
        /// <summary>
        /// Next free picker row index. It is reset to 0 on a full load but not on load more, so
        /// later pages continue the numbering from earlier pages.
        /// </summary>
        int i;
        /// <summary>
        /// Page last requested. A full load sets it to 1, and load more increments it before
        /// sending the request.
        /// </summary>
        int pageNumber;
        /// <summary>
        /// MultiRowUI shows Load More only when a drawn page holds exactly this many distinct
        /// participants; the value is never sent to the service.
        /// </summary>
        int pageSize;
        /// <summary>
        /// ResultValue of the first row on the page drawn last, parsed as a float. It stays 0 until
        /// a page supplies one, and it bounds the value a new target may take.
        /// </summary>
        private float PreviousTargetValue { get; set; }

        HeaderWithLableView LabelHeaderView;
        FavoriteSubView favoriteSubView;

        /// <summary>
        /// When isFav is null the favorite overlay stays hidden until the server load reports a
        /// favorite state; otherwise it starts out visible with the state that was passed in.
        /// </summary>
        public LeaderboardMultiTargetResult(string leaderboardId, string leaderboardName, bool? isFav = null)
        {
            LeaderboardId = leaderboardId;
            LeaderboardName = leaderboardName;
            // Paging begins at page 1; only LoadMoreButton_Clicked moves it forward.
            pageNumber = 1;
            pageSize = 10;
            // The six slots correspond to the model's InputLabel1 through InputLabel6.
            inputLabel = new string[6];
            PlayerScore = new Dictionary<string, string>();
            // The system navigation bar is hidden because HeaderView, created below, supplies the
            // back control.
            NavigationPage.SetHasNavigationBar(this, false);

            // Picker items: the title is the image name shown, the value is what PlayerScore keeps.
            ImageData = new List<ListData>
            {
                new ListData { Title = "greencheck", Value = "pass" },
                new ListData { Title = "red_cross", Value = "fail" },
                new ListData { Title = "blackdash", Value = "CANCEL" }
            };

            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            FooterView MyFooter = new FooterView();

            LabelHeaderView = new HeaderWithLableView();
            // Shows the name passed in as a placeholder; after a load, LoadPlayerDetail replaces
            // it with "community - leaderboard name".
            LabelHeaderView.HeaderlblText.Text = leaderboardName;
            LabelHeaderView.FollowButtonClicked += LabelHeaderView_FollowButtonClicked;
            LabelHeaderView.FromLeaderboard(MethodExtensions.CommunityFollowEnable);

            NewTargetValueLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, VerticalOptions = LayoutOptions.Center };
            NewTargetEntry = new MyEntry { Style = CustomStyles.MyNewEntryStyle, Keyboard = Keyboard.Numeric, Placeholder = "New target", HorizontalOptions = LayoutOptions.FillAndExpand };
            // The two buttons share Result_Clicked, which tells them apart by ClassId. The strings
            // "newtarget" and "save" therefore have to match the ones tested there.
            MyButton newTargetButton = new MyButton { Text = "Set new target", ClassId = "newtarget", Style = CustomStyles.SaveButtonStyle };
            newTargetButton.Clicked += Result_Clicked;
            MyButton saveButton = new MyButton { Text = "Save results", ClassId = "save", Style = CustomStyles.SaveButtonStyle, HorizontalOptions = LayoutOptions.Start };
            saveButton.Clicked += Result_Clicked;

            // Auto, star and auto columns put the target label, the entry and the button on row 0.
            // The save button sits alone on row 1, spanning all three columns.
            HeaderDetailGrig = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnSpacing = 5
            };
            HeaderDetailGrig.Children.Add(NewTargetValueLabel, 0, 0);
            HeaderDetailGrig.Children.Add(NewTargetEntry, 1, 0);
            HeaderDetailGrig.Children.Add(newTargetButton, 2, 0);
            HeaderDetailGrig.Children.Add(saveButton, 0, 1);
            Grid.SetColumnSpan(saveButton, 3);
            // Kept hidden until a load finds at least one row whose CanEditResult is true, so
            // viewers who cannot edit never see the target and save controls.
            HeaderDetailView = new StackLayout { Padding = new Thickness(10, 5), Children = { HeaderDetailGrig }, IsVisible = false };

            // LoadPlayerDetail adds this cell to MainView when the service returns no rows.
            NoteLabel = new MyLabel { Text = "No participants yet.", Style = CustomStyles.MyCenterHeaderLabelStyle };
            NoteLabelCell = new Grid { Padding = new Thickness(10, 20) };
            NoteLabelCell.Children.Add(NoteLabel, 0, 0);

            // MultiRowUI appends this button below the last participant of a full page, and
            // LoadMoreButton_Clicked removes it before drawing the next page.
            loadMoreButton = new MyButton { Text = "Load More", Style = CustomStyles.SaveButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
            loadMoreButton.Clicked += LoadMoreButton_Clicked;

            AllPlayerDetailView = new StackLayout { Padding = new Thickness(5, 0), Spacing = 0 };
            // The edit controls sit above the participant list within the same scrolling stack.
            MainView = new StackLayout { Spacing = 0, Children = { HeaderDetailView, AllPlayerDetailView } };

            favoriteSubView = new FavoriteSubView();
            // Without a known favorite state the overlay is hidden; LoadPlayerDetail shows it once
            // the server answers.
            if (isFav.IsNull())
            {
                favoriteSubView.IsVisible = false;
            }
            else
            {
                favoriteSubView.IsFav = isFav.Value;
            }
            favoriteSubView.UpdateImageWithFrame();

            ContentView contentView = new ContentView
            {
                Content = new ScrollView { Content = new StackLayout { Spacing = 0, Children = { LabelHeaderView, MainView } } },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Overlay layout. The scroll content fills the whole area proportionally, and the
            // favorite view is placed at 98% of the width and height at its own size. Because it
            // is added second, it is drawn above the list.
            AbsoluteLayout absoluteLayoutParentLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(contentView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(contentView, new Rectangle(0, 0, 1, 1));
            absoluteLayoutParentLayout.Children.Add(contentView);
            AbsoluteLayout.SetLayoutFlags(favoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(favoriteSubView, new Rectangle(0.98, 0.98, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayoutParentLayout.Children.Add(favoriteSubView);

            // The page stacks the app header, the overlay area and the footer with no spacing
            // between them.
            PageContent = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { MyHeader, absoluteLayoutParentLayout, MyFooter },
                BackgroundColor = Color.White
            };
            UpdateContent();
        }
        /// <summary>
        /// Runs a fresh page-one load every time the page comes back into view. Unsaved picker
        /// choices and pages fetched through Load More are dropped.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Passing false means every score panel starts collapsed.
            LoadPlayerDetail(false);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
        /// <summary>
        /// Performs a full reload. It resets paging and picker numbering, fetches page one, updates
        /// the header and favorite view, and then either draws the rows through MultiRowUI or shows
        /// the empty note. Exceptions escaping the inner call are swallowed, so a failure leaves
        /// whatever was drawn up to that point.
        /// </summary>
        private async void LoadPlayerDetail(bool fromTopExpand)
        {
            try
            {

                // Picker numbering has to restart at 0 because PlayerScore and Picker are rebuilt
                // below for this load.
                pageNumber = 1;
                i = 0;
                AllPlayerDetailView.Children.Clear();
                // The utility icons in the title strip are shown only when the header's popup has
                // at least one binding.
                LabelHeaderView.UtilityImageStack.IsVisible = LabelHeaderView.Popup.DataBindings.Any();
                // The model is replaced before the call, so a call that throws leaves this fresh
                // instance rather than the previous page's data.
                model = new LeaderboardDisplay();
                LeaderboardServices service = new LeaderboardServices();
                // Request for the first page of the current community's leaderboard, with the
                // collection name stripped from the community id.
                var inputModel = new BaseCommunityInputData
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    Slug = Settings.CurrentCommunitySlug,
                    InnerId = LeaderboardId,
                    PageNumber = pageNumber,
                    IsApplyPagination = true
                };

                var request = new DispalyLeaderboardInput
                {
                    BaseCommunityInput = inputModel
                };


                try
                {
                    // The spinner is closed on both the success path and the exception path so it
                    // never stays on screen.
                    ShowPopup(ProgressLoadingView, true);
                    model = await service.LeaderboardDispaly(request);
                    ClosePopup();
                }
                catch (System.Exception ex)
                {
                    ClosePopup();

                }
                if (model != null)
                {
                    // When the server reports errors, only the first one is shown and nothing is
                    // redrawn.
                    if (model.Errors.Count > 0)
                    {
                        await MethodExtensions.ErrorMessage(null, model.Errors[0]);
                        return;
                    }


                    LeaderboardName = model.LeaderboardName;
                    // The title becomes "community name - leaderboard name", using the name the
                    // server returned.
                    LabelHeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + model.LeaderboardName;

                    // The favorite state comes from the server's IsFavourite flag. Showing the
                    // view here also reveals it when the constructor hid it for a null isFav.
                    var favInput = new ManuallyFavoriteInput
                    {
                        CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                        ActivityId = LeaderboardId,
                        UserName = Settings.UserName,
                        ActivityType = Common.ActivityType.ManualLeaderboard,
                        IsFav = model.IsFavourite
                    };
                    favoriteSubView.LoadData(favInput);
                    favoriteSubView.IsVisible = true;

                    if (model.LeaderboardRowsForDisplay != null)
                    {
                        // The edit controls appear only when at least one returned row allows
                        // editing results.
                        if (model.LeaderboardRowsForDisplay.IsNotNullAndEmpty())
                        {                            HeaderDetailView.IsVisible = model.LeaderboardRowsForDisplay.Any(x => x.CanEditResult);
                            AllPlayerDetailView.IsVisible = true;
                            AllPlayerDetailView.Children.Clear();
                            // A new dictionary ensures choices recorded during an earlier load
                            // cannot end up in the next save.
                            PlayerScore = new Dictionary<string, string>();

                            NewTargetValueLabel.Text = model.TargetLabel;
                            // Clearing the entry stops a target typed before the reload from being
                            // submitted again by accident.
                            if (!string.IsNullOrEmpty(NewTargetEntry.Text))
                            {
                                NewTargetEntry.Text = "";
                            }
                            AllPlayerDetailView.Children.Clear();
                            // Column headings for the list: position, name and the model's score
                            // label. They occupy the first three columns of the grid below.
                            MyLabelWithUnderLine textOne = new MyLabelWithUnderLine
                            {
                                Text = "Pos",
                                Style = CustomStyles.MyLabelStyle,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                FontAttributes = FontAttributes.Bold
                            };
                            MyLabelWithUnderLine textTwo = new MyLabelWithUnderLine
                            {
                                Text = "Name",
                                Style = CustomStyles.MyLabelStyle,
                                FontAttributes = FontAttributes.Bold
                            };
                            MyLabelWithUnderLine textTre = new MyLabelWithUnderLine
                            {
                                Text = model.ScoreLabel ?? "",
                                Style = CustomStyles.MyLabelStyle,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontAttributes = FontAttributes.Bold
                            };
                            // These column widths match the player row grid in MultiRowUI exactly,
                            // so the Pos, Name and score headings line up with each participant's
                            // cells.
                            var playerHeaderGrid = new Grid
                            {
                                ColumnDefinitions = new ColumnDefinitionCollection
                                {
                                        new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight+5, GridUnitType.Absolute) },//pos
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute)},//target
                                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute)},//status
                                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute)},

                                },
                                Padding = new Thickness(0, 5, 0, 5),

                            };

                            playerHeaderGrid.Children.Clear();
                            playerHeaderGrid.Children.Add(textOne, 0, 0);
                            playerHeaderGrid.Children.Add(textTwo, 1, 0);
                            playerHeaderGrid.Children.Add(textTre, 2, 0);

                            AllPlayerDetailView.Children.Add(playerHeaderGrid);
                            AllPlayerDetailView.Children.Add(new SeparatorView());

                            // Copying the labels into the array lets MultiRowUI reach them by
                            // input index j.
                            inputLabel[0] = model.InputLabel1;
                            inputLabel[1] = model.InputLabel2;
                            inputLabel[2] = model.InputLabel3;
                            inputLabel[3] = model.InputLabel4;
                            inputLabel[4] = model.InputLabel5;
                            inputLabel[5] = model.InputLabel6;

                            // Example: with MembersCountForApp 12 and NumInputs 3 the array is 12
                            // by 3. The index i, counting up from 0 across every page, has to stay
                            // below 12.
                            Picker = new CustomImageListPicker[model.MembersCountForApp, model.NumInputs];

                            // The first page is drawn with panels collapsed or expanded according
                            // to fromTopExpand.
                            MultiRowUI(model.LeaderboardRowsForDisplay, fromTopExpand);
                        }
                        else
                        {
                            // An empty row list shows the "No participants yet." note instead of a
                            // table.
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
                    // A null model shows the generic error.
                    await MethodExtensions.ErrorMessage(null, null);
                }

            }
            catch (System.Exception ex)
            {

            }
        }
        /// <summary>
        /// Builds the row list sent on save. Every loaded row is returned with ResultValue copied
        /// from its TargetValueForRow. The first row of each scorable participant also has
        /// InputValue1 to InputValue6 rebuilt from PlayerScore.
        /// </summary>
        List<LeaderboardRow> GetPlayerWithScore()
        {
            List<LeaderboardRow> newLeaderboardData = new List<LeaderboardRow>();
            // This local counter shadows the field i. It renumbers scorable participants from 0 so
            // that they line up with the picker rows MultiRowUI created for them.
            int i = 0;
            // Records participant ids already visited, so only the first row of each participant
            // is matched against a picker row.
            var seenParticipants = new HashSet<object>();

            foreach (var leaderboardItem in model.LeaderboardRowsForDisplay)
            {
                // Add runs first, which marks the participant as seen even when its first row's
                // state fails the test. Its later rows are then never scored. MultiRowUI applies
                // the same first-row state test before it advances i.
                if (seenParticipants.Add(leaderboardItem.ParticipantId) && (leaderboardItem.RowState == LeaderboardRowStateEnum.Played || leaderboardItem.RowState == LeaderboardRowStateEnum.Played_Winner || leaderboardItem.RowState == LeaderboardRowStateEnum.Next))
                {
                    var scoreArray = new string[6];
                    // Always fills six slots. Columns at or beyond NumInputs have no PlayerScore
                    // key and therefore remain null.
                    for (int j = 0; j < 6; j++)
                    {
                        if (PlayerScore.ContainsKey(i + "," + j))
                        {
                            // Comparisons are case-insensitive. For example, "0,0" set to "fail"
                            // and "0,1" set to "pass" with two inputs give N, Y, null, null, null,
                            // null.
                            if (PlayerScore[i + "," + j].ToLower().Equals("pass"))
                            {
                                scoreArray[j] = "Y";
                            }
                            else if (PlayerScore[i + "," + j].ToLower().Equals("fail"))
                            {
                                scoreArray[j] = "N";
                            }
                            else if (PlayerScore[i + "," + j].ToLower().Equals("cancel"))
                            {
                                scoreArray[j] = "-";
                            }

                        }
                        else
                        {
                            scoreArray[j] = null;
                        }
                    }
                    // Only the participant's first row receives these values; any later rows for
                    // the same participant keep whatever the server sent.
                    leaderboardItem.InputValue1 = scoreArray[0];
                    leaderboardItem.InputValue2 = scoreArray[1];
                    leaderboardItem.InputValue3 = scoreArray[2];
                    leaderboardItem.InputValue4 = scoreArray[3];
                    leaderboardItem.InputValue5 = scoreArray[4];
                    leaderboardItem.InputValue6 = scoreArray[5];
                    i = i + 1;

                }
                // Runs for every row, scored or not, so each row sent on save carries its own
                // target as ResultValue.
                leaderboardItem.ResultValue = leaderboardItem.TargetValueForRow;

                newLeaderboardData.Add(leaderboardItem);
            }
            return newLeaderboardData;
        }

        /// <summary>
        /// Handles both header buttons. "save" posts the current results. "newtarget" first checks
        /// that the typed target moves in the scoring direction, then posts the results with the
        /// new target attached. A successful save reloads the page from page one.
        /// </summary>
        private async void Result_Clicked(object sender, EventArgs e)
        {
            try
            {
                var btn = (Button)sender;
                bool IsValidTarget = false;
                // Refuses to save when the first row still has no target, since results without a
                // target cannot be stored.
                if (btn.ClassId == "save" && model.LeaderboardRowsForDisplay.IsNotNullOrEmpty() && model.LeaderboardRowsForDisplay[0].ResultValue.IsNullOrEmpty())
                {
                    await DisplayAlert("Warning", "You will need to add participants and set the target before saving leaderboard", "OK");
                    return;
                }
                else if (btn.ClassId == "newtarget" && !model.DisableSaveLeaderboard)
                {

                    if (string.IsNullOrEmpty(NewTargetEntry.Text))
                    {
                        await DisplayAlert("Alert", "Please enter new target value", "OK");
                        return;
                    }
                    else
                    {
                        // float.Parse throws on text that is not a number; the outer catch then
                        // shows the generic error.
                        NewTarget = float.Parse(NewTargetEntry.Text);
                        // Under "highest" scoring a target may only rise or stay the same. For
                        // example, with a previous target of 10, entering 8 is rejected and
                        // entering 12 is accepted.
                        if (model.ScoreBest.ToLower().Equals("highest"))
                        {
                            if (NewTarget < PreviousTargetValue)
                            {
                                await DisplayAlert("Invalid new target", "New target must be greater than current target", "OK");
                                return;
                            }
                            else
                            {
                                IsValidTarget = true;
                            }
                        }
                        else
                        {

                            // Under any other ScoreBest value the target may only fall or stay the
                            // same. With a previous target of 10, entering 12 is rejected.
                            if (NewTarget > PreviousTargetValue)
                            {
                                await DisplayAlert("Invalid new target", "New target must be less than current target", "OK");
                                return;
                            }
                            else
                            {
                                IsValidTarget = true;
                            }

                        }
                    }

                }


                // From this point a valid new target and a plain save follow the same path; only
                // IsNewTarget and TargetValue differ.
                if (IsValidTarget || btn.ClassId == "save")
                {

                    if (!model.DisableSaveLeaderboard)
                    {
                        if (btn.ClassId == "newtarget" && string.IsNullOrEmpty(NewTargetEntry.Text))
                        {
                            await DisplayAlert("Alert", "Please enter new target value", "OK");

                        }
                        else
                        {

                            try
                            {
                                DisplayLeaderboardView leaderboardRequest = new DisplayLeaderboardView();
                                leaderboardRequest.LeaderboardId = LeaderboardId;
                                // Picker choices are converted into row values here, so
                                // PlayerScore has to hold keys for the same participant order the
                                // table was drawn in.
                                leaderboardRequest.LeaderboardRowsForDisplay = GetPlayerWithScore();
                                leaderboardRequest.LeaderboardDate = "/Date(1530297000000)/";
                                leaderboardRequest.Id = Settings.CurrentCommunityIdWithoutCollection;
                                leaderboardRequest.Username = Settings.UserName;
                                // Marked editable when any loaded row, including rows from later
                                // pages, allows editing.
                                leaderboardRequest.CanEditResult = model.LeaderboardRowsForDisplay.IsNotNullAndEmpty() && model.LeaderboardRowsForDisplay.Any(x => x.CanEditResult);



                                if (btn.ClassId == "newtarget")
                                {
                                    leaderboardRequest.IsNewTarget = true;
                                    // The raw entry text is sent rather than the parsed float, so
                                    // the server receives exactly what the user typed.
                                    leaderboardRequest.TargetValue = NewTargetEntry.Text;
                                }
                                else
                                {
                                    leaderboardRequest.IsNewTarget = false;
                                }

                                try
                                {
                                    LeaderboardServices service = new LeaderboardServices();
                                    ShowPopup(ProgressLoadingView, true);
                                    var result = await service.LeaderboardSave(leaderboardRequest);
                                    ClosePopup();
                                    // The reply is compared case-insensitively with "success". Any
                                    // other reply, or an exception thrown by the call, shows the
                                    // generic error.
                                    if (result.ToLower().Equals("success"))
                                    {
                                        await DisplayAlert("Information", "Your Leaderboard has been saved", "OK");
                                        AllPlayerDetailView.Children.Clear();
                                        // Reloading rebuilds the table from page one with the
                                        // stored results, with panels collapsed.
                                        LoadPlayerDetail(false);

                                    }
                                    else
                                    {
                                        await MethodExtensions.ErrorMessage(null, null);
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    await MethodExtensions.ErrorMessage(null, null);
                                    ClosePopup();
                                }
                            }

                            catch (System.Exception ex)
                            {
                                await MethodExtensions.ErrorMessage(null, null);
                            }

                        }
                    }
                }


            }
            catch (System.Exception ex)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
        /// <summary>
        /// Follows this leaderboard for the current user and community. A non-empty reply is shown
        /// to the user as it came back, and an empty reply shows the generic error.
        /// </summary>
        private async void LabelHeaderView_FollowButtonClicked(object sender, bool e)
        {
            try
            {
                UserServices service = new UserServices();
                ShowPopup(ProgressLoadingView, true);
                // Passes the leaderboard name taken from the last load, which may differ from the
                // name given to the constructor.
                var reuslt = await service.FollowActivity(ActivityTypeForCRM.Leaderboard, LeaderboardId, Settings.CurrentCommunityIdWithoutCollection, LeaderboardName, Settings.UserName);
                ClosePopup();
                if (reuslt.IsNotNullOrEmpty())
                {
                    await DisplayAlert("Information", reuslt, "OK");
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (System.Exception ex)
            {
                // The popup is closed on failure, but no message is shown.
                ClosePopup();
            }
        }

        /// <summary>
        /// Draws one page of rows. Each distinct participant becomes a tappable header row plus a
        /// hidden score panel. For participants in Played, Played_Winner or Next state it also
        /// creates the pickers and seeds PlayerScore. Loaded rows are appended to
        /// AllPlayerDetailView, and a Load More button follows when the page was full.
        /// </summary>
        void MultiRowUI(List<LeaderboardRow> leaderboardRowsForDisplay, bool fromTopExpand)
        {
            try
            {
                // Checked against the whole model, so after Load More the edit controls reflect
                // every page.
                HeaderDetailView.IsVisible = model.LeaderboardRowsForDisplay.IsNotNullAndEmpty() && model.LeaderboardRowsForDisplay.Any(x => x.CanEditResult);
                // The query is deferred, so the Count calls and the foreach below each re-run it
                // over the page rows. Participants appear in order of their first row.
                var distinctPlayerId = from k in leaderboardRowsForDisplay
                                       select k.ParticipantId;
                distinctPlayerId = distinctPlayerId.Distinct();
                var PlayerRowList = new List<LeaderboardRow>();

                // Indexing [0] requires a non-empty list; both callers check that before calling.
                // On Load More this overwrites the bound with the new page's first row.
                if (leaderboardRowsForDisplay[0].ResultValue.IsNotNullOrEmpty())
                {
                    PreviousTargetValue = float.Parse(leaderboardRowsForDisplay[0].ResultValue);
                }
                NumberOfPlayer = distinctPlayerId.Count();
                foreach (var PlayerId in distinctPlayerId)
                {
                    // A participant's first row supplies its position, name, state and live
                    // inputs; PlayerRowList holds all of that participant's rows.
                    var PlayerMainRow = leaderboardRowsForDisplay.First(l => l.ParticipantId == PlayerId);
                    PlayerRowList = leaderboardRowsForDisplay.Where(x => x.ParticipantId == PlayerId).ToList();

                    int numOfExtraField = model.NumExtraFields;

                    // Same five column widths as the heading grid: position, name, target, arrow
                    // and a 5-unit spacer.
                    var frmPlayerRow = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight+5, GridUnitType.Absolute) },//pos
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute)},//target
                            new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute)},//status
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute)}

                        },
                        RowDefinitions = new RowDefinitionCollection
                        {
                            new RowDefinition { Height=new GridLength(CustomStyles.RoundButtonHeight+5, GridUnitType.Absolute)}
                        },
                        BackgroundColor = CustomColors.ListPickerBgColorHex,
                    };

                    #region PlayerScoreBoard

                    // Score panel layout. Row 0 holds headings: the extra fields in columns 0 to
                    // NumExtraFields-1, the target heading next, then one column per input. For
                    // example, 2 extra fields and 3 inputs give extra columns 0 and 1, target
                    // column 2 and inputs in columns 3 to 5.
                    var frmPlayerScoreGrid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },

                        },
                        ColumnSpacing = 10,
                        RowSpacing = 2,
                        BackgroundColor = Color.White,
                    };

                    // Horizontal scrolling lets a wide panel with many inputs stay within the
                    // screen width.
                    ScrollView ScrollView = new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Padding = new Thickness(0, 0, 0, 0),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children = { frmPlayerScoreGrid },
                            Spacing = 0

                        },
                        Orientation = ScrollOrientation.Horizontal,
                        BackgroundColor = Color.White
                    };

                    var frmPlayerScore = new CustomFrameBorder
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = ScrollView,
                        BackgroundColor = Color.White,
                        BorderWidth = 1,
                        Radius = 10,
                        BorderColor = Color.Black
                    };
                    // The panel starts hidden unless fromTopExpand is set; the tap handler below
                    // toggles it.
                    var frmPlayerScoreSL = new StackLayout
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        Children = { frmPlayerScore },
                        Spacing = 0,
                        BackgroundColor = CustomColors.ListPickerBgColorHex,
                        IsVisible = false
                    };
                    #endregion
                    MyImage PlayerExpandCollapseImage = new MyImage
                    {
                        TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                        Source = CustomImages.UpArrowImageSource,
                        HorizontalOptions = LayoutOptions.End
                    };
                    // The down arrow marks an open panel and the up arrow a closed one, and the
                    // tap handler keeps that pairing.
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

                    MyLabel playerPostion = new MyLabel
                    {
                        Text = PlayerMainRow.ParticipantPosition.ToString(),
                        Style = CustomStyles.MyLabelStyle,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = Color.White
                    };

                    var playerPostionSL = new StackLayout
                    {
                        Children = { playerPostion },
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = CustomColors.CustomBlueHex,
                        Margin = 5

                    };
                    // Positions above 99 get the smaller margin, so a three-digit number still
                    // fits the fixed-width position column.
                    if (PlayerMainRow.ParticipantPosition > 99)
                    {

                        playerPostionSL.Margin = 5;
                    }
                    else
                    {
                        playerPostionSL.Margin = 10;
                    }

                    MyLabel playerName = new MyLabel
                    {
                        Text = PlayerMainRow.ParticipantName ?? "",
                        Style = CustomStyles.MyLabelStyle
                    };
                    // Long names scroll sideways instead of widening the star-sized name column.
                    ScrollView playerNameSV = new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Padding = new Thickness(0, 0, 0, 0),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Fill,
                            Children = { playerName },
                            Spacing = 0
                        },
                        Orientation = ScrollOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Fill
                    };

                    MyLabel playerTarget = new MyLabel
                    {
                        Text = PlayerMainRow.ResultValue ?? "",
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };

                    // A single recognizer toggles both the outer stack and the frame together with
                    // the arrow. It is attached to the arrow and to the whole row, so a tap
                    // anywhere on the row opens or closes the panel.
                    var playerTargetTapGestureRecognizer = new TapGestureRecognizer();
                    playerTargetTapGestureRecognizer.Tapped += (sender, e) =>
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
                    PlayerExpandCollapseImage.GestureRecognizers.Add(playerTargetTapGestureRecognizer);
                    frmPlayerRow.GestureRecognizers.Add(playerTargetTapGestureRecognizer);

                    frmPlayerRow.Children.Add(playerPostionSL, 0, 0);
                    frmPlayerRow.Children.Add(playerNameSV, 1, 0);
                    // The target column depends on state. Winner rows show their own ResultValue,
                    // Next rows show the target of their second row, and every other state leaves
                    // the column empty.
                    if (PlayerMainRow.RowState == LeaderboardRowStateEnum.Winner)
                    {
                        frmPlayerRow.Children.Add(playerTarget, 2, 0);
                    }
                    else if (PlayerMainRow.RowState == LeaderboardRowStateEnum.Next)
                    {
                        try
                        {
                            // For a participant with only one row, PlayerRowList[1] throws; the
                            // empty catch then leaves the target column blank.
                            if (PlayerMainRow.ParticipantRowNumber != 1)
                            {
                                var nextTargetVaue = PlayerRowList[1].TargetValueForRow;
                                playerTarget.Text = nextTargetVaue;

                                frmPlayerRow.Children.Add(playerTarget, 2, 0);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }


                    frmPlayerRow.Children.Add(PlayerExpandCollapseImage, 3, 0);

                    var gridStackHorizontal = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 10,
                        Padding = new Thickness(0, 0, 0, 0),
                        Orientation = StackOrientation.Horizontal
                    };
                    // Each array holds three entries, so NumExtraFields is expected to be no more
                    // than 3.
                    string[] extraDataLabel = new string[] { model.ExtraData1Label, model.ExtraData2Label, model.ExtraData3Label };
                    string[] extraDataValue = new string[] { PlayerMainRow.ExtraField1Value, PlayerMainRow.ExtraField2Value, PlayerMainRow.ExtraField3Value };
                    int FrmPlayerScoreGrid_RowDefination_Index = 0;
                    int FrmPlayerScoreGrid_colDefination_Index = 0;
                    if (numOfExtraField > 0)
                    {

                        for (int j = 0; j < model.NumExtraFields; j++)
                        {

                            MyLabel extraData1Label = new MyLabel
                            {
                                Text = extraDataLabel[j] ?? "",
                                Style = CustomStyles.MyLabelStyle,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            };
                            ScrollView extraData1LabelSV = new ScrollView
                            {
                                Content = new StackLayout
                                {
                                    Padding = new Thickness(0, 0, 0, 0),
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Children = { extraData1Label },
                                    Spacing = 0
                                },
                                Orientation = ScrollOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            };
                            MyLabel extraData1Value = new MyLabel
                            {
                                Text = extraDataValue[j] ?? "",
                                Style = CustomStyles.MyLabelStyle,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };
                            ScrollView extraData1ValueSV = new ScrollView
                            {
                                Content = new StackLayout
                                {
                                    Padding = new Thickness(0, 0, 0, 0),
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Children = { extraData1Value },
                                    Spacing = 0
                                },
                                Orientation = ScrollOrientation.Horizontal,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };

                            // The extra field heading goes in row 0 of its column, and its value
                            // is placed in the same column with a span of three rows starting at
                            // row 0.
                            frmPlayerScoreGrid.Children.Add(extraData1LabelSV, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index, FrmPlayerScoreGrid_RowDefination_Index + 1);
                            frmPlayerScoreGrid.Children.Add(extraData1ValueSV, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index, FrmPlayerScoreGrid_RowDefination_Index + 3);

                            // Each extra field uses exactly one column, which leaves the column
                            // pointer at NumExtraFields for the target heading.
                            FrmPlayerScoreGrid_colDefination_Index = FrmPlayerScoreGrid_colDefination_Index + 1;
                        }
                    }

                    MyLabel TargetLabel = new MyLabel
                    {
                        Text = model.TargetLabel ?? "",
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FontAttributes = FontAttributes.Bold
                    };
                    MyLabel TargetValue = new MyLabel
                    {
                        Text = model.TargetValue ?? "",
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    ScrollView TargetLabelSV = new ScrollView
                    {
                        Content = new StackLayout
                        {
                            Padding = new Thickness(0, 0, 0, 0),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children = { TargetLabel },
                            Spacing = 0
                        },
                        Orientation = ScrollOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };

                    // The target heading takes the column right after the extra fields.
                    frmPlayerScoreGrid.Children.Add(TargetLabelSV, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index, FrmPlayerScoreGrid_RowDefination_Index + 1);
                    FrmPlayerScoreGrid_colDefination_Index = FrmPlayerScoreGrid_colDefination_Index + 1;

                    // Input headings fill the next NumInputs columns, taking their text from
                    // inputLabel by index.
                    for (int j = 0; j < model.NumInputs; j++)
                    {
                        MyLabel inputLabelView = new MyLabel
                        {
                            Text = inputLabel[j] ?? "",
                            Style = CustomStyles.MyLabelStyle,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };
                        ScrollView leaderboardPlayerInputLabelSV = new ScrollView
                        {
                            Content = new StackLayout
                            {
                                Padding = new Thickness(0, 0, 0, 0),
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                Children = { inputLabelView },
                                Spacing = 0
                            },
                            Orientation = ScrollOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        };
                        frmPlayerScoreGrid.Children.Add(leaderboardPlayerInputLabelSV, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index, FrmPlayerScoreGrid_RowDefination_Index + 1);

                        FrmPlayerScoreGrid_colDefination_Index = FrmPlayerScoreGrid_colDefination_Index + 1;
                    }

                    // Per-row content starts on grid row 1, directly below the headings.
                    int FrmPlayerScoreGrid_RowDefination_Index_new = 1;
                    // Null inputs become empty strings so the ToLower checks below never run on
                    // null.
                    string[] playerInputValue = new string[] { PlayerMainRow.InputValue1 ?? "", PlayerMainRow.InputValue2 ?? "", PlayerMainRow.InputValue3 ?? "", PlayerMainRow.InputValue4 ?? "", PlayerMainRow.InputValue5 ?? "", PlayerMainRow.InputValue6 ?? "" };

                    // Only these three states get pickers and advance i. GetPlayerWithScore
                    // applies the same test when it assigns its own row numbers.
                    if (PlayerMainRow.RowState == LeaderboardRowStateEnum.Played || PlayerMainRow.RowState == LeaderboardRowStateEnum.Played_Winner || PlayerMainRow.RowState == LeaderboardRowStateEnum.Next)
                    {
                        // Picker columns start at NumExtraFields + 1, the first input heading
                        // column, so input j lines up with heading j.
                        FrmPlayerScoreGrid_colDefination_Index = model.NumExtraFields;
                        FrmPlayerScoreGrid_colDefination_Index = FrmPlayerScoreGrid_colDefination_Index + 1;

                        TargetValue.Text = model.TargetValue;
                        frmPlayerScoreGrid.Children.Add(TargetValue, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);

                        bool isFirsColumn = true;
                        for (int j = 0; j < model.NumInputs; j++)
                        {
                            // ClassId "i,j" is both the PlayerScore key and how the ItemSelected
                            // handler finds the picker's neighbours in Picker. Pickers start
                            // disabled; at most one per participant is enabled below.
                            Picker[i, j] = new CustomImageListPicker("Select")
                            {
                                IsEnabled = false,
                                ClassId = i.ToString() + "," + j.ToString(),
                                BackgroundColor = Color.White,
                                WidthRequest = 50,
                                MinimumWidthRequest = 50
                            };

                            Picker[i, j].ItemSource(ImageData);
                            // Every picker starts on the dash (CANCEL) item, and the next line
                            // records that starting value in PlayerScore.
                            Picker[i, j].SetItemValue(new ListData() { Title = "blackdash", Value = "CANCEL" });

                            PlayerScore[Picker[i, j].ClassId] = Picker[i, j].SelectedItem.Value;
                            // Keeps attempts in sequence. A fail enables the next input's picker.
                            // A pass or cancel disables, clears and resets every later input of
                            // the same participant to CANCEL. For example, with 3 inputs, a fail
                            // at 0,0 enables 0,1, and a pass at 0,1 then disables 0,2 and stores
                            // "CANCEL" for it.
                            Picker[i, j].ItemSelected += (sender, e) =>
                            {
                                var pickerView = (CustomImageListPicker)sender;
                                var playerScoreClassId = pickerView.ClassId.Split(',');
                                var currentClassId = Convert.ToInt32(playerScoreClassId[0]);
                                var curentPickerRow = Convert.ToInt32(playerScoreClassId[1]);
                                PlayerScore[pickerView.ClassId] = e.Value;
                                if (e.Value.ToLower().Equals("fail"))
                                {
                                    // The last input has no next picker, so a fail there enables
                                    // nothing.
                                    if (curentPickerRow + 1 < model.NumInputs)
                                    {
                                        Picker[currentClassId, curentPickerRow + 1].IsEnabled = true;
                                    }
                                }
                                else if (e.Value.ToLower().Equals("pass") || e.Value.ToLower().Equals("cancel"))
                                {
                                    for (int curentpicker = currentClassId; curentpicker <= currentClassId; curentpicker++)
                                    {
                                        for (int curentcol = curentPickerRow + 1; curentcol < model.NumInputs; curentcol++)
                                        {
                                            Picker[curentpicker, curentcol].IsEnabled = false;
                                            Picker[curentpicker, curentcol].ClearSelectedItem();
                                            Picker[curentpicker, curentcol].SetItemValue(new ListData() { Title = "blackdash", Value = "CANCEL" });
                                            PlayerScore[curentpicker + "," + curentcol] = "CANCEL";
                                        }
                                    }
                                }


                            };




                            var picStack = new StackLayout
                            {
                                Padding = new Thickness(10, 0, 10, 0),
                                Children = { Picker[i, j] },
                                Spacing = 0,
                            };

                            var image = new MyImage
                            {
                                Style = CustomStyles.FormsImageViewStyle,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,
                            };
                            // An input already stored as Y is shown as a fixed check, and
                            // PlayerScore records "pass" so the next save sends Y again. The
                            // picker is created but never placed in the grid.
                            if (playerInputValue[j].ToLower().Equals("y"))
                            {

                                image.Source = CustomImages.GreenCheckImageSource;
                                image.WidthRequest = 12;
                                image.HeightRequest = 12;
                                frmPlayerScoreGrid.Children.Add(image, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);
                                PlayerScore[Picker[i, j].ClassId] = "pass";
                            }
                            else if (playerInputValue[j].ToLower().Equals("n"))
                            {
                                image.Source = CustomImages.RedCrossImageSource;
                                image.WidthRequest = 11;
                                image.HeightRequest = 11;
                                frmPlayerScoreGrid.Children.Add(image, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);
                                PlayerScore[Picker[i, j].ClassId] = "fail";
                            }
                            else if (model.DisableSaveLeaderboard)
                            {
                                image.Source = CustomImages.BlackDashImageSource;
                                image.WidthRequest = 11;
                                image.HeightRequest = 11;
                                frmPlayerScoreGrid.Children.Add(image, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);
                            }
                            else if (PlayerMainRow.CanEditResult)
                            {
                                frmPlayerScoreGrid.Children.Add(picStack, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);
                                if (isFirsColumn)
                                {
                                    Picker[i, j].IsEnabled = true;
                                }
                                isFirsColumn = false;
                            }
                            else
                            {

                                image.Source = CustomImages.BlackDashImageSource;
                                image.WidthRequest = 11;
                                image.HeightRequest = 11;
                                frmPlayerScoreGrid.Children.Add(image, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);
                            }

                            FrmPlayerScoreGrid_colDefination_Index = FrmPlayerScoreGrid_colDefination_Index + 1;
                        }
                        FrmPlayerScoreGrid_RowDefination_Index = FrmPlayerScoreGrid_RowDefination_Index + 1;
                        // Advances the picker row only for participants given pickers, matching
                        // the counting in GetPlayerWithScore.
                        i = i + 1;
                    }

                    var PlayerTargetList = leaderboardRowsForDisplay.Where(s => s.ParticipantId == PlayerId).Count();
                    var PlayerTargetRows = leaderboardRowsForDisplay.Where(s => s.ParticipantId == PlayerId).ToList();

                    // History section. Each of the participant's rows takes one grid row starting
                    // at row 1, with its target in the target column and its stored Y or N marks
                    // under the input columns.
                    FrmPlayerScoreGrid_colDefination_Index = model.NumExtraFields;
                    int FrmPlayerScoreGrid_ImageRow_Index = FrmPlayerScoreGrid_RowDefination_Index_new;
                    foreach (var data in PlayerTargetRows)
                    {
                        var playerInputValueNew = new string[]{
                              data.InputValue1,
                              data.InputValue2,
                              data.InputValue3,
                              data.InputValue4,
                              data.InputValue5,
                              data.InputValue6
                        };

                        MyLabel TargetValue1 = new MyLabel
                        {
                            Text = data.TargetValueForRow,
                            Style = CustomStyles.MyLabelStyle,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };
                        Grid.SetRowSpan(TargetValue1, 2);
                        frmPlayerScoreGrid.Children.Add(TargetValue1, FrmPlayerScoreGrid_colDefination_Index, FrmPlayerScoreGrid_colDefination_Index + 1, FrmPlayerScoreGrid_RowDefination_Index_new, FrmPlayerScoreGrid_RowDefination_Index_new + 1);

                        // The target pointer moves down one grid row per stored row; the images
                        // use their own pointer, which advances at the end of the loop.
                        FrmPlayerScoreGrid_RowDefination_Index_new = FrmPlayerScoreGrid_RowDefination_Index_new + 1;

                        for (int j = 0; j < model.NumInputs; j++)
                        {
                            var image1 = new MyImage
                            {
                                Style = CustomStyles.FormsImageViewStyle,
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center
                            };
                            // Empty inputs draw nothing. A value other than Y or N still adds an
                            // image, but with no source set.
                            if (!string.IsNullOrEmpty(playerInputValueNew[j]))
                            {
                                if (playerInputValueNew[j].ToLower().Equals("y"))
                                {
                                    image1.Source = CustomImages.GreenCheckImageSource;
                                    image1.WidthRequest = 12;
                                    image1.HeightRequest = 12;
                                }
                                else if (playerInputValueNew[j].ToLower().Equals("n"))
                                {
                                    image1.Source = CustomImages.RedCrossImageSource;
                                    image1.WidthRequest = 11;
                                    image1.HeightRequest = 11;
                                }
                                Grid.SetRowSpan(image1, 2);
                                // Input j lands in column NumExtraFields + 1 + j, the column of
                                // its heading.
                                frmPlayerScoreGrid.Children.Add(image1, j + 1 + model.NumExtraFields, j + 2 + model.NumExtraFields, FrmPlayerScoreGrid_ImageRow_Index, FrmPlayerScoreGrid_ImageRow_Index + 1);
                            }
                        }
                        FrmPlayerScoreGrid_ImageRow_Index = FrmPlayerScoreGrid_ImageRow_Index + 1;
                    }

                    // Each participant adds three views in order: the header row, the hidden score
                    // panel and a white separator.
                    AllPlayerDetailView.Children.Add(frmPlayerRow);
                    AllPlayerDetailView.Children.Add(frmPlayerScoreSL);

                    AllPlayerDetailView.Children.Add(new SeparatorView { BackgroundColor = Color.White });
                }

                // A full page of exactly pageSize distinct participants offers Load More. If that
                // was the last page, the next fetch returns no rows and the button is simply
                // removed.
                if (distinctPlayerId.Count() == pageSize)
                {
                    AllPlayerDetailView.Children.Add(loadMoreButton);
                }

            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }
        /// <summary>
        /// Fetches the next page and appends it below the current rows with panels collapsed. The
        /// picker numbering in i continues from earlier pages, so the Picker array sized on the
        /// first load has to cover every participant fetched.
        /// </summary>
        private async void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                LeaderboardServices service = new LeaderboardServices();

                // The prefix increment advances the stored page before the request is built, so
                // the first click asks for page 2.
                var inputModelOne = new BaseCommunityInputData
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    Slug = Settings.CurrentCommunitySlug,
                    InnerId = LeaderboardId,
                    PageNumber = ++pageNumber,
                    IsApplyPagination = true
                };

                var inputModel = inputModelOne;
                var request = new DispalyLeaderboardInput
                {
                    BaseCommunityInput = inputModel
                };

                ShowPopup(ProgressLoadingView, true);
                var result = await service.LeaderboardDispaly(request);

                if (result.IsNotNull())
                {

                    // The button is removed before drawing; MultiRowUI adds it back at the new end
                    // of the list if this page is also full.
                    AllPlayerDetailView.Children.Remove(loadMoreButton);
                    if (result.LeaderboardRowsForDisplay.IsNotNullAndEmpty())
                    {
                        // Appending to the model lets saving and the edit-controls check include
                        // this page.
                        model.LeaderboardRowsForDisplay.AddRange(result.LeaderboardRowsForDisplay);
                        MultiRowUI(result.LeaderboardRowsForDisplay, false);
                    }
                }
               
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // The spinner closes whether the fetch succeeded, returned nothing or threw.
                ClosePopup();
            }

        }



        /// <summary>
        /// Applies the same attempt rules as the lambda attached in MultiRowUI. The ClassId
        /// "row,column" gives the picker's position, the chosen value is stored in PlayerScore, and
        /// later pickers in the same row are unlocked or reset.
        /// </summary>
        void ScorePicker_ItemSelected(object sender, ListData e)
        {
            var pickerView = (CustomImageListPicker)sender;
            // ClassId has the form "row,column", so part 0 is the participant's picker row and
            // part 1 is the input index.
            var playerScoreClassId = pickerView.ClassId.Split(',');
            var currentClassId = Convert.ToInt32(playerScoreClassId[0]);
            var curentPickerRow = Convert.ToInt32(playerScoreClassId[1]);
            PlayerScore[pickerView.ClassId] = e.Value;
            // A fail unlocks only the next input, and only when one exists below NumInputs.
            if (e.Value.ToLower().Equals("fail"))
            {
                if (curentPickerRow + 1 < model.NumInputs)
                {
                    Picker[currentClassId, curentPickerRow + 1].IsEnabled = true;
                }
            }
            else if (e.Value.ToLower().Equals("pass") || e.Value.ToLower().Equals("cancel"))
            {
                // The outer loop visits only the selected picker row.
                // Every row it visits must exist in Picker for the NumInputs columns being reset.
                for (int curentpicker = currentClassId; curentpicker <= currentClassId; curentpicker++)
                {
                    // Starts at the input just after the one chosen. For example, with 3 inputs, a
                    // pass at column 0 resets columns 1 and 2.
                    for (int curentcol = curentPickerRow + 1; curentcol < model.NumInputs; curentcol++)
                    {
                        Picker[curentpicker, curentcol].IsEnabled = false;

                        Picker[curentpicker, curentcol].ClearSelectedItem();
                        Picker[curentpicker, curentcol].SetItemValue(new ListData() { Title = "blackdash", Value = "CANCEL" });
                        // Writing CANCEL into PlayerScore as well makes the next save send "-" for
                        // every reset input.
                        PlayerScore[curentpicker + "," + curentcol] = "CANCEL";

                    }
                }
            }


        }
    }

}
