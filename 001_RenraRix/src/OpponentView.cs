/*
 * Builds one side of a tournament match card: an optional team color swatch, the opponent's member
 * names, an optional seed and an edit icon, laid out in a four-column Grid inside a Frame whose
 * background is CustomBlueHex for the winning side. The constructor does all the layout and keeps
 * the round, match and team type for the tap handlers. Tapping the edit area raises Tapped with a
 * "round,matchId,matchIndex" string. Tapping a member name either fetches team detail behind a
 * loading popup and pushes a TeamHubPage, or hands the member id to a MemberDetailSubView.
 * OnSizeAllocated publishes the laid-out height through ViewHeight and HeightAllocated.
 */
using Xamarin.Forms;
using System;
using RenraRix.Common;
using DLToolkit.Forms.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;

namespace RenraRix
{
    public class OpponentView : ContentView
    {
        /// <summary>
        /// One loading view per instance, shown over the current page while the single-team lookup
        /// in TgrMemberTeamDetail_Tapped is awaited.
        /// </summary>
        private PopupLayoutModel.LoadingView ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");

        /// <summary>
        /// Raised on every size allocation with the new height, after ViewHeight has been updated.
        /// </summary>
        public event EventHandler<double> HeightAllocated;
        /// <summary>
        /// The string argument packs round index, match id and match index, separated by commas.
        /// </summary>
        public event EventHandler<string> Tapped;
        /// <summary>
        /// Holds the last height from OnSizeAllocated; it stays 0 until the first layout pass.
        /// </summary>
        public double ViewHeight;
        /// <summary>
        /// One recognizer instance is attached to every member name label, so the handler tells the
        /// members apart only through the sender's ClassId.
        /// </summary>
        private TapGestureRecognizer tgrMemberTeamDetail = new TapGestureRecognizer();
        private TapGestureRecognizer tgrEnterOrEditResult = new TapGestureRecognizer();
        /// <summary>
        /// Kept only so the tap handlers can build the Tapped payload and choose the lookup path.
        /// </summary>
        private int RoundIndex, MatchIndex;
        private string MatchId;
        private TeamType TeamType;

        public OpponentView(TournamentSideView data, int numberofmru, int roundIndex, int matchIndex, MatchResult result, bool isHomeTeam
            , string homeParticipant, TeamType _TeamType, string MatchId, string sport)
        {
            // Null or empty sport gives false; otherwise the comparison ignores case, so "Cricket"
            // also narrows the name column.
            bool IsCricketSport = sport.IsNotNullOrEmpty() && sport.ToLower().Equals("cricket");            
            Color ColorWinnerIsAlsoFunWinner = Color.Black;
            // Text and icon tint default to black and switch to white only when the app name is
            // "bwb" and this side is the winner.
            if (ServiceHelper.AppName.ToLower().Equals("bwb") && TournamentDisplay.IsWinner(result, isHomeTeam))
            {                
                ColorWinnerIsAlsoFunWinner = Color.White;
            }            

            tgrMemberTeamDetail.Tapped += TgrMemberTeamDetail_Tapped;
            tgrEnterOrEditResult.Tapped += TgrEnterOrEditResult_Tapped;
            this.RoundIndex = roundIndex;
            this.MatchId = MatchId;
            this.MatchIndex = matchIndex;
            this.TeamType = _TeamType;
            StackLayout memberNameAndIconsGrid;

            // content
            var contentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(IsCricketSport ? 1.6 : 3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowSpacing = 5,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // A swatch is considered only for a single-type team with exactly one member.
            if (_TeamType == TeamType.Single && data.Members.Count > 0 && data.Members.Count == 1)
            {
                // Square swatch whose side is EntryHeight / 3.5; for example, an EntryHeight of 42
                // gives a 12-unit square.
                var TeamColorStack = new CustomFrameBorder
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = 0,

                    BorderWidth = 1,
                    Radius = 6,

                    HeightRequest = CustomStyles.EntryHeight / 3.5,
                    WidthRequest = CustomStyles.EntryHeight / 3.5,
                };

                var ColorStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(5, 0, 0, 0),
                    Children = {
                        TeamColorStack
                    }
                };

                // The home or away color is chosen by isHomeTeam; if that color string is null or
                // empty, nothing is added and column 0, being Auto width, collapses.
                if (isHomeTeam && !string.IsNullOrEmpty(data.Members[0].HomeTeamColor))
                {
                    TeamColorStack.BorderColor = Color.FromHex(data.Members[0].HomeTeamColor);
                    TeamColorStack.BackgroundColor = Color.FromHex(data.Members[0].HomeTeamColor);
                    contentGrid.Children.Add(ColorStack, 0, 0);
                }
                else if (!isHomeTeam && !string.IsNullOrEmpty(data.Members[0].AwayTeamColor))
                {
                    TeamColorStack.BorderColor = Color.FromHex(data.Members[0].AwayTeamColor);
                    TeamColorStack.BackgroundColor = Color.FromHex(data.Members[0].AwayTeamColor);
                    contentGrid.Children.Add(ColorStack, 0, 0);
                }
            }


