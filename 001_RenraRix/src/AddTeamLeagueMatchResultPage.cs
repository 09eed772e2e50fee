/*
 * Builds a page that puts an AddTeamLeagueMatchResult view in a scroll view between a header and a
 * footer. The constructor builds the layout, creates the view from the given model, and subscribes
 * to its ReloadResult event. When the view raises that event, the page replaces it with a new view
 * built from the model in the event. The page then re-subscribes and reloads. Both OnAppearing and
 * a reload go through LoadScorecard, which calls the view's own OnAppearing. Any exception there
 * is logged and a generic error message is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.Helpers;
using RenraRix.Common;

namespace RenraRix
{
    public class AddTeamLeagueMatchResultPage : CustomContentPage
    {
        HeaderView MyHeader;
        HeaderWithLableView HeaderView;
        FooterView MyFooter;
        StackLayout slScorecard;
        MatchResultView Model = null;
        /// <summary>
        /// This holds the current result view, which is replaced each time a reload happens.
        /// </summary>
        AddTeamLeagueMatchResult teamLeagueMatchResult = null;

        public AddTeamLeagueMatchResultPage(MatchResultView _Model)
        {
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            HeaderView = new HeaderWithLableView();
            MyFooter = new FooterView();

            slScorecard = new StackLayout() { Padding = 0, Spacing = 0 };


            Model = new MatchResultView();
            Model = _Model;
            // The header reads as the current community name followed by " - Match Result".
            HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - Match Result";

            // The scroll view wraps slScorecard, so views added to or removed from it later appear
            // inside the scrolling area.
            var svScorecard = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand, Content = slScorecard };
            var contentView = new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, BackgroundColor = Color.Transparent, Content = svScorecard };

            var contentLayout = new StackLayout();
            contentLayout.Children.Add(MyHeader);
            contentLayout.Children.Add(contentView);
            contentLayout.Children.Add(MyFooter);
            contentLayout.Spacing = 0;
            contentLayout.BackgroundColor = Color.White;

            this.PageContent = contentLayout;

            // The second argument is false here and again when the view is rebuilt on reload.
            teamLeagueMatchResult = new AddTeamLeagueMatchResult(Model, false);
            slScorecard.Children.Add(teamLeagueMatchResult);

            teamLeagueMatchResult.ReloadResult += TeamLeagueMatchResult_ReloadResult;
            // UpdateContent runs after PageContent is assigned.
            UpdateContent();
        }

        private void TeamLeagueMatchResult_ReloadResult(object sender, MatchResultView e)
        {
            try
            {
                // Unsubscribing first means the discarded view can no longer call this handler.
                teamLeagueMatchResult.ReloadResult -= TeamLeagueMatchResult_ReloadResult;
                slScorecard.Children.Remove(teamLeagueMatchResult);
                // The new view is built from the MatchResultView passed with the event, not from
                // the page's Model field.
                teamLeagueMatchResult = new AddTeamLeagueMatchResult(e, false);
                slScorecard.Children.Add(teamLeagueMatchResult);
                teamLeagueMatchResult.ReloadResult += TeamLeagueMatchResult_ReloadResult;
                // The swap happens while the page is already showing, so the page's OnAppearing
                // will not run again; the new view has to be loaded here.
                LoadScorecard();
            }
            catch (Exception exc)
            {

                ExceptionHelper.CommanException(exc);
                MethodExtensions.ErrorMessage();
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
            // This forces a full garbage collection every time the page leaves the screen.
            System.GC.Collect();
        }

        private void LoadScorecard()
        {
            try
            {
                // This forwards to whichever result view is current at the time of the call.
                teamLeagueMatchResult.OnAppearing();
            }
            catch (Exception exc)
            {

                ExceptionHelper.CommanException(exc);
                MethodExtensions.ErrorMessage();
            }

        }
    }
}
