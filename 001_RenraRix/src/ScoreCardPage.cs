using System;
using RenraRix.Common;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Scorecard entry page for team fixtures whose competition keeps a scorecard: header,
    /// scrolling ScoreCard built from the fixture, footer; like the other result pages it reloads
    /// the card each time it appears.
    /// </summary>
    public class ScoreCardPage : CustomContentPage
    {
        HeaderView MyHeader;
        FooterView MyFooter;
        StackLayout slScorecard;
        MatchResultView Model;
        ScoreCard scoreCard;

        public ScoreCardPage(MatchResultView _Model)
        {
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();
            slScorecard = new StackLayout() { Padding = 0, Spacing = 0 };

            Model = _Model;

            var svScorecard = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand, Content = slScorecard };
            var contentView = new ContentView() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, BackgroundColor = Color.Transparent, Content = svScorecard };

            var contentLayout = new StackLayout();
            contentLayout.Children.Add(MyHeader);
            contentLayout.Children.Add(contentView);
            contentLayout.Children.Add(MyFooter);
            contentLayout.Spacing = 0;
            contentLayout.BackgroundColor = Color.White;

            this.PageContent = contentLayout;

            scoreCard = new ScoreCard(Model);
            slScorecard.Children.Add(scoreCard);
            scoreCard.ReloadResult += ScoreCard_ReloadResult;
            UpdateContent();
        }

        /// <summary>
        /// Swaps in a card built from the reloaded result (after a home participant change), as
        /// AddTeamLeagueMatchResultPage does, and lays it out since OnAppearing will not run again.
        /// </summary>
        private void ScoreCard_ReloadResult(object sender, MatchResultView e)
        {
            try
            {
                scoreCard.ReloadResult -= ScoreCard_ReloadResult;
                slScorecard.Children.Remove(scoreCard);
                scoreCard = new ScoreCard(e);
                slScorecard.Children.Add(scoreCard);
                scoreCard.ReloadResult += ScoreCard_ReloadResult;
                scoreCard.OnAppearing();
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
            try
            {
                scoreCard.OnAppearing();
            }
            catch (Exception exc)
            {
                ExceptionHelper.CommanException(exc);
                MethodExtensions.ErrorMessage();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
    }
}