            // deal with one or more team members
            var teamMemberStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5, 7, 0, 5)
            };

            // Edit icon, tinted like the text so it follows the winner color rule above.
            var editTeamImg = new MyImage
            {
                Source = CustomImages.edit_teamImageImageSource,
                WidthRequest = 25,
                HeightRequest = 25,
                TintColor = ColorWinnerIsAlsoFunWinner,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };

            memberNameAndIconsGrid = new StackLayout
            {
                Children = {
                    editTeamImg
                },
                Padding = new Thickness(0, 5, 10, 5)
            };
            // The recognizer sits on the whole stack, so taps on its padding also raise Tapped.
            memberNameAndIconsGrid.GestureRecognizers.Add(tgrEnterOrEditResult);

            if (data.Members.Count > 0)
            {
                if (data.Members.Count == 1)
                {
                    var memberNameLabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = ColorWinnerIsAlsoFunWinner, ClassId = data.Members[0].Id };                    
                    // The home marker is added when homeParticipant matches either the member's Id
                    // or its Name.
                    if (homeParticipant == data.Members[0].Id || homeParticipant == data.Members[0].Name)
                    {
                        memberNameLabel.Text = data.Members[0].Name + " (home) ";
                    }
                    else
                    {
                        memberNameLabel.Text = data.Members[0].Name;
                    }
                    // ClassId carries the member Id that TgrMemberTeamDetail_Tapped reads back
                    // from the sender.
                    memberNameLabel.GestureRecognizers.Add(tgrMemberTeamDetail);

                    teamMemberStack.Children.Add(memberNameLabel);
                }
                else
                {
                    // With several members, each gets its own tappable label and no home marker is
                    // applied.
                    foreach (var item in data.Members)
                    {
                        var memberNameLabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle, Text = item.Name, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = ColorWinnerIsAlsoFunWinner, ClassId = item.Id };
                        memberNameLabel.GestureRecognizers.Add(tgrMemberTeamDetail);

                        teamMemberStack.Children.Add(memberNameLabel);
                    }
                }
            }
            else
            {
                // Placeholder for a side with no members; it has no ClassId and no tap recognizer.
                var memberNameLabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle, Text = "--", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = ColorWinnerIsAlsoFunWinner };

                teamMemberStack.Children.Add(memberNameLabel);

                // With no opponent there is nothing to enter or edit, so the edit area is hidden.
                memberNameAndIconsGrid.IsVisible = false;
            }
            // Column 1 is star-sized with weight 3, or 1.6 for cricket, against weight 1 for the
            // edit column.
            contentGrid.Children.Add(teamMemberStack, 1, 0);

            // Set seed
            if (data.Seed != null)
            {
                // The seed is shown in parentheses, for example a seed of 4 reads "(4)", in the
                // Auto-width column 2.
                var seedLabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle  };
                seedLabel.Text = "(" + data.Seed.ToString() + ")";

                seedLabel.TextColor = ColorWinnerIsAlsoFunWinner;

                var seedLabelStack = new StackLayout
                {
                    Padding = new Thickness(0, 5),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Children = {
                        seedLabel
                    }
                };
                // For cricket the seed is centered vertically instead of top-aligned.
                if (IsCricketSport)
                {
                    seedLabelStack.VerticalOptions = LayoutOptions.CenterAndExpand;
                }
                contentGrid.Children.Add(seedLabelStack, 2, 0);
            }

            // Add Result/Score
            contentGrid.Children.Add(memberNameAndIconsGrid, 3, 0);

            // The dark gray background stays unless TournamentDisplay.IsWinner reports this side
            // as the winner.
            var bgColor = CustomColors.CustomDarkGrayBackgroundHex;
            if (TournamentDisplay.IsWinner(result, isHomeTeam))
            {
                bgColor = CustomColors.CustomBlueHex;
            }
            
            // MinimumHeightRequest of 100 keeps the card from collapsing when its content is
            // small.
            var rootFrame = new Frame 
            {
                HasShadow = false,
                Padding = 0,
                Content = contentGrid,
                BackgroundColor = bgColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 100
            };

            // The outer stack adds 5 units of vertical padding around the frame, which separates
            // stacked cards.
            Content =
                new StackLayout
                {                    
                    Children =
                    {
                        rootFrame
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 5)
                };
        }

        /// <summary>
        /// Forwards the tap to the Tapped subscribers with this match's position; nothing happens
        /// when there are no subscribers.
        /// </summary>
        private void TgrEnterOrEditResult_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Tapped != null)
                {                    
                    // For example, round 2, match id "m1" and match index 3 give "2,m1,3"; the
                    // sender is passed through unchanged.
                    Tapped.Invoke(sender, RoundIndex.ToString() + "," + MatchId + "," + MatchIndex.ToString());
                }

            }
            catch (Exception ex)
            {
                // Exceptions from subscribers are handed to the helper and not rethrown.
                ExceptionHelper.CommanException(ex);
            }

        }

        /// <summary>
        /// async void handler, so any failure must be caught here; the catch below does that.
        /// </summary>
        private async void TgrMemberTeamDetail_Tapped(object sender, EventArgs e)
        {
            // Tracks whether the loading popup is open so the catch closes it only when it was
            // actually shown.
            bool popupShown = false;
            try
            {
                // Only member name labels carry this recognizer, so the sender is expected to be a
                // MyLabel holding the member Id.
                var memberId = (sender as MyLabel).ClassId;

                if (TeamType == TeamType.Single)
                {
                    #region API CALL - GetTeam with member details 

                    var input = new FilterTeamListInputForSingleTeam();
                    input.TeamId = memberId;
                    // The lookup is scoped to the current community after StripCollectionName is
                    // applied to its id.
                    input.Id = Settings.CurrentCommunityId.StripCollectionName();
                    input.Username = Settings.UserName;

                    (((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage)).ShowPopup(ProgressLoadingView, true);
                    // Set right after the popup is shown, so a failure in the awaited call leaves
                    // it true for the catch.
                    popupShown = true;
                    // The loading popup stays open while this runs; if the call throws, the catch
                    // below closes it.
                    var result = await Common.TeamServices.GetTeamDetailWithFixtureDates(input);
                    (((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage)).ClosePopup();
                    // Cleared once the popup is closed, so the catch does not close it a second
                    // time.
                    popupShown = false;

                    // A missing team or one without an Id ends the tap silently with no
                    // navigation.
                    if (result.IsNull() || result.Id.IsNullOrEmpty())
                    {
                        return;
                    }

                    // The push is started and not awaited, so the handler returns without waiting
                    // for navigation to finish.
                    _ = Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(result, false));
                    #endregion API CALL - GetTeam
                }
                else
                {
                    // For teams that are not single-type, the member Id is passed to the subview,
                    // which loads and presents the member detail.
                    var subView = new MemberDetailSubView();
                    // Get player info from server then present member detail pop view
                    subView.LoadDetail(memberId, null, null);
                }
            }catch(Exception ex)
            {
                // Closes the popup only if it is still open from the single-team lookup.
                if (popupShown)
                {
                    (((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage)).ClosePopup();
                }
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// The base layout runs first, then the height is stored and announced, so subscribers see
        /// the final height.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            ViewHeight = height;
            HeightAllocated?.Invoke(this, height);
        }

    }
}
