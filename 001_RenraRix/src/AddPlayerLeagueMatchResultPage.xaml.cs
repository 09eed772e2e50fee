/*
 * Shows a scrollable page that places one AddPlayerLeagueMatchResult view between a header and a
 * footer. The constructor builds the layout, creates that view from the supplied model and ids,
 * and subscribes to its ReloadResult event. When the event fires, the current view is detached,
 * removed and replaced by a new one built from the event's model, then refreshed. The page
 * forwards its own appearing to whichever view is current.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenraRix
{
    public class AddPlayerLeagueMatchResultPage : CustomContentPage
    {
        HeaderView MyHeader;
        HeaderWithLableView HeaderView;
        FooterView MyFooter;
        StackLayout slScorecard;
        MatchResultView Model;

        AddPlayerLeagueMatchResult playerLeagueMatchResult;
        string activityId, matchId, activityType;

        public AddPlayerLeagueMatchResultPage(MatchResultView _Model, string _ActivityId, string _MatchId, string _ActivityType)
        {
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            HeaderView = new HeaderWithLableView();
            MyFooter = new FooterView();
            slScorecard = new StackLayout { Padding = 0, Spacing = 0 };


            Model = new MatchResultView();
            Model = _Model;

            activityId = _ActivityId;
            matchId = _MatchId;
            activityType = _ActivityType;

            HeaderView.HeaderlblText.Text = Helpers.Settings.CurrentCommunityName + " - Match Result";
            var scr = new ScrollView { Content = slScorecard, VerticalOptions = LayoutOptions.FillAndExpand };
            var conten = new ContentView
            {
                Content = scr,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = 0
            };
            var grid = new StackLayout
            {
                Children = { MyHeader, conten, MyFooter },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            PageContent = grid;
            UpdateContent();

            // The view is added to the layout only after PageContent is assigned and UpdateContent
            // has run.
            playerLeagueMatchResult = new AddPlayerLeagueMatchResult(Model, activityId, matchId, activityType, false);
            slScorecard.Children.Add(playerLeagueMatchResult);
            playerLeagueMatchResult.ReloadResult += PlayerLeagueMatchResult_ReloadResult;
        }

        private void PlayerLeagueMatchResult_ReloadResult(object sender, MatchResultView e)
        {
            try
            {
                // Detaching first stops the discarded view from invoking this handler if it raises
                // ReloadResult again.
                playerLeagueMatchResult.ReloadResult -= PlayerLeagueMatchResult_ReloadResult;
                slScorecard.Children.Remove(playerLeagueMatchResult);
                // Only the model changes on reload, taken from the event argument, while the
                // activity and match ids stay those given to the constructor.
                playerLeagueMatchResult = new AddPlayerLeagueMatchResult(e, activityId, matchId, activityType, false);
                slScorecard.Children.Add(playerLeagueMatchResult);
                playerLeagueMatchResult.ReloadResult += PlayerLeagueMatchResult_ReloadResult;
                // A view swapped in place gets no page-level appearing, so its OnAppearing is
                // called here directly.
                LoadScorecard();

            }
            catch (Exception ex)
            {
                // Errors are logged and a generic message is shown rather than propagating out of
                // the event handler.
                ExceptionHelper.CommanException(ex);
                MethodExtensions.ErrorMessage(null, null);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadScorecard();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page leaves the screen.
            GC.Collect();
        }

        /// <summary>
        /// Calls OnAppearing on the result view currently held in playerLeagueMatchResult, so after
        /// a reload it reaches the replacement rather than the original.
        /// </summary>
        void LoadScorecard()
        {
            try
            {
                playerLeagueMatchResult.OnAppearing();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                MethodExtensions.ErrorMessage(null, null);
            }
        }
    }
}
